/*
 * Fills one selectable row for a hero the player may register as a mercenary and reports the tap.
 * SetData keeps the hero and shows its face, attribute, tribe, level, grade and name, hiding the
 * strengthen label at strengthen level 0. The select handler passes that same hero to
 * ClickCallback when one is set.
 */
using UnityEngine;

public class cUILandRegisterHireSoldierListItem : cUIScrollListBase {
    public delegate void HireSoldierClickDelegate(cHeroInfo hero);
    public UITexture Icon;
    public UISprite Attribute;
    public UILabel BattleType;
    public UILabel Strengthen;
    public UILabel Level;
    public UISprite Grade;
    public UILabel Name;

    private cHeroInfo mHeroInfo;

    public HireSoldierClickDelegate ClickCallback;
    public void SetData(cHeroInfo hero) {
        mHeroInfo = hero;
        Icon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
        Attribute.spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)mHeroInfo.hero_data.battleType);
        BattleType.text = hero.GetDataStringTribeType();

        // A strengthen level of 3 shows "+3"; at 0 the label is switched off instead.
        if ( hero.UpgradeLevelInfo.mCurrStrengthenLevel > 0) {
            Strengthen.gameObject.SetActive(true);
            Strengthen.text = LocalDefine.GetConcatString("+", hero.UpgradeLevelInfo.mCurrStrengthenLevel);
        }
        else {
            Strengthen.gameObject.SetActive(false);
        }

        Level.text = LocalDefine.GetConcatString("Lv ", mHeroInfo.LevelInfo.Level);
        Grade.spriteName = cHeroInfo.GetIconGrade(mHeroInfo.hero_data.grade);
        Grade.MakePixelPerfect();
        Name.text = mHeroInfo.hero_data.mRealName;
    }

    private void OnSelectHeroButton() {
        if (ClickCallback != null) {
            ClickCallback(mHeroInfo);
        }
    }
}

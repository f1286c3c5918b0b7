/*
 * Fills one row of the hire-soldier list and relays a buy request for it. SetData stores the entry
 * and reads the hero's level, strengthen level and costume. It looks up static hero data to choose
 * the attribute, face and grade images. The gold cost comes from the land manager by grade, and a
 * soldier already hired or owned by the player gets the already-hired button instead of the buy
 * button. The buy handler returns the stored entry through OnBuyButtonCallback.
 */
using System;
using UnityEngine;

public class cUILandHireSoldierListItem : cUIScrollListBase {
    public UISprite Attribute;
    public UITexture Icon;
    public UISprite Grade;
    public UILabel Level;
    public UILabel LevelName;
    public UILabel Strengthen;
    public UILabel HireCost;

    public GameObject BuyButton;
    public GameObject AlreadyHireButton;

    private tNewLandRegisteredHireSoldierInfo mHireSoldierInfo;

    public cUILandHireSoldierInfo.BuyHireSoldierDelegate OnBuyButtonCallback;

    public void SetData(tNewLandRegisteredHireSoldierInfo hire_soldier_info) {
        mHireSoldierInfo = hire_soldier_info;

        cHeroInfo hero_info = hire_soldier_info.hero;

        int hero_info_no = hero_info.hero_info_no;
        int level = hero_info.LevelInfo.Level;
        int upgrade_level = hero_info.UpgradeLevelInfo.mCurrStrengthenLevel;
        int costume_info_no = hero_info.CostumeInfo.costume_info_no;

        DataFormHero hero_data = GameData.Instance.mHeros.GetHero(hero_info_no);

        // 속성
        Attribute.spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)hero_data.battleType);

        // 얼굴 및 등급
        Icon.mainTexture = Util.getFaceTex(hero_data, costume_info_no);
        // Grade is clamped to 1..6 before the icon lookup, so grade 0 shows the grade-1 icon and
        // grade 9 shows the grade-6 icon.
        Grade.spriteName = cHeroInfo.GetIconGrade(Mathf.Clamp(hero_data.grade, 1, 6));
        Grade.MakePixelPerfect();

        // 레벨 및 이름
        Level.text = LocalDefine.GetConcatString("Lv", level);
        LevelName.text = LocalDefine.GetConcatString("Lv", level, " ", hero_data.name);

        // 강화
        Strengthen.gameObject.SetActive(upgrade_level > 0);
        Strengthen.text = LocalDefine.GetConcatString("+", upgrade_level);

        // 구매가격
        int cost = cNewLandManager.Instance.DataInfo.GetHireSoldierCostByGold(hero_info.hero_data.grade);
        HireCost.text = cost.ToString("#,##0");

        bool isHired = cNewLandManager.Instance.IsAlreadyHireSoldier(hire_soldier_info.hire_soldier_seq)
            || cNewLandManager.Instance.IsMyHireSoldier(hire_soldier_info.hire_soldier_seq);
        BuyButton.SetActive(!isHired);
        AlreadyHireButton.SetActive(isHired);
    }

    /// <summary>
    /// Does nothing when no callback is assigned; otherwise it passes the entry stored by the most
    /// recent SetData.
    /// </summary>
    private void OnMercenaryBuyButton() {
        if (OnBuyButtonCallback != null) {
            OnBuyButtonCallback(mHireSoldierInfo);
        }
    }
}

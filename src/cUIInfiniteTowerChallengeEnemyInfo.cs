/*
 * A row widget for one enemy hero. SetMonster looks up the hero data and fills the icon, name,
 * level, clamped grade, boss marker, strengthen label, hp bar and dead marker. It also keeps the
 * hero data, level and strengthen. ShowPopupCommonHeroInfo builds a cHeroInfo from those kept
 * values and opens the common hero info popup with it, so SetMonster must have run first.
 */
using UnityEngine;

public class cUIInfiniteTowerChallengeEnemyInfo : cUIScrollListBase
{

    private const string EMPTY = "BG_Reward";
    public UITexture Icon;
    public UILabel Name;
    public UILabel Level;
    public UISprite Grade;
    public UISprite mSprBoss;
    public UILabel Strengthen;

    public UISlider HPBar;
    public GameObject Dead;

    private DataFormHero mHeroData;
    private int mLevel;
    private int mStrengthen;

    public void SetMonster(int hero_info_no, int level, int strengthen, bool is_leader, float hp_ratio, bool is_dead = false, int costume_info_no = 0)
    {
        // A non-positive hero_info_no hides the row and keeps the previously stored values.
        if (hero_info_no <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        DataFormHero dataHero = GameData.Instance.mHeros.GetHero(hero_info_no);
        mHeroData = dataHero;
        mLevel = level;
        mStrengthen = strengthen;

        Icon.mainTexture = Util.getFaceTex(dataHero, costume_info_no);
        Name.text = dataHero.name;
        Level.text = "LV." + level;
        // The grade is clamped to 1–6 before the sprite is picked, so 0 shows grade 1 and 8 shows
        // grade 6.
        Grade.spriteName = cHeroInfo.GetIconGrade(Mathf.Clamp(dataHero.grade, 1, 6));
        Grade.MakePixelPerfect();

        if (mSprBoss != null) mSprBoss.gameObject.SetActive(is_leader);

        // The strengthen label is shown only for values above 0.
        if (strengthen > 0)
        {
            Strengthen.gameObject.SetActive(true);
            Strengthen.text = LocalDefine.GetConcatString("+", strengthen);
        }
        else {
            Strengthen.gameObject.SetActive(false);
        }

        HPBar.value = hp_ratio;

        if (Dead != null) {
            Dead.SetActive(is_dead);
        }
    }

    private void ShowPopupCommonHeroInfo()
    {
        cHeroInfo hero = new cHeroInfo(-1, mHeroData);
        hero.LevelInfo.Level = mLevel;
        hero.UpgradeLevelInfo.mCurrStrengthenLevel = mStrengthen;

        GameObject _popup = LocalDefine.GetPopupPrefab("Popup_CommonHeroInfo");
        GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, _popup);

        cUICommonHeroInfo s = obj.GetComponent<cUICommonHeroInfo>();
        s.SetData(hero);
    }
}

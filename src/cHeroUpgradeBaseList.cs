/*
 * One row in a list of base heroes for the upgrade, evolution or merge panels. setData stores the
 * hero and the owning panel and fills the labels. Tapping the row makes its hero the shared
 * cHeroDetail.mHero and, depending on the panel's runtime type, sets that panel up with this hero
 * as base, fills its material or hero list, opens the base view and hides the select-base button.
 */
using UnityEngine;

public class cHeroUpgradeBaseList : cUIScrollListBase
{
    public cHeroInfo mHeroInfo;
    public int mListPos;
    public GameObject mChoiceBox;
    public UITexture mSprFace;
    public UILabel mLblName;
    public UILabel mLblLevel;
    public UILabel mLblEnchant;
    public UISprite mSprGrade;

    cUIHeroDetailParent mHeroDetailParent;

    public void setData(int pos, cHeroInfo hero, cUIHeroDetailParent detail_parent)
    {
        mHeroInfo = hero;
        mListPos = pos;
        mHeroDetailParent = detail_parent;

        UpdateUI();
    }


    public void UpdateUI()
    {
        mSprFace.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
        mLblName.text = mHeroInfo.hero_data.name;
        mLblLevel.text = "Lv." + mHeroInfo.getUILevel();
        mSprGrade.spriteName = mHeroInfo.getUIIconGrade();
        mSprGrade.MakePixelPerfect();

        if (mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel != 0)
            mLblEnchant.text = "+" + mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel.ToString();
        else mLblEnchant.text = string.Empty;
    }

    void doMakeHeroBase()
    {
        cHeroDetail.mHero = mHeroInfo;
        SetChoiceCheck(true);
        
        // Only the first matching panel type is set up; any other parent type gets only the shared
        // hero and the check mark.
        if (mHeroDetailParent is cUIHeroDetailHeroUpgrade_New)
            SettingHeroUpgrade();
        else if (mHeroDetailParent is cUIHeroDetailHeroEvolution)
            SettingHeroEvolution();
        else if (mHeroDetailParent is cUIHeroDetailHeroMerge)
            SettingHeroMerge();		
    }
    

    void SettingHeroUpgrade()
    {
        cUIHeroDetailHeroUpgrade_New upgradeSetting = mHeroDetailParent as cUIHeroDetailHeroUpgrade_New;
        // Only the base hero is passed here; the material list is then filled for it through the
        // upgrade main view.
        upgradeSetting.SetData(mHeroInfo, null, null);

        cUIHeroDetailMaterialList upgradeList = upgradeSetting.mUpgradeMain.mHeroDetailMaterialListUpgrade;
        upgradeList.SetData(upgradeSetting.mUpgradeMain, mHeroInfo);
        upgradeSetting.doOpenHeroBase();
        upgradeSetting.ActiveSelectHeroBaseBtn(false);        
    }


    void SettingHeroEvolution()
    {
        cUIHeroDetailHeroEvolution evoSetting = mHeroDetailParent as cUIHeroDetailHeroEvolution;
		// Checks are reset before the evolution lookup, so they are reset even when the hero
		// cannot evolve.
		evoSetting.ChoiceCheckReset();
		
		DataFormHeroEvo heroEvoData = GameData.Instance.mHeroEvo.Get(mHeroInfo.hero_info_no);
		// A hero without evolution data gets a popup, and the panel is not set up.
		if (heroEvoData == null)
        {
			Popup.Show(DataString.Get("UI_LABEL_HERO_DETAIL_EVOLUTION"), DataString.Get("UI_LABEL_EVOLUTION_NOTHING"), Popup.Type.OK);
			return;
		}
		
        // The panel's doBack is passed as the callback for the evolution play popup.
        evoSetting.setData(mHeroInfo, heroEvoData, null, null, new cPopupHeroDetailEvolutionPlay.showHeroDetailEvolutionDelegate(evoSetting.doBack));
        cUIHeroDetailHeroList heroListSetting = evoSetting.mEvoMain.mHeroDetailHeroListEvolution;
		heroListSetting.setData_NoneBase(evoSetting.mEvoMain, mHeroInfo, cHeroListFeedback.FEEDBACK_TYPE_HERO_EVOLUTION, heroEvoData);
        evoSetting.doOpenHeroBase();
        evoSetting.ActiveSelectHeroBaseBtn(false);        
    }


    void SettingHeroMerge()
    {
        cUIHeroDetailHeroMerge hero_Merge_setting = mHeroDetailParent as cUIHeroDetailHeroMerge;
		hero_Merge_setting.ChoiceCheckReset();
		hero_Merge_setting.setData(mHeroInfo, hero_Merge_setting.mMergeMain, null, new cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate(hero_Merge_setting.doBack));
        cUIHeroDetailHeroList hero_list_setting = hero_Merge_setting.mMergeMain.mHeroDetailHeroListMerge;
		// Merge passes null where evolution passes its evolution entry.
		hero_list_setting.setData_NoneBase(hero_Merge_setting.mMergeMain, mHeroInfo, cHeroListFeedback.FEEDBACK_TYPE_HERO_MERGE, null);
        hero_Merge_setting.doOpenHeroBase();
        hero_Merge_setting.ActiveSelectHeroBaseBtn(false);
    }



    public void SetChoiceCheck(bool tf)
    {
        mChoiceBox.gameObject.SetActive(tf);
    }
}

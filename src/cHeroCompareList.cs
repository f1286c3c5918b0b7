/*
 * One row in the hero comparison list, showing a hero's face, level, grade and strengthen level.
 * Tapping it marks this row and makes its hero the compared hero in the owning detail view. The
 * change button hands both hero numbers to OnChangeHeroCallback, only while
 * cHeroDetail.mbCompareChange is set.
 */
using UnityEngine;

public class cHeroCompareList : cUIScrollListBase
{
    public cHeroInfo mHeroInfo;
    public int mListPos;
    public GameObject mChoiceBox;
    public GameObject mChangeBtn;
    public UITexture mSprFace;
    public UILabel mLblLevel;
    public UILabel mLblEnchant;
    public UISprite mSprGrade;

    public UIImageButton mBtnHeroInfo;

    private bool choiceSwitch;
    cHeroDetail mMain;

    public cHeroDetail.ChangeHeroDelegate OnChangeHeroCallback;

    public void setData( cHeroDetail hero_detail, int pos, cHeroInfo hero )
    {
        mMain       = hero_detail;
        mHeroInfo    = hero;
        mListPos    = pos;

        UpdateUI();
    }

    public void UpdateUI()
    {
        mSprFace.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);

        mLblLevel.text = "Lv." + mHeroInfo.getUILevel();        
        mSprGrade.spriteName = mHeroInfo.getUIIconGrade2();
        mSprGrade.MakePixelPerfect();
        
        // The +N label is left empty when the strengthen level is 0.
        if (mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel != 0)
            mLblEnchant.text = "+" + mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel.ToString();
        else mLblEnchant.text = string.Empty;
    }



    void doCompare()
    {
        // The layout's checks are reset before this row marks itself.
        mMain.mHeroDetailLayout.ChoiceCheckReset();
        SetChoiceCheck(true);
        SetChangeCheck( true );

        mMain.mHeroDetailLayout.mTempHeroCompare = mHeroInfo;

        // Graph slot 1 is updated only while IsCurrStatus is true.
        if (mMain.IsCurrStatus)
        mMain.mStatusGraph.SetData(1, mHeroInfo);
    }


    public void SetChoiceCheck(bool tf)
    {
        mChoiceBox.gameObject.SetActive(tf);
    }

    public void SetChangeCheck( bool tf )
    {
        if (cHeroDetail.mbCompareChange && tf )
            mChangeBtn.gameObject.SetActive(true);
        else mChangeBtn.gameObject.SetActive(false);
    }

    void doChange()
    {
        if ( !cHeroDetail.mbCompareChange ) return;

        if( OnChangeHeroCallback != null )
            OnChangeHeroCallback(cHeroDetail.mHero.hero_no, mHeroInfo.hero_no);
    }
}

/*
 * Shows one enemy hero slot for a PVP event. SetData stores the row, SetHeroData builds a
 * cHeroInfo from the hero table entry for its mercenary_info_no, and UpdateUI fills the icon,
 * type, grade, level and upgrade widgets from both. With no row, every widget in the slot is
 * hidden.
 */
using UnityEngine;

public class cEventPVPEnemyHero : MonoBehaviour {

    public UITexture mIcon;     
    public UISprite mAttribute;    
    public UISprite mGrade;    
    public UILabel mStrengthen;    
    public UILabel mLevel;
    public GameObject mMaxUpgradeOutline;
    
    private tEventPVPEnemyData.tEventPVPEnemyHeroListData mData;    public tEventPVPEnemyData.tEventPVPEnemyHeroListData Data { get { return mData; } }
    private cHeroInfo mHeroInfo;    public cHeroInfo HeroInfo { get { return mHeroInfo; } }

    /// <summary>
    /// Stores data as given, null included, then rebuilds the hero info before UpdateUI, which
    /// reads mHeroInfo for the icon and sprites.
    /// </summary>
    public void SetData(tEventPVPEnemyData.tEventPVPEnemyHeroListData data)
    {
        if (data != null)
        {
            mData = data;
        }
        else
        {
            mData = null;
        }
        
        SetHeroData();
        UpdateUI();
    }

    public void SetHeroData()
    {
        // With null data, mHeroInfo keeps its old value; UpdateUI then takes its hidden branch and
        // does not read it.
        if (mData != null)
        {
            mHeroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mData.mercenary_info_no));
        }
    }

    public void UpdateUI()
    {
        if (mData != null)
        {
            mIcon.gameObject.SetActive(true);
            mAttribute.gameObject.SetActive(true);
            mGrade.gameObject.SetActive(true);
			mLevel.gameObject.SetActive(true);

            // The face texture comes from the hero data together with the hero's costume_info_no.
            mIcon.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
            mAttribute.spriteName = mHeroInfo.getIconBattleType3();
            mGrade.spriteName = mHeroInfo.getUIIconGrade();
			// Resizes the grade sprite to its image's native size after the sprite name changes.
			mGrade.MakePixelPerfect();

            // Level 35 reads "LV.35".
            mLevel.text = string.Format("LV.{0}", mData.level);

            // Zero or a negative strengthen hides the "+n" label, while 3 shows "+3".
            if (mData.strengthen <= 0)
            {
                mStrengthen.gameObject.SetActive(false);
            }
            else
            {
                mStrengthen.gameObject.SetActive(true);
                mStrengthen.text = LocalDefine.GetConcatString("+", mData.strengthen);
            }

            // The outline is optional. Strengthen of 9 or more turns it on, so 8 shows "+8"
            // without it and 9 shows "+9" with it.
            if (mMaxUpgradeOutline != null)
            {
                if (mData.strengthen < 9)
                {
                    mMaxUpgradeOutline.SetActive(false);
                }
                else
                {
                    mMaxUpgradeOutline.SetActive(true);
                }
            }
        }
        else
        {
            // The strengthen label is hidden here too, because above it is only switched on
            // through the strengthen check.
            mIcon.gameObject.SetActive(false);
            mAttribute.gameObject.SetActive(false);
            mGrade.gameObject.SetActive(false);
			mLevel.gameObject.SetActive(false);
			mStrengthen.gameObject.SetActive(false);
            
            if (mMaxUpgradeOutline != null)
            {
                mMaxUpgradeOutline.SetActive(false);
            }
        }
    }
}

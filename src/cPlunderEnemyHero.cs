/*
 * Shows one hero of a plunder target: SetData stores the entry and builds a cHeroInfo for its
 * mercenary, then fills the face, attribute, grade, level and strengthen widgets, or clears them
 * when the entry is null.
 */
using UnityEngine;

public class cPlunderEnemyHero : MonoBehaviour
{
    public UISprite		mIcon;
    public UISprite		mAttribute;
    public UISprite		mGrade;
    public UILabel		mStrengthen;
    public UILabel		mLevel;

    cPlunderData.cTargetList.tList.tInfoList mData;
    cHeroInfo mHeroInfo;

    public void SetData( cPlunderData.cTargetList.tList.tInfoList data )
    {
        if( null != data )
            mData = data;
        else
            mData = null;

        // For a null entry, mHeroInfo keeps its previous value and UpdateUI clears the slot.
        SetHeroData();
        UpdateUI();
    }

    public void SetHeroData()
    {
        if ( mData != null)
        {
            mHeroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mData.mercenary_info_no));
        }
    }

    public void UpdateUI()
    {
        if ( ( null != mData ) )
        {
            mIcon.spriteName = mHeroInfo.hero_data.face;
            mAttribute.spriteName = mHeroInfo.getIconBattleType3();
            mGrade.spriteName = mHeroInfo.getIconGradeforHeroEvo1();
            mGrade.MakePixelPerfect();
            // The level shows as "LV." plus the number, as in LV.12.
            mLevel.text = string.Format("LV.{0}", mData.level );
            // The strengthen label shows only above zero, so 3 becomes "+3"; zero or less hides
            // it.
            if ( mData.strengthen <= 0 )
                mStrengthen.gameObject.SetActive( false );
            else
            {
                mStrengthen.gameObject.SetActive(true);
                mStrengthen.text = "+" + mData.strengthen.ToString();
            }
        }
        else
        {
            mIcon.spriteName = string.Empty;
            mAttribute.spriteName = string.Empty;
            mGrade.spriteName = string.Empty;
            mLevel.text = string.Empty;
            mStrengthen.gameObject.SetActive(false);
        }
    }
}

/*
 * Shows the leader of a plunder target, with its face, its attribute and an optional level, and
 * tracks whether this slot is selected.
 */
using UnityEngine;

public class cPlunderEnemyLeader : MonoBehaviour
{
    public UISprite		mIcon;
    public UISprite		mAttribute;
    public UILabel		mLevel;

    public GameObject mSelect;

    cPlunderData.cTargetList.tList mData;
    cHeroInfo mHeroInfo;

    bool mIsSelect = false;

    public bool IsSelect { get { return this.mIsSelect; } set { this.mIsSelect = value; } }

    /// <summary>
    /// There are no null checks on this path, so data must not be null.
    /// </summary>
    public void SetData(cPlunderData.cTargetList.tList data)
    {
            mData = data;

        SetHeroData();
        UpdateUI();
    }

    public void SetHeroData()
    {
            int leader_info_no = mData.leader_mercenary_info_no;
            mHeroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(leader_info_no));
    }

    public void UpdateUI()
    {
            mIcon.spriteName = mHeroInfo.hero_data.face;
            mAttribute.spriteName = mHeroInfo.getIconBattleType3();
            // The level label is optional and is skipped when unassigned.
            if( mLevel != null )
                mLevel.text = string.Format("LV.{0}", mData.user_level);
    }

    public void ActiveSelect(bool tf)
    {
        // The flag changes even when no highlight object is assigned.
        IsSelect = tf;
        if (mSelect != null)
        {
            mSelect.SetActive(tf);
        }
    }
}

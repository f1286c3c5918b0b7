/*
 * Shows one event PVP opponent's leader: SetData stores the enemy record, builds a cHeroInfo for
 * its leader, then fills the face icon, type sprite, level, rank and fighting marker, while
 * ActiveSelect toggles the selection flag and highlight.
 */
using UnityEngine;

public class cEventPVPEnemyLeader : MonoBehaviour
{
    public UITexture mIcon;
    public UISprite mAttribute;
    public UILabel mLevel;
    public UILabel mRank;
    public GameObject mSelect;
    public GameObject mFighting;

    private tEventPVPEnemyData mData;

    private cHeroInfo mHeroInfo;
    public bool IsSelect { get { return mIsSelect; } set { mIsSelect = value; } }
    private bool mIsSelect;

    public void SetData(tEventPVPEnemyData data)
    {
        mData = data;
        SetHeroData();
        UpdateUI();
    }

    public void SetHeroData()
    {
        // A leader number of -1 falls back to hero 1001, so mHeroInfo is always set before
        // UpdateUI reads it.
        if (mData.GetLeaderHeroInfoNo() != -1)
        {
            mHeroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mData.GetLeaderHeroInfoNo()));
        }
        else
        {
            mHeroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(1001));
        }
    }

    public void UpdateUI()
    {
        mIcon.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
        mAttribute.spriteName = mHeroInfo.getIconBattleType3();
        // Level, rank, fighting and select widgets are optional and skipped when unassigned; the
        // fighting marker shows only when is_protected is exactly 1.
        if (mLevel != null) mLevel.text = string.Format("LV.{0}", mData.level);
		if (mRank != null) mRank.text = DataString.Get("UI_TEXT_RANK", new object[] { "<>RANK<>", mData.rank });
		if (mFighting != null)
		{
			mFighting.SetActive(mData.is_protected == 1);
		}
    }

    public void ActiveSelect(bool tf) 
    {
        IsSelect = tf;
        if (mSelect != null) mSelect.SetActive(tf);
    }
}

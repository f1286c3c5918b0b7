/*
 * Shows an enemy leader card. SetData builds a cHeroInfo from the leader's mercenary info number,
 * then UpdateUI fills the icon and attribute and any assigned level, rank and fighting widgets.
 * The data passed in must not be null.
 */
using UnityEngine;
using LitJson;

public class cPVPEnemyLeader : MonoBehaviour
{
	public UITexture mIcon;
	public UISprite mAttribute;
	public UILabel mLevel;
	public UILabel mRank;
	public GameObject mSelect;
	public GameObject mFighting;

	private cColosseumEnemyList.cColosseumEnemyInfo mData;
	
	private cHeroInfo mHeroInfo;

	private bool mIsSelect;
	public bool IsSelect
	{
		get{return mIsSelect;}
		set{mIsSelect = value;}
	}

	public void SetData(cColosseumEnemyList.cColosseumEnemyInfo data)
	{	
		mData = data ;

		SetHeroData();
		UpdateUI();
	}

	public void SetHeroData()
	{
		mHeroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mData.leader_mercenary_info_no));
	}

	public void UpdateUI()
	{
		mIcon.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mData.costume_info_no);
		mAttribute.spriteName = mHeroInfo.getIconBattleType3();
		
		if(mLevel != null)
		{
			mLevel.text = string.Format("LV.{0}", mData.level);
		}
		
		if(mRank != null)
		{
			mRank.text = DataString.Get("UI_TEXT_RANK", new object[]{"<>RANK<>", mData.rank});
		}

		if(mFighting != null)
		{
			// The fighting marker shows only when is_protected equals 1.
			mFighting.SetActive(mData.is_protected == 1);
		}
	}

	/// <summary>
	/// Keeps the flag and the optional highlight in step; setting IsSelect directly changes only
	/// the flag.
	/// </summary>
	public void ActiveSelect(bool tf)
	{
		mIsSelect = tf;
		
		if(mSelect != null)
		{
			mSelect.SetActive(tf);
		}	
	}
}

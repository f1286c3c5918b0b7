/*
 * Shows an exploration result: up to three hero slots, gold and experience labels, and one reward
 * box per entry in MetaData's public reward list, which is cleared once the boxes are built.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class cExploreResult : PopupBase
{
	public GameObject mRewardPrefebObject;
	public UIGrid mGridReward;
	
	public UILabel mLblGold;
	public UILabel mLblEXP;
	
	public GameObject[] mHeroObject = new GameObject[3];
	private cExploreHeroItem[] mHeroItems = new cExploreHeroItem[3];
	
	private List<cExploreRewardBox> mRewardBox;
	

	public override void Awake()
	{
		base.Awake();
	}
	
	public void setData(List<cHeroInfo> hero_list, int gold, int exp)
	{
		// A null list counts as no heroes; slots past the count are hidden, and heroes beyond the
		// third are not shown.
		int heroCount = hero_list == null ? 0 : hero_list.Count;
		
		for (int i = 0; i < mHeroObject.Length; i++)
		{
			mHeroItems[i] = mHeroObject[i].GetComponent<cExploreHeroItem>();
			
			if (i < heroCount)
			{
				mHeroObject[i].SetActive(true);
				mHeroItems[i].setData(i, hero_list[i], false);
			}
			else
			{
				mHeroObject[i].SetActive(false);
			}
		}
		
		mLblGold.text = gold.ToString();
		mLblEXP.text = exp.ToString();
		
		setRewardItems();
	}
	
	public void setRewardItems()
	{
		List<MetaData.cBattleReward> reward_list = MetaData.getPublicRewards();
		
		mRewardBox = new List<cExploreRewardBox>();
		
		for (int i = 0; i < reward_list.Count; i++)
		{
			GameObject rewardObject = NGUITools.AddChild(mGridReward.gameObject, mRewardPrefebObject);
			
			cExploreRewardBox rewardBox = rewardObject.GetComponent<cExploreRewardBox>();
			// Boxes are named 1_reward, 2_reward and so on, and the grid is repositioned once,
			// after all of them are added.
			rewardBox.name = (i + 1) + "_reward";
			mRewardBox.Add(rewardBox);
			rewardBox.SetData(reward_list[i]);
		}
		
		mGridReward.Reposition();
		
		MetaData.clearPublicReward();
		
		cUIRootPopup.checkAchieveAlert();
	}
	
	void doClose(){
		ClosePopup();
	}
}

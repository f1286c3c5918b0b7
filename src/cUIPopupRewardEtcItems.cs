/*
 * Shows a reward summary list. setData turns each positive currency amount into an entry, then
 * folds items that share an item info number into one entry that sums count times per-unit amount.
 * It then either binds the entries to scroll rows or clears the view. Rows are stopped on binding,
 * and ShowBox plays their reveal clip later.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIPopupRewardEtcItems : PopupBase 
{
	public UILabel mLblTitle;
	public UIDraggablePanel2 mScrollView;
	public GameObject mPrefabObject;

	private List<cReward> mRewards;
	private cUIRewardEtcItemInfo[] mRewardEtcItems;

	public override void Awake() 
	{
		mPrefabObject.SetActive(false);

		base.Awake(); //아래에 있으면 list update가 Awake에서 동작하므로, 초기화 되지 않은 prefab_item에 값을 채우므로 오류.
	}

	public override void Start () 
	{
		base.Start();
		
		// Touches are locked, with no lock image, until the frame-drop wait calls back. The lock
		// is released before CreateFinished runs.
		ScreenLock.Instance.LockWithoutImg();
		
		LocalDefine.WaitFrameDrop(delegate() {
			
			ScreenLock.Instance.UnLock();			
			CreateFinished();
		});
	}

	public void setData(string title, int add_gold, int add_star, int add_ap, int add_honor, int add_hero_card, cItemInfo[] items)
	{
		mLblTitle.text = title;

		mRewards = new List<cReward>();		

		// Zero or negative amounts are left out. The order of these checks fixes the row order:
		// gold, star, AP, honor, hero card.
		if(add_gold > 0)
		{
			mRewards.Add(new cReward((int)cRewardMultiData.RewardType.GOLD, add_gold));
		}

		if(add_star > 0)
		{
			mRewards.Add(new cReward((int)cRewardMultiData.RewardType.STAR, add_star));
		}

		if(add_ap > 0)
		{
			mRewards.Add(new cReward((int)cRewardMultiData.RewardType.AP, add_ap));
		}

		if(add_honor > 0)
		{
			mRewards.Add(new cReward((int)cRewardMultiData.RewardType.HONOR, add_honor));
		}

		if(add_hero_card > 0)
		{
			mRewards.Add(new cReward((int)cRewardMultiData.RewardType.HERO_CARD, add_hero_card));
		}
		

		if(items != null)
		{
			//cItemInfo호 그룹화 접어서 표시.

			for(int i=0;i<items.Length;i++)
			{
				if(items[i].mForm == null) continue;

				// Currency entries have no item, so an item can only merge into an earlier item
				// entry.
				cReward find = isRewardContains(items[i]);

				if(find == null)
				{
					mRewards.Add(new cReward(items[i]));	
				}
				else
				{
					// This uses the first entry's per-unit amount. For example, count 2 at amount
					// 5 gives 10, and a second stack of 3 adds 15 for 25.
					find.addValue += items[i].mCount * find.item.mForm.item_amount;
				}
			}
		}

		if(mRewards.Count > 0)
		{
			MakeScrollView();
		}
		else
		{
			// With no entries at all, existing rows are removed instead of being rebuilt.
			mScrollView.RemoveAll();
		}
	}

	cReward isRewardContains(cItemInfo item)
	{
		if(item == null || item.mForm == null) return null;
			
		// This is a linear scan that returns the first entry with the same itemInfoNo. Entries
		// without an item or form are passed over.
		for(int i=0, imax = mRewards.Count;i<imax;i++)
		{
			if(mRewards[i].item == null || mRewards[i].item.mForm == null)
				continue;

			if(mRewards[i].item.mForm.itemInfoNo == item.mForm.itemInfoNo)
			{
				return mRewards[i];
			}
		}

		return null;
	}

	void MakeScrollView()
	{
		mRewardEtcItems = new cUIRewardEtcItemInfo[mRewards.Count];

        mScrollView.Init(mRewards.Count, delegate(UIListItem item, int index) {
			
			cUIRewardEtcItemInfo comp = item.Target.GetComponent<cUIRewardEtcItemInfo>();
			
			comp.gameObject.SetActive(true);
			
			setRewardEtcItem(comp, mRewards[index]);

			mRewardEtcItems[index] = comp;
			// The clip is stopped so rows stay still until ShowBox plays the reveal.
			mRewardEtcItems[index].GetComponent<Animation>().Stop();
        });

		mScrollView.ScrollRatio=0;
	}

	void setRewardEtcItem(cUIRewardEtcItemInfo info, cReward reward)
	{
		// Item entries are shown from their form. Currency entries are shown from their type
		// integer.
		if(reward.item != null)
		{
			info.setData(reward.item.mForm, reward.addValue);
		}
		else
		{
			info.setData(reward.type, reward.addValue);
		}
	}

	public void ShowBox()
	{
		if(mRewardEtcItems != null)
		{
			for(int i=0;i<mRewardEtcItems.Length;i++)
			{
                mRewardEtcItems[i].GetComponent<Animation>().Play("popup_reward_get_list");
			}
		}	
	}

	void doClose()
	{
		ClosePopup();
	}

	/// <summary>
	/// type is a cRewardMultiData.RewardType value cast to int. addValue is the amount already
	/// multiplied out.
	/// </summary>
	private class cReward
	{
		public int type;
		public int addValue;
		public cItemInfo item;
		
		public cReward(int type,int addValue)
		{
			this.type = type;
			this.addValue = addValue;
			this.item = null;
		}
		
		public cReward(cItemInfo item)
		{
			this.item = item;
			// For example, count 4 with item_amount 25 stores 100.
			this.addValue = item.mCount * item.mForm.item_amount ;
			type = (int)cRewardMultiData.RewardType.ETC;
		}
	}
}

/*
 * Shows a reward popup that pages through rewards four at a time. SetData turns currency amounts
 * and an item array into one list, adds together items that share an itemInfoNo, sets the title
 * and shows the first page. Each ShowItem call fills up to four slots from the front of the list
 * and then removes them, so the list holds only rewards not yet seen and PageCount counts the
 * pages left. OnConfirm shows the next page, or closes the popup when nothing is left.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class cUIRewardGetMulti : PopupBase
{
	[Serializable]
	public class RewardItem
	{
		public UISprite Icon;
		public UILabel Name;
		public UILabel NeedCount;

		public void SetData(string icon_name, string name)
		{
			this.Icon.spriteName = icon_name;
			this.Name.text = name;
			this.NeedCount.gameObject.SetActive(false);
		}

		public void SetHeroPieceCount(DataFormItem item_data)
		{
			// Only items with group type 1 show an owned/needed count. Any other item, or an item
			// with no exchange entry, hides the label.
			if (1 == item_data.item_group_type)
			{
				this.NeedCount.gameObject.SetActive(true);
				cItemInfo curItem = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(item_data.itemInfoNo);
				cExchangeItemInfoList.cExchangeItemInfo exchangeInfo = GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeInfoItem(item_data.itemInfoNo);
				if (null == exchangeInfo)
				{
					this.NeedCount.gameObject.SetActive(false);
					return;
				}

				int currCount = (curItem == null) ? 0 : curItem.mCount;
				int maxCount = exchangeInfo.material_item_cnt;
				// The color depends on whether the owned count has reached the amount needed. For
				// example, 12 owned against 10 needed uses the first color, and 3 against 10 uses
				// the second.
				string color = (currCount >= maxCount) ? "<07fa46>" : "<afafaf>";
				this.NeedCount.text = LocalDefine.GetConcatString(color,currCount,"<fff98d>/",maxCount);
			}
			else
			{
				this.NeedCount.gameObject.SetActive(false);
			}
		}
	}

	public UILabel Title;
	public GameObject[] RewardItemParents;
	public RewardItem[] RewardItems;
	public UILabel ConfirmLabel;

	private List<cRewardMultiData> mRewardList;

	public int PageCount
	{
		get
		{
			if (null == mRewardList) return 0;
			if (0 >= mRewardList.Count) return 0;
			// Rounds up to whole pages of four. For example, 4 rewards make 1 page, 5 make 2 and 9
			// make 3.
			int page = (mRewardList.Count - 1) / 4 + 1;
			return page;
		}
	}

	public override void Start()
	{
		base.Start();

		// The screen stays locked until the WaitFrameDrop callback runs, and creation is reported
		// as finished only then.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop( () => {
			ScreenLock.Instance.UnLock();
			CreateFinished();
		} );

	}

	public void SetData(string title, cItemInfo[] items)
	{
		this.SetData(title,0,0,0,0,0,0,items);
	}

	public void SetData(string title, int add_gold, int add_star, int add_ap, int add_honor, int add_hero_card, int add_yongok, cItemInfo[] items)
	{
		SetRewardList(add_gold, add_star, add_ap, add_honor, add_hero_card, add_yongok, items);

		BuildUI(title);

		ShowItem();
	}

	private void SetRewardList(int add_gold, int add_star, int add_ap, int add_honor, int add_hero_card, int add_yongok, cItemInfo[] items)
	{
		mRewardList = new List<cRewardMultiData>();
		// Each currency is added only when its amount is positive, in a fixed order of gold, star,
		// AP, honor, hero card, then add_yongok.
		if(0 < add_gold) mRewardList.Add(new cRewardMultiData(cRewardMultiData.RewardType.GOLD,add_gold,null));
		if(0 < add_star) mRewardList.Add(new cRewardMultiData(cRewardMultiData.RewardType.STAR,add_star,null));
		if(0 < add_ap) mRewardList.Add(new cRewardMultiData(cRewardMultiData.RewardType.AP,add_ap,null));
		if(0 < add_honor) mRewardList.Add(new cRewardMultiData(cRewardMultiData.RewardType.HONOR,add_honor,null));
		if(0 < add_hero_card) mRewardList.Add(new cRewardMultiData(cRewardMultiData.RewardType.HERO_CARD,add_hero_card,null));
		if(0 < add_yongok) mRewardList.Add(new cRewardMultiData(cRewardMultiData.RewardType.DRGNORB,add_yongok,null));
		if(null != items)
		{
			for(int i = 0; i < items.Length; ++i)
			{
				cRewardMultiData reward = isRewardContains(items[i]);
				if(null == reward) mRewardList.Add(new cRewardMultiData(cRewardMultiData.RewardType.ETC,items[i].mCount,items[i].mForm));
				else reward.AddCount(items[i].mCount);
			}
		}
	}

	private cRewardMultiData isRewardContains(cItemInfo item)
	{
		if(null == item) return null;
		if(null == item.mForm) return null;
		int count = mRewardList.Count;
		for(int i = 0; i < count; ++i)
		{
			// Currency entries carry no ItemData and are skipped, so only item rewards are ever
			// added together.
			if(null == mRewardList[i].ItemData) continue; 
			if(mRewardList[i].ItemData.itemInfoNo == item.mForm.itemInfoNo)
			{
				return mRewardList[i];
			}
		}

		return null;
	}

	private void BuildUI(string title)
	{
		Title.text = title;
	}

	private void ShowItem()
	{
		// The count is read before this page is removed. With 9 rewards the first page shows "x3",
		// the next shows "x2", and the last shows the plain text.
		if (PageCount > 1) this.ConfirmLabel.text = LocalDefine.GetConcatString(DataString.Get("POPUP_OK"), " x", PageCount);
		else this.ConfirmLabel.text = DataString.Get("POPUP_OK");

		if (null == mRewardList) 
		{
			ClosePopup();
			return;
		}

		int page_count = Mathf.Min(4, mRewardList.Count);
		for (int i = 0; i < page_count; ++i)
		{
			if(null == RewardItemParents || null == RewardItems) return;

			if(null == RewardItemParents[i] || null == RewardItems[i]) continue;
			RewardItemParents[i].SetActive(true);

			RewardItems[i].SetData(mRewardList[i].GetIconName(), LocalDefine.GetConcatString(mRewardList[i].GetName()," x", mRewardList[i].TotalCount));
			if(mRewardList[i].Type == cRewardMultiData.RewardType.ETC && null != mRewardList[i].ItemData) RewardItems[i].SetHeroPieceCount(mRewardList[i].ItemData);
		}

		// Hides the slots this page leaves empty. For example, a last page with a single reward
		// hides slots 1 to 3.
		for (int i = page_count; i < this.RewardItemParents.Length; ++i)
		{
			if(null == RewardItemParents[i]) continue;
			RewardItemParents[i].SetActive(false);
		}

		// Removing the shown rewards makes the remaining ones start at index 0 for the next call.
		mRewardList.RemoveRange(0, page_count);
	}

	private void OnConfirm()
	{
		if(this.PageCount > 0)
		{
			base.gameObject.SetActive(false);
			ShowItem();
			base.gameObject.SetActive(true);
		}
		else
		{
			ClosePopup();
		}
	}	
}

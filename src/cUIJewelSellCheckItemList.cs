/*
 * Builds the list of jewels checked in the insert popup. It rebuilds the popup's checked-item list
 * from its check dictionary and fills a draggable scroll panel with one row per entry. setData
 * must call UpdateSellCheckList before initScrollView, because the panel reads the lists that call
 * fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIJewelSellCheckItemList : MonoBehaviour{

	public UIDraggablePanel2 mScrollView;
	
	cUserInfo mUserInfo;
	cPopupEquipInsertJewel mMain;

	List<int> mSellCheckCount;

	public void setData(cPopupEquipInsertJewel _main)
	{
		mMain = _main;
		mUserInfo = GlobalData.Instance.UserInfo;
		
		UpdateSellCheckList();
		initScrollView();
	}
	
	public void UpdateSellCheckList()
	{
		Dictionary<int, cUIJewelListItem> checkList = mMain.mCheckJewelItemList;
		
		mMain.mCheckItemJewelList = new List<cItemInfo>();
		mSellCheckCount = new List<int>();
		
		foreach(KeyValuePair<int, cUIJewelListItem> items in checkList)
		{
			// A checked jewel the user no longer holds gets a popup message and is skipped in both
			// lists. This keeps index i of mCheckItemJewelList and mSellCheckCount on the same
			// jewel.
			if(mUserInfo.GetItemByItemInfoNo(items.Value.ItemInfo.mItemInfoNo) != null)
			{
				mMain.mCheckItemJewelList.Add(mUserInfo.GetItemByItemInfoNo(items.Value.ItemInfo.mItemInfoNo));
				mSellCheckCount.Add(items.Value.mCount);
			}
			else
				Popup.Show("IteminfoNo :"+items.Value.ItemInfo.mItemInfoNo.ToString()+" is Not Contained Item");
		}
	}
	
	public void initScrollView()
	{
		if(mMain.mCheckItemJewelList.Count>0)
		{
			mScrollView.Init(mMain.mCheckItemJewelList.Count,(item, index) => {
				var cUI = item.Target.GetComponent<cUISellCheckJewelListItem>();
				cUI.setData(mMain, mMain.mCheckItemJewelList[index], mSellCheckCount[index]);
			});
			mScrollView.ScrollRatio = 0f;
		}
		else
		{
			mScrollView.RemoveAll();
		}
	}
	
	public void RemoveSellList()
	{
		mSellCheckCount.Clear();
		mScrollView.RemoveAll();
	}

}

/*
 * Shows a scrolling list of friends to pick as a battle helper, then starts the normal battle with
 * the chosen one. setData stores the optional hero-management screen and the recommended friends,
 * then builds the list: recommended entries first, then every friend of the current user. Each
 * visible row is filled lazily through the scroll view's callback and calls back into
 * selectHeroItem when tapped. The pick is written to global data before the battle scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class cChooseFriendPopup : PopupBase 
{
	private cUserInfo mUserInfo;
	public UIDraggablePanel2 mScrollView;
	private cChooseFriendPopupListItem[] mListItem;
	private cHeroInfo mLeaderHeroInfo;
	
	private int mSelectHeroListPos;
	
    private List<cFriendInfo> mFriendList;
    private cFriendInfo mSelectFriend = new cFriendInfo();
	private cFriendInfo[] mRecommendFriends;
	public cFriendInfo[] RecommendFriends
	{
		get { return mRecommendFriends; }
	}
	
	private cHeroManagement2D mHeroManage;
	
	/// <summary>
	/// A null hero_manage leaves any earlier mHeroManage in place rather than clearing it.
	/// </summary>
	public void setData(cFriendInfo[] recommendFriends, cHeroManagement2D hero_manage = null)
    {
		if(hero_manage != null) {
			mHeroManage = hero_manage;
		}
        mUserInfo = GlobalData.Instance.UserInfo;
		mRecommendFriends = recommendFriends;
		
        initHeroList();
    }
    
    private void doClose()
    {
        ClosePopup();
    }
	
	private void initHeroList()
	{
		// The list is rebuilt from scratch on every call, so recommended entries always come
		// before the user's own friends.
		mFriendList = new List<cFriendInfo>();
		
		if(mRecommendFriends != null)
		{
			for(int i=0;i<mRecommendFriends.Length;i++)
			{
				mFriendList.Add(mRecommendFriends[i]);
			}
		}
		
		foreach(KeyValuePair<int, cFriendInfo> kvPair in mUserInfo.friends)
        {
            cFriendInfo f = kvPair.Value;
            mFriendList.Add(f);
        }
		
		List<cFriendInfo> hero_list = mFriendList;
		// With no entries the scroll view is never initialised, so it keeps whatever it showed
		// before.
		if(hero_list.Count == 0)
		{
			return;
		}
		
		mListItem = new cChooseFriendPopupListItem[hero_list.Count];
		// The scroll view only asks for rows it needs; the delegate binds item index to
		// hero_list[index], which is the same list as mFriendList.
		mScrollView.Init(hero_list.Count,
			delegate(UIListItem item, int index)
			{
				cChooseFriendPopupListItem choiceItem = item.Target.GetComponent<cChooseFriendPopupListItem>();
				setFriendChoiceItem(choiceItem, hero_list, index);
			});
		// Ratio 0 starts the list at its first entry.
		mScrollView.ScrollRatio = 0;
	}
	
	private void setFriendChoiceItem(cChooseFriendPopupListItem item, List<cFriendInfo> hero_list, int i)
	{
		if(item == null) return;
		
		cFriendInfo friend = hero_list[i];
		item.setData(this, i, friend);
	}
	
	public void selectHeroItem(int type, cUIScrollListBase in_item)
	{
		var item = (cChooseFriendPopupListItem)in_item;
		// The chosen friend is stored globally as the helper, together with the current placement
		// group, before the scene change, because the battle scene is loaded next.
		mSelectFriend = item.mFriend;
		// 친구 선택 저장
		GlobalData.Instance.mHelperInfo = mSelectFriend;
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
		 
		if (mHeroManage != null)
	    {				
			// With a management screen the battle loads only after the sword animation ends, while
			// this popup is destroyed right away.
			mHeroManage.SpendSwordAni(delegate() {
				SceneChanger.LoadLevelPPL("BattleNormal");
			});			
			
			Destroy(this.gameObject);
		}
		else {
			SceneChanger.LoadLevelPPL("BattleNormal");
		}
	}
}

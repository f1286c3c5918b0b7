/*
 * Builds the helper-friend list for a scroll panel and tracks which friend the player picks,
 * writing the pick to GlobalData.Instance.mHelperInfo. setData chooses between a fixed tutorial
 * list and the normal list, which mixes the user's friends, a daily experience friend and
 * recommended friends. The panel's Init callback fills each item through setFriendChoiceItem,
 * which also records the item in mListItem by index so that selectHeroItem can clear every check
 * mark when the player taps another entry. mSelectFriend is shared state that may be set by the
 * default pick, by setFriendChoiceItem or by a tap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class cChooseFriendList : MonoBehaviour
{
    cUserInfo mUserInfo;

    List<cFriendInfo> mFriendList;
	public UIDraggablePanel2	mScrollView;
	private cFriendListItem[]	mListItem;

	/// <summary>
	/// The current helper pick, compared by reference against each item's mFriend to decide which
	/// row shows the check mark.
	/// </summary>
	private cFriendInfo mSelectFriend = null;
	private cHeroInfo mLeaderHeroInfo = null;
    private int mSelectHeroListPos = 0;

    public cFriendInfo[] RecommendFriends { get { return mRecommendFriends; } }

    private cFriendInfo[] mRecommendFriends;
    public void setData(cFriendInfo[] recommendFriends)
    {
        mUserInfo = GlobalData.Instance.UserInfo;

        mRecommendFriends = recommendFriends;

        // With no recommended list nothing is built and mHelperInfo is left untouched.
        if (recommendFriends == null)
            return;

        // Only the first entry decides the mode: a Tutorial-type head switches to the fixed
        // tutorial list.
        if (recommendFriends.Length > 0 && recommendFriends[0].mFriendType == cFriendInfo.EFriendType.Tutorial)
            initHeroList_Tuto();
        else
            initHeroList();
    }

    /// <summary>
    /// Sorts friends that are still inside their reuse wait (HaveRemainTime true) after those free
    /// to use; List.Sort is unstable, so order within each group is not kept.
    /// </summary>
    public class CompareFriend : IComparer<cFriendInfo>
    {
        public int Compare(cFriendInfo s1, cFriendInfo s2)
        {
            if (HaveRemainTime(s1))
            {
                if (HaveRemainTime(s2))
                    return 0;
                else
                    return 1;
            }
            else
            {
                if (HaveRemainTime(s2))
                    return -1;
                else
                    return 0;
            }

        }
    }

	private void initHeroList()
	{
        mFriendList = new List<cFriendInfo>();

        // Clears the experience-friend use flag whenever the stored day-of-month differs from
        // today's, so the experience friend is offered again on a new day.
        if (cCustomPrefs.GetInt(PlayerPrefsString.GetExperienceFriendDay(), 0) != System.DateTime.Now.Day)
        {
            cCustomPrefs.SetInt(PlayerPrefsString.GetExperienceFriendUse(), 0, true);
            cCustomPrefs.SetInt(PlayerPrefsString.GetExperienceFriendDay(), System.DateTime.Now.Day, true);
        }

        Dictionary<int, cFriendInfo>.Enumerator enumerator_yet = mUserInfo.friends.GetEnumerator();

        {
            while (enumerator_yet.MoveNext())
            {
                KeyValuePair<int, cFriendInfo> cur_var = enumerator_yet.Current;

                // Each friend's leader hero is restored to full HP before being listed.
                cur_var.Value.LeaderHero.status.HP = cur_var.Value.LeaderHero.status.MAX_HP;

                mFriendList.Add(cur_var.Value);
            }

            mFriendList.Sort(new CompareFriend());
        }

        bool experienceInserted = false;
        if(cCustomPrefs.GetInt(PlayerPrefsString.GetExperienceFriendUse(), 0) == 0)
		{
			// While the use flag is 0, a randomly chosen experience friend takes the top slot.
			mFriendList.Insert(0 , SetExperienceFriends()[0]);
            experienceInserted = true;
        }

        if (mRecommendFriends != null)
        {
            // Recommended friends fill up to three slots together with the entries above: the
            // existing count is capped at 2, so 0 entries add 3 recommendations, 1 adds 2, and 2
            // or more add 1; indices past the array are skipped.
            int count = mFriendList.Count;
            if (count > 2)
                count = 2;

            for (int i = 0; i < (3 - count); i++)
            {
                if (i < 0 || i >= mRecommendFriends.Length)
                    continue;

                mRecommendFriends[i].LeaderHero.status.HP = mRecommendFriends[i].LeaderHero.status.MAX_HP;
                // Every insert goes to the same slot, so recommendations end up in reverse order,
                // placed directly after the experience friend when one was added.
                if (experienceInserted)
                    mFriendList.Insert(1, mRecommendFriends[i]);
                else
                    mFriendList.Insert(0, mRecommendFriends[i]);
            }
        }

		List<cFriendInfo> hero_list = mFriendList;

		if (hero_list.Count == 0)
			return;
		
		 mListItem = new cFriendListItem[ hero_list.Count];
		 // Runs for each item the panel sets up; it refreshes the item's data and shows the check
		 // only on the row whose friend is the current pick.
		 mScrollView.Init(hero_list.Count, (UIListItem item, int index)=>
		      {
					cFriendListItem Item=item.Target.GetComponent<cFriendListItem>();
					
					this.setFriendChoiceItem(Item,hero_list, index);
					
					bool checkSelect=false;
					if(mSelectFriend != null)
					{
						if(mSelectFriend == Item.mFriend)
						{
							checkSelect=true;
						}
					}
					
					Item.SetChoiceCheck(checkSelect);
		      });
		
		mScrollView.ScrollRatio = 0;
		
		//첫번째 선택 마크 보여지도록 설정 
		if(mSelectFriend == null)
		{
            // If nothing is picked yet, default to the first entry, skipping an experience friend
            // at the top when another entry exists; for example [experience, A] picks A.
            if (mFriendList[0].isExperienceFriend && mFriendList.Count > 1)
            {
                mSelectFriend = mFriendList[1];
            }
            else
            {
                mSelectFriend = mFriendList[0];
            }
            
			// Marks the default pick on its matching row among those already recorded in
			// mListItem.
			for(int i = 0; i < mListItem.Length; ++i)
			{
				if(mSelectFriend == mListItem[i].mFriend)
				{
					mListItem[i].SetChoiceCheck(true);
					break;
				}
			} 
		}
		
		// Publishes the pick, whether it came from the default or from item setup.
		GlobalData.Instance.mHelperInfo = mSelectFriend;
	}

    private void initHeroList_Tuto()
    {
        // Locks input through ScreenLock, without an image, before the tutorial list is built.
        ScreenLock.Instance.LockWithoutImg();

        mFriendList = new List<cFriendInfo>();

        //임의로 생성한 친구 목록을 직접 대입.
        if (mRecommendFriends != null)
        {
            for (int i = 0; i < mRecommendFriends.Length; i++)
            {
                mFriendList.Add(mRecommendFriends[i]);
            }
        }

        List<cFriendInfo> hero_list = mFriendList;

        if (hero_list.Count == 0)
            return;

        mListItem = new cFriendListItem[hero_list.Count];
        mScrollView.Init(hero_list.Count, (UIListItem item, int index) =>
        {
            cFriendListItem Item = item.Target.GetComponent<cFriendListItem>();

            this.setFriendChoiceItem(Item, hero_list, index);

            bool checkSelect = false;
            if (mSelectFriend != null)
            {
                if (mSelectFriend == Item.mFriend)
                {
                    checkSelect = true;
                }
            }

            Item.SetChoiceCheck(checkSelect);
        });

        mScrollView.ScrollRatio = 0;

        //첫번째 선택 마크 보여지도록 설정 
        if (mSelectFriend == null)
        {
            // The tutorial path preselects the first entry when nothing is picked yet.
            mSelectFriend = mFriendList[0];

            for (int i = 0; i < mListItem.Length; ++i)
            {
                if (mSelectFriend == mListItem[i].mFriend)
                {
                    mListItem[i].SetChoiceCheck(true);
                    break;
                }
            }
        }

        GlobalData.Instance.mHelperInfo = mSelectFriend;
    }

	public cFriendInfo[] SetExperienceFriends()
	{
        cFriendInfo[] exper_item = new cFriendInfo[1];

        List<DataFormExperienceFriendInfo> temp_list = GameData.Instance.mExperienceFriendInfo.ToList();

        // Random.Range with int bounds excludes the maximum, so value is a valid index into the
        // experience table whenever it is non-empty.
        int value = UnityEngine.Random.Range(0, temp_list.Count);

        DataFormHero hero_form = GameData.Instance.mHeros.GetHero(temp_list[value].mercenary_info_no);

        if (hero_form != null)
        {
            cFriendInfo finfo = new cFriendInfo();
            finfo.mNick = temp_list[value].nickname;
            finfo.thumbnail = "Thumnail";
            finfo.mCurrentLordNo = 1;
            finfo.LordInfo = new cLordInfo(1, 1);
            finfo.setFriendUserNo(0);
            finfo.mFriendType = cFriendInfo.EFriendType.Experience;
            // Builds a friend record with user number 0 and Experience type, whose leader hero
            // uses the table's level and starts at full HP.
            cHeroInfo cur_leader_hero = new cHeroInfo(-1, hero_form);
            cur_leader_hero.HeroType = cHeroInfo.EHeroType.Friend;
            cur_leader_hero.LevelInfo.Level = temp_list[value].mercenary_level;
            cur_leader_hero.status.HP = cur_leader_hero.status.MAX_HP;
            finfo.LeaderHero = cur_leader_hero;

            exper_item[0] = finfo;
        }

        return exper_item;
	}

    private static bool HaveRemainTime(cFriendInfo friend_info)
    {
        if (!friend_info.isMyFriend)
            return false;

        // Remaining time is the friend's use_friend_left_sec minus the seconds elapsed since the
        // stored update stamp; for example 600 left, stamped 200 s ago, gives 400, so true.
        int remain_time = (friend_info.use_friend_left_sec) -
            (cTime.ToTimestamp() - cCustomPrefs.GetInt(PlayerPrefsString.GetMyFriendUpdateTime(friend_info.mUserNo), 0));

        if (remain_time <= 0)
            return false;

        return true;
    }

	private void setFriendChoiceItem(cFriendListItem item , List<cFriendInfo> hero_list, int i)
	{
        if (item == null)
            return;

        cFriendInfo info = hero_list[i];

		// Records the item at its data index so selectHeroItem and the default-pick loop can reach
		// it.
		mListItem[i] = item;
		item.setData(this, i, info);
		

        // Outside macro auto-play, the first own friend whose item is selectable becomes the pick
        // if there is none yet.
        if (!cMacroAutoPlay.Instance.mbEnabled)
		if(mSelectFriend == null)
		if(item.mFriend.isMyFriend && item.CanSelect)
		{
			mSelectFriend = item.mFriend;
		}
	}
	
    

	public void selectHeroItem(cUIScrollListBase in_item)
	{
		cFriendListItem listItem =(cFriendListItem)in_item;

        mSelectFriend = listItem.mFriend;
		
		// Clears every recorded row before marking the tapped one, so just one check mark is
		// shown.
		for(int i = 0; i < mListItem.Length; ++i)
		{
			if(mListItem[i]!=null)
				mListItem[i].SetChoiceCheck(false);
		}
		
		listItem.SetChoiceCheck(true);

		GlobalData.Instance.mHelperInfo = mSelectFriend;
	}
}

/*
 * Drives the second explore screen, where the player picks an idle hero for the region chosen
 * earlier and starts the explore. setData reads the user info, then builds and sorts the list of
 * free heroes into the scroll panel. It then loads the region form and its per-grade region list,
 * and empties the slot array mHeroItems. Selecting a list item toggles that hero into slot 0, and
 * the slotted hero's grade picks which region form (mForm) supplies the reward display and the
 * server station number. doExplore sends the request, and a successful reply marks the heroes as
 * searching and calls mMain.setStep(0, 0, false).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cExploreStep2 : cHeroListFeedback
{
    /// <summary>
    /// Parent screen, set by setData and used to switch back to step 0 after an explore starts or
    /// when going back.
    /// </summary>
    public cExplore mMain;
	
    
    /// <summary>
    /// Free heroes shown in the scroll panel, rebuilt by MakeHeroList and reordered in place by
    /// SortHeroList.
    /// </summary>
    private List<cHeroInfo> mHeroList;
    public UIDraggablePanel2 mScrollViewMyHeros;
    public UISprite mSprAreaImg;
    public UILabel mLblExploreTime;
    public UILabel mLblPrice;
    public UILabel mLblAreaName;
    public UISprite mSprCostIcon;
    public UILabel RewardRank;
	
	/// <summary>
	/// Items collected by the scroll panel's per-item callback; placementClick searches it to
	/// unmark the item whose hero leaves a slot.
	/// </summary>
	private List<cExploreHeroItem> mHeroItemList;
	/// <summary>
	/// Selected-hero slots. checkPlacement, GetSearchMercenaryNoList and the explore reply scan
	/// every entry, so every element must be assigned, while ChangeMatHero only ever writes index
	/// 0.
	/// </summary>
	public cExploreHeroItem[] mHeroItems = new cExploreHeroItem[1];
    /// <summary>
    /// Item last highlighted by ChangeMatHero, kept so its choose line can be turned off when
    /// another hero is picked.
    /// </summary>
    private cExploreHeroItem mPreHeroItem;

    public GameObject mAlignShow;
    public GameObject mAlignHide;
    public UILabel mLblAlignHerosType;

	private bool mbAlignMenuState;
    private int mAlignHerosType;

    /// <summary>
    /// Label keys indexed by the align type constants below, so their order must match: index 4 is
    /// the key for _dALIGN_TYPE_GRADE_ASCENDING.
    /// </summary>
    private string[] mStrAligns = new string[] { "UI_LABEL_HERO_ALIGN_NONE"
        , "UI_LABEL_HERO_ALIGN_STR"
        , "UI_LABEL_HERO_ALIGN_DEF"
        , "UI_LABEL_HERO_ALIGN_HP"
        , "UI_LABEL_HERO_ALIGN_GRADE_ASCENDING"
        , "UI_LABEL_HERO_ALIGN_GRADE_DESCENDING"
        , "UI_LABEL_HERO_ALIGN_LEVEL_ASCENDING"
        , "UI_LABEL_HERO_ALIGN_LEVEL_DESCENDING"
    };

    /// <summary>
    /// Paired by index with mExpectoinGradeGap: a score below 40 gives C, below 60 gives B, below
    /// 85 gives A, and anything higher gives S.
    /// </summary>
    private string[] mStrExpectoinGrade = new string[] { "C", "B", "A", "S" };
    private int[] mExpectoinGradeGap = new int[] { 40, 60, 85, 100 };
	
	public UILabel mLblHeroSlotInfoCur;
    public UILabel mLblHeroSlotInfoMax;

    public cUIExploreRewardItem[] RewardItems = null;
	
	private cUserInfo mUserInfo;
    /// <summary>
    /// Region form used for the reward display and the explore request. It starts as the form
    /// picked by sub, is replaced by the grade entry of mRegionList when a hero is slotted, and is
    /// set to null when the slotted hero is selected again.
    /// </summary>
    private DataFormExplore mForm;
    /// <summary>
    /// Forms sharing mForm's search level and region; ChangeMatHero indexes it by hero grade minus
    /// one.
    /// </summary>
    private List<DataFormExplore> mRegionList;
    /// <summary>
    /// Count of filled slots, held between 0 and 1 by the increment and decrement guards.
    /// </summary>
    private int mMatCnt;

    private const int _dALIGN_TYPE_NONE = 0;
    private const int _dALIGN_TYPE_STR = 1;
    private const int _dALIGN_TYPE_DEF = 2;
    private const int _dALIGN_TYPE_HP = 3;
    private const int _dALIGN_TYPE_GRADE_ASCENDING = 4;
    private const int _dALIGN_TYPE_GRADE_DESCENDING = 5;
    private const int _dALIGN_TYPE_LEVEL_ASCENDING = 6;
    private const int _dALIGN_TYPE_LEVEL_DESCENDING = 7;

    /// <summary>
    /// sub indexes the full explore form list. The user info must be stored before MakeHeroList
    /// reads its mercenaries, and the hero list is built before mForm is known, so it does not
    /// depend on the region.
    /// </summary>
    public void setData(cExplore main, int sub)
    {
        mMain = main;
        mUserInfo = GlobalData.Instance.UserInfo;
		
		MakeHeroList();
		SortHeroList();
		MakeScrollView();
		
		mForm = GameData.Instance.mExplore.toList()[sub];
		
		// Get Region List
        if (mForm != null)
        {
            mRegionList = GameData.Instance.mExplore.ToListBySearchLevelAndRegion(mForm.local_search_level, mForm.local_search_region);
        }

        if (mForm != null)
        {
            mLblExploreTime.text = DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", "<>TIME<>", mForm.local_search_time);
            mLblPrice.text = mForm.search_cost.ToString();
            mLblAreaName.text = mForm.local_search_name;
            SetAreaImage();

            // A gold cost shows the money icon; any other cost type shows the jewel icon.
            mSprCostIcon.spriteName = mForm.search_cost_type == Types._dEXPLORE_COST_TYPE_GOLD ? "icon_money" : "cs_hero_vs_request_jewel_icon";

            SetRewardItemUI();
        }

        // Slots start empty, so an explore cannot start until a hero is chosen, even though mForm
        // is already set.
        removeHeroItems();
    }

    private void SetRewardItemUI()
    {
        // Without a first reward item the display step is skipped; a null mForm clears the item
        // through its BuildUI.
        if (RewardItems == null || RewardItems[0] == null)
        {
            return;
        }

        RewardItems[0].SetData(mForm);
    }
    
    private void SetAreaImage()
    {
        // Only regions 1 to 4 have an image; any other value keeps the sprite already set.
        switch (mForm.local_search_region)
        {
        case 1: mSprAreaImg.spriteName = "cs_explore_stage_selct_00"; break;
        case 2: mSprAreaImg.spriteName = "cs_explore_stage_selct_01"; break;
        case 3: mSprAreaImg.spriteName = "cs_explore_stage_selct_02"; break;
        case 4: mSprAreaImg.spriteName = "cs_explore_stage_selct_03"; break;
        }
    }

    private void removeHeroItems()
    {
        for(int i=0;i<mHeroItems.Length; i++)
            removeHeroItem(i);
    }
    
    /// <summary>
    /// Empties slot idx and registers this screen again as the slot's feedback owner.
    /// </summary>
    public void removeHeroItem(int idx)
    {
        mHeroItems[idx].setData(idx, null, false);
        mHeroItems[idx].setMain(FEEDBACK_TYPE_HERO, this);
    }
    
    private void MakeHeroList()
    {
        mHeroList = new List<cHeroInfo>();
        foreach (KeyValuePair<int, cHeroInfo> it in mUserInfo.mMercenaries)
        {
            //게임에서 쓰고 있는 영웅은 빼준다. 탐험 영웅도 빼준다.
            if (it.Value.mExploreResionNo == 0 &&  cPlacementGroupManager.Instance.isAnyGroupPlacement(it.Value.hero_no) == null)
            {
                // Besides the explore and group checks, a hero with any non-zero hero_status is
                // also left out.
                if (it.Value.hero_status != 0)
                    continue;

                mHeroList.Add(it.Value);
            }
        }
    }
    
    private void SortHeroList()
    {
        // Type 0 (none) and any unknown type use the default comparer; the list is sorted in
        // place.
        switch (mAlignHerosType)
        {
        case _dALIGN_TYPE_STR: mHeroList.Sort(new cHeroInfo.CompareHeroInfoStr()); break;
        case _dALIGN_TYPE_DEF: mHeroList.Sort(new cHeroInfo.CompareHeroInfoDef()); break;
        case _dALIGN_TYPE_HP: mHeroList.Sort(new cHeroInfo.CompareHeroInfoHP()); break;
        case _dALIGN_TYPE_GRADE_ASCENDING: mHeroList.Sort(new cHeroInfo.CompareHeroInfoGradeAscending()); break;
        case _dALIGN_TYPE_GRADE_DESCENDING: mHeroList.Sort(new cHeroInfo.CompareHeroInfoGradeDescending()); break;
        case _dALIGN_TYPE_LEVEL_ASCENDING: mHeroList.Sort(new cHeroInfo.CompareHeroInfoLevelAscending()); break;
        case _dALIGN_TYPE_LEVEL_DESCENDING: mHeroList.Sort(new cHeroInfo.CompareHeroInfoLevelDescending()); break;
        default: mHeroList.Sort(new cHeroInfo.CompareHeroInfoDefault()); break;
        }
    }
	
	private void MakeScrollView()
    {		
        // With no free heroes the panel is rebuilt empty and mHeroItemList is cleared.
        if (mScrollViewMyHeros == null || mHeroList == null)
            return;
		
		// A fresh list on each rebuild; the panel callback adds items to it as it fills them.
		mHeroItemList = new List<cExploreHeroItem>();
		
		// The callback runs for each list item with its index into mHeroList, and marks the item
		// selected when its hero is already in a slot.
		mScrollViewMyHeros.Init(mHeroList.Count, delegate(UIListItem item, int index)
	    {
	        cExploreHeroItem itemAbility = item.Target.GetComponent<cExploreHeroItem>();
	        
	        cHeroInfo heroInfo = mHeroList[index];
            itemAbility.setData(index, heroInfo, (checkPlacement(heroInfo.hero_no) != -1));
	        itemAbility.setMain(FEEDBACK_TYPE_HERO, this);
	       
	       mHeroItemList.Add(itemAbility);
	    });
		
		// Scrolls the rebuilt panel back to the start.
		mScrollViewMyHeros.ScrollRatio = 0;
    }
    
    /// <summary>
    /// Called when a slot is clicked. An empty slot is ignored; otherwise the matching list item
    /// loses its selected mark, the slot is emptied and the count drops, while mForm and the reward
    /// display stay as they were.
    /// </summary>
    public override void placementClick(int type, int pos)
    {
        if (IsRemoveMatHero(pos) == false)
            return;

        for (int i = 0; i < mHeroItemList.Count; i++)
        {
            // Slot pos still holds its hero here, so this comparison must run before the slot is
            // cleared below.
            if (mHeroItemList[i].mHeroInfo.hero_no == mHeroItems[pos].mHeroInfo.hero_no)
            {
                mHeroItemList[i].setData(i, mHeroItemList[i].mHeroInfo, false);
                break;
            }
        }

        mHeroItems[pos].setData(-1, null, false);

        if (mMatCnt > 0)
            mMatCnt--;
    }

    private bool IsRemoveMatHero(int pos)
    {
        if (mHeroItems[pos] != null && mHeroItems[pos].mHeroInfo != null)
            return true;

        return false;
    }
	
	/// <summary>
	/// Selecting a list item toggles it: a hero already in a slot is removed, and any other hero
	/// replaces the content of slot 0.
	/// </summary>
	public override void selectHeroItem(int type, cUIScrollListBase in_item)
    {
        cExploreHeroItem item = (cExploreHeroItem) in_item;
        
        if (item.mHeroInfo == null)
        	return;
        	
        int idx;

        if ((idx = checkPlacement(item.mHeroInfo.hero_no)) != -1)
        {
            RemoveMatHero(idx, item);
        }
        else
        {
            ChangeMatHero(item);
        }
    }

    /// <summary>
    /// Clearing mForm also clears the reward display, and exploreStart returns early until another
    /// hero is slotted and sets mForm again.
    /// </summary>
    private void RemoveMatHero(int idx, cExploreHeroItem item)
    {
        mHeroItems[idx].setData(-1, null, false);

        if (mMatCnt > 0)
            mMatCnt--;

        item.setData(item.mListPos, item.mHeroInfo, false);

        mForm = null;
        SetRewardItemUI();
    }

    private void ChangeMatHero(cExploreHeroItem item)
    {
        // Slot 0 is overwritten, so picking a second hero replaces the first rather than filling
        // another slot.
        mHeroItems[0].setData(0, item.mHeroInfo, false);
        
        if(mPreHeroItem != null)
            mPreHeroItem.setChooseLine(false);
            
        mPreHeroItem = item;
        item.setData(item.mListPos, item.mHeroInfo, true);

        if (mHeroItems[0].mHeroInfo == null)
        {
            if (mMatCnt < 1)
                mMatCnt++;
            
            return;
        }

        // Grade picks the region form: a grade 2 hero uses mRegionList[1], so the list needs an
        // entry for each grade that can be slotted.
        mForm = mRegionList[mHeroItems[0].mHeroInfo.hero_data.grade - 1];
        SetRewardItemUI();

        RewardRank.text = GetRewardRankDesc(mHeroItems[0].mHeroInfo.hero_data.grade);
    }

    /// <summary>
    /// Grades 1 to 6 map to C through SSS; any other grade gives an empty label.
    /// </summary>
    private string GetRewardRankDesc(int grade)
    {
        switch (grade)
        {
            case 1: return "C";
            case 2: return "B";
            case 3: return "A";
            case 4: return "S";
            case 5: return "SS";
            case 6: return "SSS";
            default:                               return string.Empty;
        }
    }

	/// <summary>
	/// Scores each slotted hero as grade + 4 + grade * level / 18 + enchants * 2 in floating point
	/// and sums the scores. For example, grade 3, level 30 and 2 enchants gives 3 + 4 + 5 + 4 = 16,
	/// which is below 40, so C. A total of 100 or more keeps the initial index 3, which is S.
	/// </summary>
	private string getSuccessPer()
	{
		string strGrade = mStrExpectoinGrade[0];

		float mat = 0;

		for (int i = 0; i < mHeroItems.Length; i++ )
		{
			if (mHeroItems[i].mHeroInfo == null)
			{
				continue;
			}

			cHeroInfo matHero = mHeroItems[i].mHeroInfo;
			
			float grade = matHero.hero_data.grade;
			float lv = matHero.LevelInfo.Level;
			float enc = matHero.LevelInfo.EnchantCount;

			mat += grade + 4 + grade * lv / 18 + enc * 2;
		}

		int iResult = 3;
		for ( int i = 0; i < mExpectoinGradeGap.Length; i++ )
		{
            if (mat < mExpectoinGradeGap[i])
			{
				iResult = i;
				break;
			}
		}

		return mStrExpectoinGrade[iResult];
	}
	
	/// <summary>
	/// Returns the index of the slot holding hero_no, or -1 when no slot holds it or mHeroItems is
	/// null.
	/// </summary>
	private int checkPlacement(int hero_no)
    {
        if (mHeroItems != null)
        {
            for (int i = 0; i < mHeroItems.Length; ++i)
            {
                if (mHeroItems[i].mHeroInfo != null && hero_no == mHeroItems[i].mHeroInfo.hero_no)
                {
                    return i;
                }
            }
        }

        return -1;
    }
	
	/// <summary>
	/// Asks for confirmation and, on OK, locks the screen and requests more hero slots; OnFinish is
	/// assigned before the request and unlocks the screen.
	/// </summary>
	private void doBuyHeroInven()
	{
        int cost_gold = 100;
        string msg = DataString.Get("POPUP_ASK_BUY_HERO_INVEN_ADD", "<>STAR<>", cost_gold);
		
        Popup p = Popup.Show(msg, Popup.Type.YESNO);
        p.clickOk = delegate()
        {
            ScreenLock.Instance.LockNetwork();
            Protocol.OnFinish = delegate(bool is_success)
            {
                ScreenLock.Instance.UnLock();
                if (is_success == true)
                {
                }
            };
            Protocol.BuyHeroInven(new tNetworkReceiver(this, ResultBuyHeroInven, cNetworkManager.ERetryType.ForceRetry));
        };
	}
	
	/// <summary>
	/// Status 200 is success. A global error only advances the network queue with 0; any other
	/// error shows the server message and advances with 0 once OK is pressed.
	/// </summary>
	void ResultBuyHeroInven(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        if (status != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback.Invoke(0);
                return;
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate() { next_step_callback.Invoke(0); };
            }

            return;
        }

        LitJson.JsonData info = res.ResultJson;
        
        // Stores the new slot counts and star balance from the reply, then shows mMaxHeroSlot in
        // the popup and in the labels.
        mUserInfo.OriginalMaxHeroSlot = (int)info["slot_cnt"];
        mUserInfo.VipMaxHeroSlot = (int)info["mercenary_add_cnt_for_vip"];
        mUserInfo.mStar = (int)info["star"];
        
        Popup.Show
        (
            DataString.Get("POPUP_BUY_HERO_INVEN", "<>EA<>", mUserInfo.mMaxHeroSlot.ToString()),
            Popup.Type.OK
        );
		
	    mLblHeroSlotInfoCur.text = mUserInfo.mMercenaries.Count.ToString();
        mLblHeroSlotInfoMax.text = mUserInfo.mMaxHeroSlot.ToString();

        // Only this success path advances the queue with 1.
        next_step_callback.Invoke(1);
    }
	
	private void doAlignHerosMenu()
    {
		setAlignMenuState(!mbAlignMenuState);
    }
	
	void setAlignMenuState(bool bState)
    {
		mbAlignMenuState = bState;
        mAlignShow.SetActive(mbAlignMenuState);
    }
	
	/// <summary>
	/// type indexes mStrAligns, so it must be 0 to 7. Selection marks survive the re-sort and
	/// rebuild because the build callback checks the slots again.
	/// </summary>
	void setAlignType(int type)
	{
		mAlignHerosType = type;
		mLblAlignHerosType.text = DataString.Get(mStrAligns[mAlignHerosType], null);
		SortHeroList();
		MakeScrollView();
	}
	
	/// <summary>
	/// Each align handler closes the menu before applying its sort.
	/// </summary>
	private void doAlignSTR()
	{
		setAlignMenuState(false);
		setAlignType(_dALIGN_TYPE_STR);
	}
	
	private void doAlignDEF()
	{
		setAlignMenuState(false);
		setAlignType(_dALIGN_TYPE_DEF);
	}
	
	private void doAlignHP()
	{
		setAlignMenuState(false);
		setAlignType(_dALIGN_TYPE_HP);
	}
	
	private void doAlignGRADE_ASCENDING()
	{
		setAlignMenuState(false);
		setAlignType(_dALIGN_TYPE_GRADE_ASCENDING);
	}
	
	private void doAlignGRADE_DESCENDING()
	{
		setAlignMenuState(false);
		setAlignType(_dALIGN_TYPE_GRADE_DESCENDING);
	}
	
	private void doAlignLV_ASCENDING()
	{
		setAlignMenuState(false);
		setAlignType(_dALIGN_TYPE_LEVEL_ASCENDING);
	}
	
	private void doAlignLV_DESCENDING()
	{
		setAlignMenuState(false);
		setAlignType(_dALIGN_TYPE_LEVEL_DESCENDING);
	}
    
    /// <summary>
    /// Only checks that slot 0 exists; exploreStart then needs a slotted hero and a non-null mForm,
    /// and returns without a message otherwise.
    /// </summary>
    private void doExplore()
    {
        if (mHeroItems.Length <= 0 || mHeroItems[0] == null)
        {
            Popup.Show(DataString.Get("UI_LABEL_EXPLORE_IMPOSSIBLE_TITLE"), DataString.Get("UI_LABEL_EXPLORE_IMPOSSIBLE_DESC1"));
            return;
        }
        exploreStart();
    }
    
    /// <summary>
    /// Hero numbers of the filled slots, in slot order; empty slots are skipped, so the array can
    /// be empty.
    /// </summary>
    private int[] GetSearchMercenaryNoList()
    {
        List<int> hero_no_list = new List<int>();
        for (int i = 0; i < mHeroItems.Length; ++i)
        {
            if (mHeroItems[i].mHeroInfo == null)
            {
                continue;
            }
            hero_no_list.Add(mHeroItems[i].mHeroInfo.hero_no);
        }
        return hero_no_list.ToArray();
    }
    
    private void exploreStart()
    {
        if (mHeroItems[0].mHeroInfo == null)
        {
            return;
        }

        if (mForm == null)
            return;

        cCustomPrefs.SetInt(PlayerPrefsString.GetExploreActionTime(), cTime.Now_Unix, true); // 탐험앤모험메뉴 검은점 안나오게 시간기록
        
        // The region form chosen by the slotted hero's grade decides which search info number is
        // sent.
        int search_info_no = mForm.local_search_info_no;

        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();
            if (is_success == true)
            {
            }
        };
        Protocol.ExploreStart(search_info_no, GetSearchMercenaryNoList(), new tNetworkReceiver(this, resultExploreStart, cNetworkManager.ERetryType.ForceRetry));
    }

    private void resultExploreStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        if (status != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback.Invoke(0);
                return;
            }
            else
            {
                // On a non-global error the screen also goes back to step 0 once the message is
                // dismissed.
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate() { next_step_callback.Invoke(0); doBack(); };
            }

            return;
        }

        //tag_업적 (팝업체크)
        cUIRootPopup.checkAchieveAlert();

        LitJson.JsonData info = res.ResultJson;
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        int gold = Util.ParseInt(info["gold"]);
        userInfo.mGold = gold;

        int star	= Util.ParseInt(info["star"]);
        // A star value of -1 leaves the current balance unchanged.
        if (star != -1)
            userInfo.mStar = star;

        int local_search_no = Util.ParseInt(info["local_search_no"]);
        // The station is offset by grade from the form's info number: info number 100 with a grade
        // 3 hero gives 102.
        int station_no      = mForm.local_search_info_no + (mHeroItems[0].mHeroInfo.hero_data.grade - 1);
        GameInfo.sExploreInfo exploreInfo = new GameInfo.sExploreInfo();

        // Holds the hero number of each filled slot; tests[0], the first slot's hero, is the one
        // passed to exploreInfo.setData.
        int[] tests = new int[1];

        int count=0;
        cHeroInfo hero;
        for (int i = 0; i < mHeroItems.Length; i++ )
        {
            if (mHeroItems[i].mHeroInfo == null) continue;

            tests[i] = mHeroItems[i].mHeroInfo.hero_no;
            hero = userInfo.GetHero(tests[i]);
            // Each slotted hero is looked up among the user's heroes and set to the search status.
            hero.hero_status = cHeroInfo.EHeroStatus.Search;
            
            count += 1;
        }
        
        // With no slotted hero, a notice is shown, the queue is advanced with 1 and the remaining
        // steps are skipped.
        if (count == 0)
        {
            Popup.Show("Please Choose Hero for Explore.");
            next_step_callback.Invoke(1);
            return;
        }
        
        exploreInfo.setData(local_search_no, station_no, tests[0], mForm.local_search_time, mForm.local_search_region);
		
		// Leaves this screen before the slots are reset.
		mMain.setStep(0, 0, false);

        ResetHeroItems();

        // Records the explore end time for the region, indexed by region minus one, as the current
        // time plus the form's search time.
        cNavNewContentManager.SetExplorerTime(mForm.local_search_region - 1, GameInfo.Instance.GetCurrentUnixTime() + mForm.local_search_time);
        cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Explorer);

        next_step_callback.Invoke(1);
    }

    /// <summary>
    /// Clears the stored hero of each slot and stops at the first unassigned slot; the slot items
    /// are not passed to setData.
    /// </summary>
    private void ResetHeroItems()
    {
        for (int i = 0; i < mHeroItems.Length; i++)
        {
            if (mHeroItems[i] == null)
            {
                return;
            }

            if (mHeroItems[i].mHeroInfo != null)
            {
                mHeroItems[i].mHeroInfo = null;
            }
        }
    }
    
    /// <summary>
    /// Used as the back action and after a failed explore request is dismissed.
    /// </summary>
    private void doBack()
    {
        mMain.setStep(0, 0, false);
    }
}

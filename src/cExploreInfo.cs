/*
 * Runs the detail popup for one region whose exploration is under way. setData stores the region's
 * card (a cExploreItem) and the parent screen, then fills the hero slots, name, reward and
 * quick-clear cost. Update then polls the card's remaining time each frame to drive the slider,
 * percentage, countdown and cost. The player can cancel the run or finish it at once; both send a
 * request under a screen lock that Protocol.OnFinish lifts, and both success handlers close the
 * popup and reset the region's new-content time. ClosePopup shows every region's actor holder on
 * the parent screen again.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class cExploreInfo : PopupBase {
	/// <summary>
	/// Hero slots are filled in order by setData; slots past the number of heroes found in the
	/// region get null.
	/// </summary>
	public cExploreHeroItem[] mHeroItems = new cExploreHeroItem[1];               //활동 영웅
	
	
	/// <summary>
	/// SetRewardIcon picks an atlas by reward type: 0 for items, 1 for heroes, 2 for equipment, so
	/// at least three atlases must be assigned.
	/// </summary>
	public UIAtlas[] mAtlas;
	
	
	public UILabel mLblName;                     //모험 위치
	public UILabel mLblTime;                     //남은 시간
	
	public UILabel mRewardName;                 //보상 
	public UISprite mRewardIcon;            //보상 이미지
	
	public UILabel mLblQuickClearCost;  //즉시완료
	
	public UISlider mSlider;            //진행 슬라이드
	public UILabel mSliderPer;                  //진행률
	
	public UILabel ImmediatelyCompleteText; // 즉시완료 사용횟수
	public UILabel OpenQuicklyCompleteVIPLevel;
	private cExploreItem mItem;
	
	private long mUpdateTime;
	private bool mbProgress;
	private bool mbReward;
	/// <summary>
	/// Set once a quick-clear request is sent, so further taps on this popup return without sending
	/// another request.
	/// </summary>
	private bool isRewading;
	private cExploreStep1 mMain;
	/// <summary>
	/// Quick-clear price of one unit per started ten minutes of remaining time; it is shown in
	/// mLblQuickClearCost and compared with mStar before a quick clear.
	/// </summary>
	private int mCost;
	/// <summary>
	/// Remaining seconds last written to mLblTime, so the label is rebuilt only when the second
	/// changes.
	/// </summary>
	private int mLastTime;
	
	private LitJson.JsonData mExploreRewardData;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		// The screen stays locked until a frame drop has passed, and only then is CreateFinished
		// called.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(() =>
			{
				ScreenLock.Instance.UnLock();
				CreateFinished();
			}
			);
	}
	
	
	public void setData(cExploreStep1 main, cExploreItem item)
	{
		mMain = main;
		mItem = item;
		
		List<cHeroInfo> heroInfoList = new List<cHeroInfo>();
		
		// A hero belongs to this region when its mExploreResionNo equals the card's Region.
		var iter = GlobalData.Instance.UserInfo.mMercenaries.GetEnumerator();
		while (iter.MoveNext())
		{
			var pair = iter.Current;
			if (pair.Value.mExploreResionNo == mItem.Region)
				heroInfoList.Add(pair.Value);
		}
		
		for (int i = 0; i < mHeroItems.Length; i++)
		{
			cHeroInfo heroInfo = heroInfoList.Count == 0 ? null : heroInfoList.Count > i ? heroInfoList[i] : null;
			mHeroItems[i].setData(i, heroInfo, false);
		}
		
		mLblName.text = item.Form.local_search_name;
		// Seconds become whole minutes, rounded down, and the cost rounds the minutes up to tens:
		// 1,859 s gives 30 minutes and (30 + 9) / 10 = 3, 31 minutes gives 4, and zero gives 0.
		int minuteRemainTime = Mathf.Max(0, mItem.getRemainTime() / 60);
		mCost = (minuteRemainTime + 9) / 10;
		
		mLblQuickClearCost.text = mCost.ToString();
		
		
		SetRewardIcon();
		
		
		// 즉시완료
		SetOpenQuicklyVIPLevel();
		// 횟수
		UpdateImmediatelyCount();
	}
	
	
	
	/// <summary>
	/// 즉시완료 가능한 VIP 레벨 갱신
	/// </summary>
	private void SetOpenQuicklyVIPLevel()
	{
		OpenQuicklyCompleteVIPLevel.text = "VIP " + cVIPManager.Instance.GetVipNeedLevel(cVIPManager.EType.ExplorerCompleteImmediately);
	}
	
	/// <summary>
	/// 즉시완료 횟수 갱신
	/// </summary>
	public void UpdateImmediatelyCount()
	{
		// With a maximum of 3 and 1 used, the label is formatted with 2 and 3.
		int remainCount = GameInfo.Instance.mExplorerImmediatelyMaxCount - GameInfo.Instance.mExplorerImmediatelyUseCount;
		int totalCount = GameInfo.Instance.mExplorerImmediatelyMaxCount;
		ImmediatelyCompleteText.text = string.Format(DataString.Get("UI_LABEL_EXPLORE_QUICK_CLEAR"), remainCount, totalCount);
	}
	
	private void SetRewardIcon()
	{
		// Reward types other than the three below leave the icon and name as they were.
		switch (mItem.Form.reward_type)
		{
		case Types.REWARD_TYPE_ITEM: //아이템
		{
			DataFormItem baseItem = GameData.Instance.mItems.Get(mItem.Form.reward_info_no);
			
			mRewardIcon.atlas = mAtlas[0];
			mRewardIcon.spriteName = baseItem.icon;
			mRewardName.text = baseItem.name;
		}
			break;
		case Types.REWARD_TYPE_EQUIP: //장비
			
			mRewardIcon.atlas = mAtlas[2];
			mRewardIcon.spriteName = "Weapon_004";
			mRewardName.text = DataString.Get("UI_LABEL_EQUIP_ITEM");
			break;
		case Types.REWARD_TYPE_HERO: //영웅
			
			mRewardIcon.atlas = mAtlas[1];
			mRewardIcon.spriteName = "Icon_08";
			mRewardName.text = DataString.Get("UI_LABEL_HERO");
			break;
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		// Nothing is drawn until the card has a form and is still in progress; this also stops the
		// polling once the time has run out below.
		if(mItem.Form == null || !mItem.mbProgress){
			return;
		}
		
		int remainTime = Mathf.Max(0, mItem.getRemainTime());
		// local_search_time is multiplied by 3600 to compare it with remaining seconds: with a
		// value of 2 and 1,800 s left, the bar shows 1 - 1800/7200 = 0.75.
		float per = 1f - remainTime / (mItem.Form.local_search_time * 3600f);
		mSlider.value = per;
		mSliderPer.text = per.ToString("0.#0%");
		
		int minuteRemainTime = remainTime / 60;
		// The cost is recomputed with the same rounding as setData, and the label is touched only
		// when the value changes.
		int onePaperCost = (minuteRemainTime + 9) / 10;
		if (mCost != onePaperCost)
		{
			mCost = onePaperCost;
			mLblQuickClearCost.text = mCost.ToString();
		}
		
		// 3,725 s splits into 1 h, 2 min and 5 s and shows as 01:02:05.
		int hour = remainTime / 3600;
		int minute = (remainTime - hour * 3600) / 60;
		int second = remainTime % 60;
		
		if(mLastTime != remainTime){
			mLastTime = remainTime;
			mLblTime.text = hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");
		}
		
		// At zero the card itself is marked finished with a reward pending, which also ends this
		// method's work on later frames.
		if( remainTime == 0 ){
			mItem.mbProgress = false;
			mItem.mbReward = true;
			mLblTime.text = "00:00:00";
		}
		
	}
	
	public override void ClosePopup()
	{
		// Region actor holders are switched back on before the base close runs.
		for (int i = 0; i < mMain.mRegionItems.Length; i++)
		{
			mMain.mRegionItems[i].mActorPosParent.SetActive(true);
		}
		
		base.ClosePopup();
	}
	
	void doExploreCancel()
	{
		Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EXPLORE_CANCEL_ALERT"), Popup.Type.YESNO).clickOk = () =>
		{
			exploreCancel();
		};
	}
	
	void exploreCancel()
	{
		// The screen stays locked for the request; the OnFinish callback set here unlocks it
		// whatever the outcome.
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (is_success) =>
		{
			ScreenLock.Instance.UnLock();
		};
		
		// The cancel request names this run's local_search_no and asks the network queue for
		// ForceRetry.
		Protocol.ExploreCancel(mItem.ExploreInfo.local_search_no, new tNetworkReceiver(this, resultExploreCancel, cNetworkManager.ERetryType.ForceRetry));
	}
	
	private void resultExploreCancel(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
		case 200:
		{
			cUserInfo userInfo = GlobalData.Instance.UserInfo;
			
			JsonData result = res.ResultJson;
			
			// Each listed hero number above zero that resolves to one of the user's heroes is set
			// back to Active; zero or negative entries and unknown numbers are skipped.
			JsonData hero_list = result["search_mercenary_no_list"];
			{
				int cnt = hero_list.Count;
				for (int i = 0; i < cnt; i++)
				{
					int hero_no = Util.ParseInt(hero_list[i]);
					if (hero_no <= 0)
						continue;
					
					cHeroInfo heroInfo = userInfo.GetHero(hero_no);
					if (heroInfo != null)
						heroInfo.hero_status = cHeroInfo.EHeroStatus.Active;
				}
			}
			
			// After the game state ends the run for the region, the card's actors are destroyed
			// and the parent screen's holders are shown again. The parent's count of possible
			// explorations is then refreshed before the card's flags and heroes are reset.
			GameInfo.Instance.endExploreProc(mItem.ExploreInfo.region_no);
			
			for (int i = 0; i < mItem.mActor.Length; i++)
			{
				if (null != mItem.mActor[i])
				{
					Destroy(mItem.mActor[i].gameObject);
				}
			}
			
			for (int i = 0; i < mMain.mRegionItems.Length; i++)
			{
				mMain.mRegionItems[i].mActorPosParent.SetActive(true);
			}
			mMain.SetPossibleExploreCount();
			cNavNewContentManager.SetExplorerTime(mItem.Region - 1, 0);
			cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Explorer);
			
			mItem.resetRewardButton();
			ClosePopup();
			
			// Passing 1 tells the network queue to go on; 0 is passed on every failure path.
			next_step_callback(1);
			
			break;
		}
		default:
		{
			// Global errors get no popup here and only report failure to the queue; other errors
			// wait for the player's OK, then close the popup and report failure.
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				break;
			}
			
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
			() =>
			{
				ClosePopup();
				next_step_callback(0);
			};
			break;
		}
		}
	}
	
	void doExploreQuickClear()
	{
		// Checks run in this order, and the first that fails stops here: VIP lock, remaining uses,
		// enough mStar for mCost, a hero reward while the hero slots are full, and a request
		// already sent. Only the last one stops without a message.
		if (cLockMenuManager.Instance.IsLock(cVIPManager.Instance.GetLockMenuInfoNoWithVipType(cVIPManager.EType.ExplorerCompleteImmediately)))
		{
			var popupText = string.Format(DataString.Get("UI_TEXT_VIP_NEED_LEVEL"), cVIPManager.Instance.GetVipNeedLevel(cVIPManager.EType.ExplorerCompleteImmediately));
			Popup.Show(popupText);
			return;
		}
		
		int remainCount = GameInfo.Instance.mExplorerImmediatelyMaxCount - GameInfo.Instance.mExplorerImmediatelyUseCount;
		if (remainCount <= 0)
		{
			Popup.Show(DataString.Get("UI_TEXT_WEAPON_IMMEDALTELY_USE_ALL"));
			return;
		}
		
		if (GlobalData.Instance.UserInfo.mStar < mCost)
		{
			Popup.Show(DataString.Get("UI_LABEL_SHOP_GOTCHA_DONTBUY_PHRASE1"));
			return;
		}
		
		if (mItem.IsHeroSlotFullAndRewardHero())
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_SHOP_GOTCHA_HEROSLOT_MAX"));
			return;
		}
		
		if (isRewading)
		{
			return;
		}
		isRewading = true;
		
		getExploreReward();
	}
	
	
	
	void getExploreReward()
	{
		// Region is 1-based and mRegion_Idx 0-based, so region 3 gives 2.
		mMain.mRegion_Idx = mItem.Region - 1;

		List<cHeroInfo> heroInfoList = new List<cHeroInfo>();
		var iter = GlobalData.Instance.UserInfo.mMercenaries.GetEnumerator();
		while (iter.MoveNext())
		{
			var pair = iter.Current;
			if (pair.Value.mExploreResionNo == mItem.Form.local_search_region)
				heroInfoList.Add(pair.Value);
		}

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (is_success) =>
		{
			ScreenLock.Instance.UnLock();
		};

		Protocol.ExploreQuickClear(mItem.ExploreInfo.local_search_no, new tNetworkReceiver(this, resultGetExploreReward, cNetworkManager.ERetryType.ForceRetry));
	}
	
	private void resultGetExploreReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
		case 200:
		{
			// The popup is closed first, and then the parent screen parses and shows the reward
			// from the response JSON.
			ClosePopup();
			
			mExploreRewardData = res.ResultJson;
			mMain.parseAndShowReward(mExploreRewardData);
			
			cNavNewContentManager.SetExplorerTime(mItem.Region - 1, 0);
			cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Explorer);
			
			next_step_callback(1);
			
			break;
		}
		default:
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				break;
			}
			
			// Same failure handling as the cancel result: the queue hears 0 either way, and the
			// popup closes only after the player confirms the error.
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
			() =>
			{
				ClosePopup();
				next_step_callback(0);
			};
			break;
		}
		}
	}
}

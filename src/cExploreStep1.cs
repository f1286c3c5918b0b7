/*
 * Drives the first explore screen, which shows four region slots and routes taps on them. setData
 * rebuilds GameInfo.Instance.mExploreInfo from the server's search list and refreshes the slots. A
 * tap opens a reward claim, a progress popup or the level picker, depending on the slot's flags. A
 * claim sends a network request, then applies the rewards, currencies and hero experience to the
 * local user data before showing the result popup. mRegion_Idx is shared between the claim
 * request, its response handler and the result popup.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class cExploreStep1 : MonoBehaviour
{
	/// <summary>
	/// Zero-based indexes into mRegionItems; the matching region number is the index plus one.
	/// </summary>
	public const int _dEXPLORE_REGION_1 = 0;
	public const int _dEXPLORE_REGION_2 = 1;
	public const int _dEXPLORE_REGION_3 = 2;
	public const int _dEXPLORE_REGION_4 = 3;
	public const int _dEXPLORE_REGION_COUNT = 4;

	public cExploreItem[] mRegionItems = new cExploreItem[_dEXPLORE_REGION_COUNT];

	public cExplore mMain;
	public UILabel mPossibleExploreCnt;

	public GameObject mNPCObject;
	public GameObject mNPCObjectParent;

	private int mLastTime;
	public UIAtlas[] mAtlas;

	public GameObject mTopInfoParentObject;
	private cTopAddInfo mTopAddInfo;
	private GameObject mTopAddObject;

	/// <summary>
	/// Slot index of the region whose reward is being claimed; set before the request so the
	/// response handler and result popup read the same slot.
	/// </summary>
	[HideInInspector]public int mRegion_Idx;

	string[] mThisWeekBonusSpriteName = { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
	JsonData mExploreRewardData;
	
	// Use this for initialization
	void Start ()
	{
		
	}

	private void MakeTopAdd()
	{
		// The top bar is rebuilt on each setData, so any earlier instance is destroyed first to
		// avoid stacking copies.
		if(mTopAddObject != null) {
			GameObject.Destroy(mTopAddObject);
		}
		mTopAddObject = Util.makeTopAdd(mTopInfoParentObject, MoneyCostType.HONOR, false, true, MoneyCostType.AP);
		if(mTopAddObject != null) {
			mTopAddInfo = mTopAddObject.GetComponent<cTopAddInfo>();
		}
	}

	public void setData(cExplore main, tResult res)
	{
		mMain = main;

		MakeTopAdd();

		JsonData result = res.ResultJson;
		JsonData explore_list = result["local_search_list"];

		// The dictionary is cleared and refilled, so regions missing from the response count as
		// idle; if a region number appears twice, the later entry replaces the earlier one.
		GameInfo.Instance.mExploreInfo.Clear();
		for(int i=0; i< explore_list.Count; i++) {
			GameInfo.sExploreInfo pExploreInfo = new GameInfo.sExploreInfo();
			pExploreInfo.setData(explore_list[i]);
			if(GameInfo.Instance.mExploreInfo.ContainsKey(pExploreInfo.region_no)) {
				GameInfo.Instance.mExploreInfo.Remove(pExploreInfo.region_no);
				GameInfo.Instance.mExploreInfo.Add(pExploreInfo.region_no, pExploreInfo);
			} else {
				GameInfo.Instance.mExploreInfo.Add(pExploreInfo.region_no, pExploreInfo);
			}
		}
		GameInfo.Instance.mExplorerImmediatelyMaxCount = (int)result["max_immediately_complete_cnt"];
		GameInfo.Instance.mExplorerImmediatelyUseCount = (int)result["today_immediately_complete_cnt"];
		// Must run after the refill, because the displayed count depends on how many regions are
		// in mExploreInfo.
		SetPossibleExploreCount();

		cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Explorer);

		updateUI();
	}


	public void SetPossibleExploreCount()
	{
		int nMaxExplore = MaxExploreCount();

		// Shows the unlocked slots minus the busy regions, e.g. 3 unlocked with 1 region exploring
		// shows 2.
		mPossibleExploreCnt.text = (nMaxExplore-GameInfo.Instance.mExploreInfo.Count).ToString();
	}

	public void updateUI()
	{
		for(int i=0; i<mRegionItems.Length; i++) {
			int region_no = i+1;

			GameInfo.sExploreInfo pExploreInfo;
			// Idle regions get a freshly initialised info object, so every slot receives data
			// whether or not it is exploring.
			bool bExploring = GameInfo.Instance.mExploreInfo.ContainsKey(region_no);
			if(bExploring) {
				pExploreInfo = GameInfo.Instance.mExploreInfo[region_no];
			} else {
				pExploreInfo = new GameInfo.sExploreInfo();
				pExploreInfo.Init(region_no);
			}	
			mRegionItems[i].setData(region_no, bExploring, pExploreInfo, mAtlas);
		}
	}

	private void doClose()
	{
		if(mMain == null) {
			return;
		}
		mMain.doClose();
	}

	private void doArea1()
	{
		selectArea(_dEXPLORE_REGION_1);
	}

	private void doArea2()
	{
		selectArea(_dEXPLORE_REGION_2);
	}

	private void doArea3()
	{
		selectArea(_dEXPLORE_REGION_3);
	}

	private void doArea4()
	{
		selectArea(_dEXPLORE_REGION_4);
	}


	/// <summary>
	/// The reward flag is checked first, then progress, so a slot that is ready to claim opens the
	/// claim rather than the progress popup.
	/// </summary>
	void selectArea (int region_idx)
	{
		if(mRegionItems[region_idx].mbReward) {
			chooseReward(region_idx);

		} else if(mRegionItems[region_idx].mbProgress) {
			chooseProgress(region_idx);
		} else {
			chooseRegion(region_idx);
		}
	}

	public void chooseArea(int region_idx, int level)
	{
		// The start index is 18 per region plus 6 per level above the first: region_idx 1 with
		// level 2 gives 6*(3+2)-6 = 24.
		int start_idx = 6*(region_idx*3+level) - 6;

		int nCanUseHeroCnt = 0;
		foreach(KeyValuePair<int, cHeroInfo> pHero in GlobalData.Instance.UserInfo.mMercenaries)
		{
			// A mercenary is counted only if it is not exploring and is not in any placement
			// group; with none free, the step change is blocked.
			if( pHero.Value.mExploreResionNo == 0 && 
				cPlacementGroupManager.Instance.isAnyGroupPlacement(pHero.Value.hero_no)==null) {
				nCanUseHeroCnt++;
			}
		}

		if(nCanUseHeroCnt == 0) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_EXPLORE_USE_NOT_HERO"));
			return;
		}

		mMain.setStep(1, start_idx, false);
	}

	public void showReward(int exp, JsonData data)
	{

		GameObject AddWindow = LocalDefine.GetPopupPrefab("Popup_Explore_Result_New3");
		// The result popup is created without a parent and gets the claimed slot index from
		// mRegion_Idx.
		GameObject go = NGUITools.AddChild(null, AddWindow);
		cExploreResult_New pExploreResult_New = go.GetComponent<cExploreResult_New>();
		
		pExploreResult_New.setData(this, mRegion_Idx, exp, data);

	}
	
	void getExploreReward(int region_idx)
	{
		mRegion_Idx = region_idx;

		ScreenLock.Instance.LockNetwork();
		// The network lock is released in the finish callback, whether the request succeeds or
		// fails.
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
		};

		Protocol.ExploreClear(mRegionItems[mRegion_Idx].ExploreInfo.local_search_no, new tNetworkReceiver(this, resultGetExploreReward, cNetworkManager.ERetryType.ForceRetry));
	}

	private void resultGetExploreReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status == 200)
		{
			mExploreRewardData = res.ResultJson;

			parseAndShowReward(mExploreRewardData);

			// On success the slot's timer is zeroed and saved before the queue is advanced with 1;
			// failures advance it with 0.
			cNavNewContentManager.SetExplorerTime(mRegion_Idx, 0);
			cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Explorer);

			next_step_callback(1);
		}
		else
		{
			// Global errors skip the local popup; other errors wait for the player's OK before
			// advancing the queue.
			if(res.is_global_error) {
				next_step_callback(0);
				return;
			}

			Popup Pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			Pop.clickOk = delegate() {
				next_step_callback(0);
				};
		}
	}

	public void parseAndShowReward(JsonData data)
	{
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		// Rewards and currencies are applied first; the region is then ended and its button reset,
		// so the popup opens on updated user data.
		SetRewardForUserInfo(data);
		AddGoldStarAPHonor(data);
		LocalDefine.SetHeroMaxLevelRewardInfoList(data);
		JsonData added_mercenary_list = data["added_exp_mercenary_list"];
		JsonData search_mercenary_list = data["search_mercenary_list"];
		// status를 active로 바꾸는 용도로 사용	
		int getExp = RefreshExploreHero(search_mercenary_list, added_mercenary_list);

		GameInfo.Instance.endExploreProc(mRegionItems[mRegion_Idx].ExploreInfo.region_no);

		mRegionItems[mRegion_Idx].resetRewardButton();
		
		showReward(getExp, data);
	}

	private int RefreshExploreHero(JsonData search_mercenary_list, JsonData added_mercenary_list)
	{
		// Sums only gains: a hero stored locally at 120 exp that the server reports at 170 adds
		// 50. A reported -1 adds Max(0, -121) = 0 and leaves the stored value unchanged.
		int explore_gained_all_exp = 0;

		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		for(int i=0; i < search_mercenary_list.Count; i++)
		{
			int hero_no = Util.ParseInt(search_mercenary_list[i]);
			cHeroInfo hero = userInfo.GetHero(hero_no);
			if(hero != null) {
				// Mercenaries listed by the search return to Active status.
				hero.hero_status = cHeroInfo.EHeroStatus.Active;
			}
		}

		for(int i=0; i < added_mercenary_list.Count; i++)
		{
			if(added_mercenary_list[i].Contains("mercenary_no") == true) {
				int hero_no = Util.ParseInt(added_mercenary_list[i]["mercenary_no"]);
				int hero_level = Util.ParseInt(added_mercenary_list[i]["mercenary_level"]);
				int hero_exp = Util.ParseInt(added_mercenary_list[i]["mercenary_exp"]);

				cHeroInfo hero = userInfo.GetHero(hero_no);
				if(hero != null) {
					// 로컬 상의 영웅과 서버의 영웅 레벨이 다르면 리프레시 해주어야 한다.
					explore_gained_all_exp += Mathf.Max(0, hero_exp - hero.LevelInfo.Exp);
					if(hero_exp != -1) {		// 만렙일 때는 -1을 반환하기로 했음
						hero.LevelInfo.Exp = hero_exp;
					}
				}
			}
		}

		return explore_gained_all_exp;
	}

	private void SetRewardForUserInfo(JsonData data)
	{
		if(data.Contains("reward_data")) {
			JsonData rewardDatas = data["reward_data"];
			for (int i = 0; i < rewardDatas.Count; i++)
			{
				JsonData rewardData = rewardDatas[i];
				// Only entries that carry target_info_no are granted; others are skipped.
				if(rewardData.Contains("target_info_no")) {
					int target_type = Util.ParseInt(rewardDatas[i]["target_type"]);
					int target_no = Util.ParseInt(rewardDatas[i]["target_no"]);
					int target_info_no = Util.ParseInt(rewardDatas[i]["target_info_no"]);
					int target_cnt = Util.ParseInt(rewardDatas[i]["target_cnt"]);
					// The default array is cloned so that writing the optional additive values
					// does not change the shared default.
					int[] extra_additive_info_no = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();
					if(rewardDatas[i].ContainKey("extra_additive_info_no1")) {
						extra_additive_info_no[0] = Util.ParseInt(rewardDatas[i]["extra_additive_info_no1"]);
					}
					if(rewardDatas[i].ContainKey("extra_additive_info_no2")) {
						extra_additive_info_no[1] = Util.ParseInt(rewardDatas[i]["extra_additive_info_no2"]);
					}
					AddReward(target_type, target_no, target_info_no, target_cnt, extra_additive_info_no);
				}
			}
		}
	}

	private void AddReward(int target_type, int target_no, int target_info_no, int target_cnt, int[] extra_additive_info_no)
	{
		// Equipment and heroes are added only when their table data exists; any target type other
		// than 1 to 4 is ignored.
		switch (target_type)
		{
		case 2: //장비일 경우
			DataFormEquip pDataFormEquip = GameData.Instance.mEquip.Get(target_info_no);
			if (pDataFormEquip != null)
			{
				cEquipInfo equipinfo = new cEquipInfo(target_no, pDataFormEquip, 0, 0, 0, target_cnt, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_info_no, true);
				GlobalData.Instance.UserInfo.AddEquip(equipinfo, true);
			}
			break;
		case 3: //영웅
			DataFormHero pDataFormHero = cDataUtil.GetDataFormHero(target_info_no);
			if (pDataFormHero != null)
			{
				GlobalData.Instance.UserInfo.AddNewHero(target_no, target_info_no);
			}
			break;
		case 4: //약탈 재료
			cPlunderManager.Instance.Data.MyInfo.plunder_item_cnt += target_cnt;
			break;
		case 1: // 일반 아이템
			cItemInfo item = new cItemInfo(target_no, target_info_no, true);
			item.mCount = target_cnt;
			if (item != null)
			{
				GlobalData.Instance.UserInfo.AddItem(item);
			}
			break;
		}
	}


	void AddGoldStarAPHonor(JsonData data)
	{
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		if(data.Contains("add_gold")) {
			int add_gold = Util.ParseInt(data["add_gold"]);
			// Gold and AP are set to the server's current totals only when the added amount is
			// positive, while stars are set whenever current_star is present.
			if(add_gold > 0) {
				userInfo.mGold = Util.ParseInt(data["current_gold"]);
			}
		}
		if(data.Contains("current_star")) {
			userInfo.mStar = Util.ParseInt(data["current_star"]);
		}
		if(data.Contains("add_ap")) {
			int add_ap = Util.ParseInt(data["add_ap"]);
			if(add_ap > 0) {
				userInfo.mAp = Util.ParseInt(data["current_ap"]);
			}
		}
		if(data.Contains("add_honor")) {
			int add_honor = Util.ParseInt(data["add_honor"]);
			if(add_honor > 0) {
				int current_honor = Util.ParseInt(data["current_honor"]);
				int honor_item_no = Util.ParseInt(data["honor_item_no"]);
				// Honor is stored as an item count set to the server's current total.
				userInfo.AddItem(honor_item_no, 10601, current_honor);
			}
		}
	}

	void chooseReward(int region_idx)
	{
		// A hero reward is refused while the hero slots are full, and no request is sent.
		if( mRegionItems[region_idx].IsHeroSlotFullAndRewardHero() ) {			// 영웅 보상이면서 영웅 Slot이 꽉 차면?
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_SHOP_GOTCHA_HEROSLOT_MAX"));
			return;
		}

		// The actor markers on all slots are hidden before the network claim.
		for(int i=0; i<mRegionItems.Length; i++) {
			mRegionItems[i].mActorPosParent.SetActive(false);
		}
		getExploreReward(region_idx);
	}

	void chooseProgress(int region_idx)
	{
		for(int i=0; i<mRegionItems.Length; i++) {
			mRegionItems[i].mActorPosParent.SetActive(false);
		}
		// The markers hidden here are not restored by this method.
		GameObject Popup = LocalDefine.GetPopupPrefab("Popup_Explore_Info");
		GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, Popup);
		
		cExploreInfo pExploreInfo = go.GetComponent<cExploreInfo>();
		
		pExploreInfo.setData(this, mRegionItems[region_idx]);
	}

	void chooseRegion(int region_idx)
	{
		// A new exploration starts only if GameInfo allows it; after the check, the level picker
		// opens and restores the markers when it closes.
		if(GameInfo.Instance.IsPossibleExplore() == false) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EXPLORE_IMPOSSIBLE_DESC2"));
			return;
		}

		for(int i=0; i<mRegionItems.Length; i++) {
			mRegionItems[i].mActorPosParent.SetActive(false);
		}
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_ExploreSelectArea");
		GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		
		cExploreStep1SelectArea pExploreStep1SelectArea = go.GetComponent<cExploreStep1SelectArea>();
		
		pExploreStep1SelectArea.setData(this, region_idx);

	}

	public int MaxExploreCount () {
		int nMaxExplore1 = GameData.Instance.mLockMenuInfo.Get(8).value[0];
		int nMaxExplore2 = GameData.Instance.mLockMenuInfo.Get(61).value[0];
		int nMaxExplore3 = GameData.Instance.mLockMenuInfo.Get(62).value[0];
		int nMaxExplore4 = GameData.Instance.mLockMenuInfo.Get(63).value[0];
		
		int LordLevel = GlobalData.Instance.UserInfo.LordInfo.Level;
		
		// The thresholds are checked from the highest down, so the first one the lord level meets
		// sets the count; below all four, the result is 0.
		if ( LordLevel >= nMaxExplore4 )
			return 4;
		else if ( LordLevel >= nMaxExplore3)
			return 3;
		else if ( LordLevel >= nMaxExplore2 )
			return 2;
		else if ( LordLevel >= nMaxExplore1 )
			return 1;
		
		return 0;
	}
}

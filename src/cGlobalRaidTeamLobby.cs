/*
 * Runs the global raid team lobby. On Start it loads party groups into the inherited hero
 * management controller, hooks the lobby info's rank list button, fills the player's own rank and
 * the raid's rank list, then hides the rank panel and shows the AP cost. The start, back and team
 * buttons first save every party through SetPartyAll, and they continue only when that save
 * succeeds. Starting a battle checks AP and opens a weapon choice popup. That popup's callback
 * sends the raid boss battle request, and the result handler updates AP and the selected weapon's
 * count before the battle scene is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class cGlobalRaidTeamLobby : cUIHeroManagementBaseByScene
{
	public cUIGlobalRaidLobbyInfo GlobalRaidLobbyInfo;
	
	public GameObject RankParent;
	/// <summary>
	/// Shown instead of MyRank when GetMyRank returns -1.
	/// </summary>
	public GameObject RankOther;

	public UILabel MyRank;
	public UILabel MyBattleCount;
	public UILabel MyBattleScore;
	public UIDraggablePanel2 RankScrollView;

	/// <summary>
	/// Hidden when GlobalData's NeedAP is zero or less; see SetNeedAP.
	/// </summary>
	public GameObject NeedAPParent;
	public UILabel NeedAP;
	
	public override void Awake ()
	{
		base.Awake();

		// The rank panel is switched on here and switched off at the end of Start, so it is active
		// while its list is built. The hero item loop in SetRankActive is skipped if the
		// controller or its TeamUI is not set yet.
		SetRankActive (true);
	}

	public override void Start ()
	{
		base.Start ();
		
		ManagementSetData();
		GlobalRaidInfoSetData();
		
		SetMyRankUI();
		MakeGlobalBossRankList ();
		
		SetRankActive (false);

		SetNeedAP ();
		
		// Input stays blocked until LocalDefine.WaitFrameDrop runs its delegate, which unlocks the
		// screen and then calls CreateFinished.
		ScreenLock.Instance.LockWithoutImg();
		
		LocalDefine.WaitFrameDrop(delegate () {
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	public override void Update ()
	{
		base.Update ();
	}

	protected override void ManagementSetData ()
	{
		var party_info = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		
		// Each MakePartyDataWith call adds its own group type's entries to the one dictionary that
		// is then passed to SetData.
		MakePartyDataWithMission(party_info);
		MakePartyDataWithSocial(party_info);
		MakePartyDataWithNewLand(party_info);
		MakePartyDataWithInfiniteOrdeal(party_info);
		MakePartyDataWithInfiniteChallenge(party_info);

		// Sort number 1 is replaced by 2 before conversion: a current sort number of 1 opens group
		// 2, while 3 stays 3. OnTeamBatchButton repeats the same mapping.
		int currentGroupNo = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
		if(currentGroupNo == 1)
		{
			currentGroupNo = 2;
		}
		
		HeroManagementController.SetData( cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(currentGroupNo), party_info, null);
	}
	
	private void GlobalRaidInfoSetData()
	{
		// The lobby info component invokes this when its rank list is requested, which shows the
		// rank panel and plays the lobby animation.
		GlobalRaidLobbyInfo.RankListCallback = ShowGlobalBossRankList;
	}

	private void OnStartButton()
	{
		// Core type is set before the party save, so it is already GlobalRaid whether or not the
		// save succeeds.
		GlobalData.Instance.CoreType = ECoreType.GlobalRaid;

		HeroManagementController.SetPartyAll (cUIHeroManagementController.EPartySaveType.Normal, delegate(bool is_success) {
			if(is_success) {
				LoadStartMenu();
			}
		});
	}
	
	void doBack()
	{
		HeroManagementController.SetPartyAll (cUIHeroManagementController.EPartySaveType.Normal, delegate(bool is_success) {
			if(is_success) {
				SceneChanger.LoadLevelPrev();
			}
		});
	}

	private void OnTeamBatchButton()
	{
		HeroManagementController.SetPartyAll (cUIHeroManagementController.EPartySaveType.Normal, delegate(bool is_success) {
			if(is_success) {
				int currentGroupNo = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
				if(currentGroupNo == 1)
				{
					currentGroupNo = 2;
				}

				cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(currentGroupNo));
			}
		});
	}
	
	private void LoadStartMenu() 
	{
		// With too little AP the charge shop popup opens instead and no weapon popup is created.
		if(GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			LocalDefine.ShowPopupShopCharge (cPopupCharge.CHARGE_TYPE.AP, false);
			return;
		}
		
		var popup = LocalDefine.GetPopupPrefab("Popup_CommandWeaponChoice");
		var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		var comp = obj.GetComponent<cCommandWeaponChoice>();
		comp.setData();
		// Nothing is sent until the player confirms in the weapon popup; the callback then blocks
		// input for the network call.
		comp.BattleStartCallback = delegate() {
			ScreenLock.Instance.LockNetwork();

			// OnFinish is assigned before the request goes out. On success the BattleNormal scene
			// loads; on failure the lock is released so the lobby can be used again.
			Protocol.OnFinish = delegate(bool is_success) {
				if(is_success) {
					SceneChanger.LoadLevelPPL("BattleNormal");
				}
				else {
					ScreenLock.Instance.UnLock();
				}
			};
			
			// Sends the current raid's boss sequence, the constant 2 and the six-slot party array;
			// the receiver routes the reply to ResultStartBattleGlobalRaid with forced retry.
			Protocol.BattleStartRaidBoss (GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, 2, GetPartyInfo (), new tNetworkReceiver( this, ResultStartBattleGlobalRaid, cNetworkManager.ERetryType.ForceRetry ) );
		};
	}
	
	private void ResultStartBattleGlobalRaid( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		// Any status other than 200 reports step 0. Global errors pass straight through; other
		// errors wait for the player to close the error popup first.
		int status = res.Status;

		if (status != 200) {
			if(res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{	  
				Popup.ShowUpFader(DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => { 
					next_step_callback(0);
				};
			}
		} else {
			// On success one of the selected weapon item is taken off the local count, clamped at
			// zero. AP and its charge time are then copied from the reply's ap and ap_charge_dt
			// fields.
			if(GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
			{
				var item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
				if(item != null) item.mCount = Mathf.Max (0, item.mCount - 1);
			}
			LocalDefine.BattleStartData = res.ResultJson;
			
			var ui = GlobalData.Instance.UserInfo;
			ui.mAp = (int)LocalDefine.BattleStartData["ap"];
			ui.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];
			
			next_step_callback(1);
		}
	}
	
	private int[] GetPartyInfo()
	{
		// server protocol
		int[] hero = new int[6] { -1, -1, -1, -1, -1, 0 };
		
		// Copies the current group's first five hero numbers into slots 0 to 4; slot 5 keeps its
		// 0.
		var party = cPlacementGroupManager.Instance.AccessGroupInfo();
		
		for(int i = 0; i < 5; ++i)
		{
			hero[i] = party.mHeroNos[i];
		}
		
		return hero;
	}

	private void SetRankActive(bool is_active)
	{
		// The rank panel and the team hero items are shown exclusively: showing the panel hides
		// every hero item, and hiding it shows them again.
		RankParent.SetActive (is_active);

		if (HeroManagementController != null && HeroManagementController.TeamUI != null) {
			foreach (var data in HeroManagementController.TeamUI.HeroItems) {
				data.gameObject.SetActive(!is_active);		
			}
		}
	}

	private void SetNeedAP ()
	{
		// The label text is set even when hidden, so NeedAP 5 gives "-5".
		NeedAPParent.SetActive (GlobalData.Instance.NeedAP > 0);

		NeedAP.text = "-" + GlobalData.Instance.NeedAP;
	}

	private void SetMyRankUI()
	{
		var rank_info = GlobalData.Instance.RaidInfo.MyBossRaidRank;
		
		// GetMyRank returns -1 when the player has no rank, which shows RankOther and hides
		// MyRank. Otherwise a rank such as 12345 is shown as 12,345.
		RankOther.SetActive(GetMyRank () == -1);
		MyRank.gameObject.SetActive(GetMyRank () != -1);
		MyRank.text = GetMyRank().ToString("#,##0");
		
		MyBattleCount.text = DataString.Get ("UI_FRIEND_RAID_BATTLE_COUNT", new object[] { "<>BATTLE_COUNT<>", rank_info.my_battle_cnt});
		MyBattleScore.text = rank_info.my_score.ToString ("#,##0");
	}
	
	private int GetMyRank ()
	{
		// A rank known from MyBossRaidRank wins. Otherwise the current raid's rank list is
		// searched for the player's user number, and -1 means the player was not found.
		if(GlobalData.Instance.RaidInfo.MyBossRaidRank.is_known_my_rank)
		{
			return GlobalData.Instance.RaidInfo.MyBossRaidRank.my_rank;
		}
		else
		{
			var rank_list = GlobalData.Instance.RaidInfo.CurrentRaid.rank;
			
			for (int i = 0; i < rank_list.Length; ++i) 
			{
				if(rank_list[i].user_no == GlobalData.Instance.UserInfo.mUserNo)
					return rank_list[i].rank;
			}
		}
		
		return -1;
	}
	
	private void MakeGlobalBossRankList ()
	{
		var list = GlobalData.Instance.RaidInfo.CurrentRaid.rank;
		// The scroll view is given the row count and fills each row on demand from the captured
		// list by index.
		RankScrollView.Init(list.Length, delegate(UIListItem item, int index) {
			var comp = item.Target.GetComponent<cUIGuildRaidUserRankListItem>();
			comp.SetData(list[index]);
		});
	}
	
	private void ShowGlobalBossRankList()
	{
		SetRankActive (true);

		gameObject.GetComponent<Animation> ().Play ("FriendRaidTeamLobby");
	}
	
	private void CloseGlobalBossRankList()
	{
		SetRankActive (false);

		// Restores the team panel's alpha to full when the rank list closes.
		HeroManagementController.TeamUI.GetComponent<UIPanel> ().alpha = 1f;
	}

	private void OnLevelWasLoaded(int level)
	{
		// Unity sends this after a level loads; it replays the background track.
		PlayBGSound();
	}

	private void PlayBGSound()
	{
		// Picks one of two tracks depending on HellGateOpen.is_nether_open, each played with false
		// as the second argument.
		if(GlobalData.Instance.HellGateOpen.is_nether_open) {
			ESoundManager.Instance.Play( 8, false );
		} else {
			ESoundManager.Instance.Play( 11, false );
		}
		
	}
}

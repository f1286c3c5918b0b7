/*
 * Runs the guild battle team lobby scene: it fills the inherited hero management controller with
 * party groups, builds today's and the previous day's member and guild rankings, and starts a
 * guild battle. The start, back and team buttons each save every party through SetPartyAll first
 * and go on only when the save succeeds. Starting passes through LoadPrevBattleStart, which checks
 * the entry window, the open state and the remaining plays and may set m_bUseStar. LoadStartMenu
 * then sends the start request, and ResultStartBattleGuildBattle stores its reply. The lobby info
 * panel opens the rankings through callbacks wired in Start, and b_IsTodayRanking and
 * n_LastRankingTabIndex decide which list set and tab are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class cGuildBattleTeamLobby : cUIHeroManagementBaseByScene
{
	public cGuildBattleLobbyInfo GuildBattleLobbyInfo;
	public GameObject RankParent;
	public UIDraggablePanel2 MemberRankScrollView;
	public UIDraggablePanel2 GuildRankScrollView;
	public UIDraggablePanel2 MemberRankScrollView_PrevDay;
	public UIDraggablePanel2 GuildRankScrollView_PrevDay;
	public GameObject[] RankListRoot;
	public GameObject[] Tabs;
	public GameObject[] Parents;
	public GameObject[] Parents_PrevDay;
	public UILabel JoinMemberCount;
	public UILabel JoinMemberCount_PrevDay;
	/// <summary>
	/// Set only in LoadPrevBattleStart and sent with the guild battle start request; true when the
	/// player agreed to spend stars for a play beyond the remaining count.
	/// </summary>
	bool m_bUseStar = false;
	/// <summary>
	/// Guards Update so the save-then-leave in doBack starts once, even though Update keeps running
	/// while that save is in flight.
	/// </summary>
	bool m_bBackRequested = false;

	public override void Awake()
	{
		base.Awake();
		// RankParent stays active through Start, where the rank lists are built, and is hidden
		// only after that.
		SetRankActive(true);
	}

	public override void Start()
	{
		base.Start();
		// Order here: party groups into the controller, then the lobby callbacks, then the rank
		// lists, then hiding them.
		ManagementSetData();
		GuildBattleLobbyInfoSetData();

		InitRankList();
		SetRankActive(false);


		// tion tween 아직 안끝나서 touch 막음

		ScreenLock.Instance.LockWithoutImg();

		// The lock taken just above is released in this callback, which also calls CreateFinished,
		// so input stays blocked until the frame wait ends.
		LocalDefine.WaitFrameDrop(delegate()
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}
	
	public override void Update()
	{
		base.Update();

		// Without guild battle info there is no end time to compare, so the back check is skipped.
		cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;
		if (info == null)
			return;

		// This runs every frame. Once end_dt has passed, doBack is called a single time.
		if (info.end_dt < cTime.Now_Unix && !m_bBackRequested)
		{
			m_bBackRequested = true;
			doBack();
		}
	}

	protected override void ManagementSetData()
	{
		//미션 파티 데이터 만들기
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> _group_data = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		// Each MakePartyData call adds its own group type to the shared dictionary, which SetData
		// then receives whole.
		MakePartyDataWithMission(_group_data);
		MakePartyDataWithSocial(_group_data);
		MakePartyDataWithNewLand(_group_data);
		MakePartyDataWithInfiniteOrdeal(_group_data);
		MakePartyDataWithInfiniteChallenge(_group_data);

		int current_group_no = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
		// A sort number of 1 is moved to 2 before it is converted to the client group index, so 1
		// becomes 2 and 3 stays 3; OnTeamBatchButton uses the same mapping.
		if (current_group_no == 1) current_group_no = 2;

		HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(current_group_no), _group_data);
	}

	private void GuildBattleLobbyInfoSetData()
	{
		// The lobby info component calls these to open today's or the previous day's ranking list.
		GuildBattleLobbyInfo.RankListCallback = new cGuildBattleLobbyInfo.GuildBattleLobbyDelegate(ShowRankList);
		GuildBattleLobbyInfo.RankListPrevDayCallBack = new cGuildBattleLobbyInfo.GuildBattleLobbyDelegate(ShowRankListPrevDay);
	}

	void OnStartButton()
	{
		// Every party is saved first; a failed save leaves the player in the lobby with no message
		// from here.
		HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success) =>
		{
			if (is_success)
			{
				LoadPrevBattleStart();
			}
		});
	}

	void LoadPrevBattleStart()
	{
		cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;

		// The checks run in order and the first match wins: outside the entry window, then a
		// negative is_open, then no remaining plays, otherwise a normal start.
		if (info.isEnterGuildBattle == false)
		{
			var s = DataString.Get("UI_TEXT_GUILD_BATTLE_NOT_TIME");
			Popup.Show(s, Popup.Type.OK);
		}
		else if (info.is_open < 0)
		{
			string desc = DataString.Get("UI_TEXT_GUILD_BATTLE_CHECK");
			Popup.Show(desc, Popup.Type.OK);
		}
		else if (info.remain_play_cnt == 0)
		{
			// 플레이 횟수 부족 (스타 소모해서 뚫기)
			Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
				string.Format(DataString.Get("UI_TEXT_START_GUILD_BATTLE_USE_STAR"), GlobalData.Instance.GuildDataInfo.GuildBattleInfo.add_play_cost_star),
				Popup.Type.YESNO);

			popup.clickOk = delegate()
					{
						// With too few stars the shop opens and no battle starts; with enough,
						// only the flag is set and the start menu opens, so no stars are deducted
						// here.
						if (GlobalData.Instance.UserInfo.mStar < GlobalData.Instance.GuildDataInfo.GuildBattleInfo.add_play_cost_star)
						{
							// 스타 부족하면 상점으로
							LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
						}
						else
						{
							m_bUseStar = true;
							GlobalData.Instance.CoreType = ECoreType.GuildBattle;
							LoadStartMenu();
						}
					};
			popup.clickCancel = delegate()
			{
				// Cancelling clears the flag so a later normal start does not ask the server to
				// spend stars.
				m_bUseStar = false;
				return;
			};
		}
		else
		{
			m_bUseStar = false;
			GlobalData.Instance.CoreType = ECoreType.GuildBattle;
			LoadStartMenu();
		}
	}

	/// <summary>
	/// Handles a play-count purchase reply: failures pass 0 to the network queue, and success
	/// copies the stars and play counts from the JSON and then passes 1.
	/// </summary>
	void ResultGuildBattleVipPlayCountBuy(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			// For a global error the queue is released at once with 0 and no popup is shown here;
			// other failures wait for the popup's OK.
			if (res.is_global_error)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		JsonData data = res.ResultJson;

		// DB 쓰기
		GlobalData.Instance.UserInfo.mStar = (int)data["current_star"];
		GlobalData.Instance.GuildDataInfo.GuildBattleInfo.max_play_cnt = (int)data["max_play_cnt"];
		GlobalData.Instance.GuildDataInfo.GuildBattleInfo.use_play_cnt = (int)data["use_play_cnt"];

		next_step_callback.Invoke(1);
	}

	void doBack()
	{
		// Saves the party before returning to the previous scene; if the save fails the scene
		// stays.
		HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success) =>
		{
			if (is_success)
			{
				SceneChanger.LoadLevelPrev();
			}
		});
	}

	void OnTeamBatchButton()
	{
		HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success) =>
		{
			if (is_success)
			{
				int current_group_no = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
				if (current_group_no == 1) current_group_no = 2;

				cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(current_group_no));

			}
		});
	}
	
	void LoadStartMenu()
	{
		// 무기는 무기슬롯이 최대일 경우만 체크
		if (GlobalData.Instance.UserInfo.IsItemSlotFull)
		{
			var popup = Popup.Show(DataString.Get("POPUP_ALERT_ITEMSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_ITEMSLOT_MAX_DESC"), Popup.Type.YESNO);
			popup.clickOk = delegate()
			{
				cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Inventory);
			};
		}
		else
		{
			GameObject pobj = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
            GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, pobj);

			cCommandFriendChoice c = go.GetComponent<cCommandFriendChoice>();
			c.SetDataWithSubjugation();
			LocalDefine.WaitFrameDropWithTweenAutoTouchLock(go, c);

            // Runs when the friend choice popup starts the battle; failed_callback, which may be
            // null, is called back when the request does not succeed.
            c.BattleStartCallback = delegate(cCommandFriendChoice.delegateBattleStartButton failed_callback)
			{
				ScreenLock.Instance.LockNetwork();
				
				// 배틀컨트롤러 액세스 에러 방지
				Protocol.OnFinish = (bool is_success) =>
				{
					// This finish handler is set before the request is sent; success loads the
					// battle scene and failure hands control back to the popup.
					if (is_success)
					{
						SceneChanger.LoadLevelPPL("BattleNormal");
					}
					else
					{
						if(failed_callback != null)
						failed_callback();
					}
				};

                // Records the start parameters in the retry store before the request; the party
                // includes dead heroes and the item array holds six zeros.
                cCustomRetryData.Instance.SetSendBattleStart(1
                    , GlobalData.Instance.GuildDataInfo.GuildBattleInfo.stage_info_no
                    , GetPartyInfo(true)
                    , GetItemInfo()
					, (int)GlobalData.Instance.SubjugationShopInfo.Type
                    , 0
                    , false
                    , false
                    , GlobalData.Instance.mHelperInfo);


				// m_bUseStar tells the server whether this start spends stars; the reply goes to
				// ResultStartBattleGuildBattle with forced retry.
				Protocol.GuildBattleStart(GlobalData.Instance.UserInfo.mCurrentLordNo, GlobalData.Instance.UserInfo.mGuildNo, GlobalData.Instance.GuildDataInfo.GuildBattleInfo.stage_info_no, (int)GlobalData.Instance.SubjugationShopInfo.Type, m_bUseStar, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultStartBattleGuildBattle), cNetworkManager.ERetryType.ForceRetry));
			};
		}
	}

	// 리스트로 넘어가는 예약 목록은 -1, 나머지는 0~4 배치 위치
	protected int[] GetPartyInfo(bool includeDead)
	{
		// Slots 0 to 4 hold hero numbers by placement position and default to -1, while slot 5
		// stays 0; a Normal hero whose cell maps to position 2 writes its hero_no into index 2.
		int[] ret = new int[] { -1, -1, -1, -1, -1, 0};

		// The placement helper is loaded with the current group before its locations are read.
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
		List<cBattleLocationInfo> list = cGlobalPlacement.Instance.GetLocations();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].Hero == null) continue;
			// Only Normal heroes are sent; empty cells and other hero types leave their slot at
			// -1.
			if (list[i].Hero.HeroType != cHeroInfo.EHeroType.Normal) continue;

			// 안 살아있는건 보내지 않기
			if (includeDead == false)
			{
				if (list[i].Hero.IsDead)
				{
					continue;
				}
			}
			var position = LocalDefine.GetHeroPositionBySequence(list[i].i, list[i].j);
			ret[position] = list[i].Hero.hero_no;
		}
		return ret;
	}

	private int[] GetItemInfo()
	{
		// Six zero slots, so no item is sent with the guild battle start.
		int[] ret = new int[] { 0, 0, 0, 0, 0, 0 };

		return ret;
	}

	void ResultStartBattleGuildBattle(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
			{
				next_step_callback.Invoke(0);
			};
			return;
		}
		JsonData data = res.ResultJson;

		// The full reply is kept for the battle scene before the fields below are read.
		LocalDefine.BattleStartData = res.ResultJson;

		cUserInfo ui = GlobalData.Instance.UserInfo;

		int use_gold = 0;
		// Gold is written only when use_gold is positive and current_gold is present; a missing
		// use_gold counts as 0.
		if (data.ContainKey("use_gold"))
			use_gold = (int)data["use_gold"];
		if (use_gold > 0)
		{
			if (((IDictionary)data).Contains("current_gold"))
				GlobalData.Instance.UserInfo.mGold = (int)data["current_gold"];
		}

		int use_star = 0;
		if (data.ContainKey("use_star"))
			use_star = (int)data["use_star"];
		// Stars are refreshed only when the reply reports a positive use_star, as on a star-paid
		// start.
		if (use_star > 0)
			GlobalData.Instance.UserInfo.mStar = (int)data["current_star"];

		// 데이터 저장
		cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;
		info.add_play_cnt = (int)data["add_play_cnt"];

		cCustomRetryData.Instance.SaveBattleData(data, true);
		// After the battle data is saved for retry, one battle AP is added to the guild struggle
		// info, and then the queue continues with 1.
		cGuildStruggleManager.Instance.MyInfo.AddBattleAP(1);

		next_step_callback.Invoke(1);
	}

	private void InitRankList()
	{
		cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;

		// Each label shows the join-member text, then ": " and the count, so 12 members gives the
		// text followed by ": 12".
		JoinMemberCount.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_GUILD_JOIN_MEMBER_COUNT"), ": ", info.guild_members_rank_list.join_member_count);
		JoinMemberCount_PrevDay.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_GUILD_JOIN_MEMBER_COUNT"), ": ", info.guild_members_rank_list_prevDay.join_member_count);
		MakeMemberRankList();
		MakeGuildRankList();
		MakeMemberRankList_PrevDay();
		MakeGuildRankList_PrevDay();

		// Here b_IsTodayRanking still holds its default false, so this tab state lands on the
		// previous-day parents.
		SetTab(n_LastRankingTabIndex);
		SetRankActive(false);
	}

	/// <summary>
	/// Shows or hides the ranking panel and does the opposite to the team hero items; the null
	/// checks cover calls made while the controller or its TeamUI is not set.
	/// </summary>
	void SetRankActive(bool is_active)
	{
		RankParent.SetActive(is_active);
		if (HeroManagementController != null && HeroManagementController.TeamUI != null)
		{
			foreach (cUIHeroManagementTeamHero hero in HeroManagementController.TeamUI.HeroItems)
			{
				hero.gameObject.SetActive(!is_active);
			}
		}
	}

	void MakeMemberRankList()
	{
		List<cGuildBattleUserRankList.GuildUserRankData> list = GlobalData.Instance.GuildDataInfo.GuildBattleInfo.GetMemberRankWithAllUser();
		// A null list leaves this scroll view uninitialised.
		if (list == null) return;

		int number = list.Count;

		// The scroll view asks for rows by index, and each row is filled from the captured list.
		MemberRankScrollView.Init(number, (item, index) =>
		{
			cUIGuildBattleUserRankListItem c = item.Target.GetComponent<cUIGuildBattleUserRankListItem>();
			c.SetData(list[index]);
		});
	}

	void MakeGuildRankList()
	{
		cGuildBattleGuildRankList rank_data = GlobalData.Instance.GuildDataInfo.GuildBattleInfo.guild_rank_list;
		// A missing ranking object or list leaves the guild scroll view uninitialised.
		if (rank_data == null || rank_data.list == null) return;
		int number = rank_data.list.Count;

		GuildRankScrollView.Init(number, (item, index) =>
		{
			cUIGuildBattleGuildRankListItem c = item.Target.GetComponent<cUIGuildBattleGuildRankListItem>();
			c.SetData(rank_data.list[index]);
		});
	}

	void MakeMemberRankList_PrevDay()
	{
		// Same flow as MakeMemberRankList, fed from the previous-day ranking into its own scroll
		// view.
		List<cGuildBattleUserRankList.GuildUserRankData> list = GlobalData.Instance.GuildDataInfo.GuildBattleInfo.GetMemberRankWithAllUser_PrevDay();
		if (list == null) return;

		int number = list.Count;

		MemberRankScrollView_PrevDay.Init(number, (item, index) =>
		{
			cUIGuildBattleUserRankListItem c = item.Target.GetComponent<cUIGuildBattleUserRankListItem>();
			c.SetData(list[index]);
		});
	}

	void MakeGuildRankList_PrevDay()
	{
		cGuildBattleGuildRankList rank_data = GlobalData.Instance.GuildDataInfo.GuildBattleInfo.guild_rank_list_prevDay;
		if (rank_data == null || rank_data.list == null) return;
		int number = rank_data.list.Count;

		GuildRankScrollView_PrevDay.Init(number, (item, index) =>
		{
			cUIGuildBattleGuildRankListItem c = item.Target.GetComponent<cUIGuildBattleGuildRankListItem>();
			c.SetData(rank_data.list[index]);
		});
	}

	void ShowRankList()
	{
		// Set before SetTab so EnableTab toggles the today parents.
		b_IsTodayRanking = true;
		// Read before SetRankActive so the open animation plays only when the panel was hidden;
		// switching over from the previous-day view skips it.
		bool needPlayAnim = !RankParent.activeInHierarchy;
		// RankListRoot 0 holds today's lists and 1 the previous day's; every other root is hidden.
		for (int i = 0; i < RankListRoot.Length; i++)
		{
			RankListRoot[i].SetActive((i == 0));
		}

		SetRankActive(true);
		SetTab(n_LastRankingTabIndex);
		if (needPlayAnim == true)
		{
			gameObject.GetComponent<Animation>().Play("FriendRaidTeamLobby");
		}

	}

	void ShowRankListPrevDay()
	{
		// Set before SetTab so EnableTab toggles Parents_PrevDay.
		b_IsTodayRanking = false;
		bool needPlayAnim = !RankParent.activeInHierarchy;
		for (int i = 0; i < RankListRoot.Length; i++)
		{
			RankListRoot[i].SetActive((i == 1));
		}

		SetRankActive(true);
		SetTab(n_LastRankingTabIndex);
		if (needPlayAnim == true)
		{
			gameObject.GetComponent<Animation>().Play("FriendRaidTeamLobby");
		}

	}

	void CloseRankList()
	{
		SetRankActive(false);
		// Restores the team UI panel to full opacity when the ranking closes.
		HeroManagementController.TeamUI.GetComponent<UIPanel>().alpha = 1f;
	}
	
	/// <summary>
	/// Chooses between Parents and Parents_PrevDay in EnableTab; set by ShowRankList and
	/// ShowRankListPrevDay.
	/// </summary>
	bool b_IsTodayRanking;
	/// <summary>
	/// The remembered tab, 0 for members and 1 for guilds, is applied again whenever a ranking list
	/// opens.
	/// </summary>
	int n_LastRankingTabIndex = 0;
	public void SetTab(int index)
	{
		for (int i = 0; i < Tabs.Length; i++)
		{
			EnableTab(i, (i == index));
		}
	}

	private void EnableTab(int index, bool isEnable)
	{
		// 버튼 활성화 / 비활성화
		var back = Tabs[index].GetComponent<UIImageButton>();
		// The selected tab uses the tap_normal image and the others use tap_none.
		back.SetImages((isEnable ? "tap_normal" : "tap_none"));


		// Only the active day's parents are toggled; the other set keeps its state.
		if(b_IsTodayRanking)
            Parents[index].SetActive(isEnable);
		else
			Parents_PrevDay[index].SetActive(isEnable);
	}

	void OnMemberRankListTab()
	{
		n_LastRankingTabIndex = 0;
		SetTab(n_LastRankingTabIndex);
	}

	void OnGuildRankListTab()
	{
		n_LastRankingTabIndex = 1;
		SetTab(n_LastRankingTabIndex);
	}
}

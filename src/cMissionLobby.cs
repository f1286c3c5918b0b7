/*
 * Runs the mission lobby scene: it fills the hero-placement controller with party groups, shows
 * the current stage, and turns the start button into a chain of checks and server calls that ends
 * by loading the "BattleNormal" scene. The start path runs from OnStartButton through
 * LoadNormalStartMenu, which saves all parties, to LoadStartMenu. LoadStartMenu either opens a
 * friend-choice popup, with recommended friends taken from tutorial data or fetched from the
 * server, or sends the battle start request directly. Before each user-driven request, the code
 * sets the shared Protocol.OnFinish hook, and the matching Result* handler parses the reply and
 * passes 1 or 0 to next_step_callback. Screen locks are taken before requests and animations and
 * released in their finish callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LitJson;


/// <summary>
/// Scene controller for the mission lobby; the party-selection UI comes from the base class through
/// HeroManagementController.
/// </summary>
public class cMissionLobby : cUIHeroManagementBaseByScene {
	/// <summary>
	/// Filled from the current stage once, in Start.
	/// </summary>
	public cUIMissionInfo			MissionInfo;
	public GameObject				SwordSpend_Obj;
	/// <summary>
	/// Shown, with the label below, by ieSpendSwordAni when a direct battle start has been
	/// accepted.
	/// </summary>
	public GameObject				SwordSpendAni_Obj;
	public UILabel					mLbl_SwordSpend;
	public UILabel					mLbl_SwordSpendAni;
	/// <summary>
	/// Its mGroupIndex selects which group's hero list OnStartButton checks before starting.
	/// </summary>
	public cUIHeroManagementTeam	mTeamUI = null;	

	/// <summary>
	/// Filled by ResultFriendRecommendList with one slot per list entry and then handed to
	/// ShowFriendList; a slot stays null when no hero data is found for that entry, even after the
	/// fallback.
	/// </summary>
	cFriendInfo[]					mRecommendFriends;

	/// <summary>
	/// Checks the hero, equipment and item limits in that order and stops at the first that is hit,
	/// showing a yes/no popup whose OK opens the screen where space can be freed. For example, with
	/// 50 hero slots, battle_count 1 and 49 mercenaries, 50 - 1 = 49 &lt;= 49 blocks the start,
	/// while 48 mercenaries would pass.
	/// </summary>
	public static bool IsPreventMissionBattleStart(int battle_count) {
		cUserInfo user_info = GlobalData.Instance.UserInfo;

		if (user_info.mMaxHeroSlot - battle_count <= user_info.mMercenaries.Count) {
			Popup popup = Popup.Show(DataString.Get("POPUP_ALERT_HEROSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_HEROSLOT_ALMOST_MAX"), Popup.Type.YESNO);
			popup.clickOk = delegate() {
				cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.HeroManagement);
			};

			return true;
		}
		if (user_info.mMaxEquipSlot - battle_count <= user_info.mEquips.Count) {
			Popup popup = Popup.Show(DataString.Get("POPUP_ALERT_EQUIPSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_FIELD_STAGE_EQUIPSLOT_MAX"), Popup.Type.YESNO);
			popup.clickOk = delegate() {
				cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Inventory_Equip);
			};

			return true;
		}
		if (user_info.IsItemSlotFull) {
			Popup popup = Popup.Show(DataString.Get("POPUP_ALERT_ITEMSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_ITEMSLOT_MAX_DESC"), Popup.Type.YESNO);
			popup.clickOk = delegate() {
				cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Inventory);
			};

			return true;
		}

		return false;
	}

	/// <summary>
	/// Sets up the data first, then keeps input locked until the frame-drop wait ends, so
	/// CreateFinished and any automatic start in EntTypeProcess only run once the UI is built.
	/// </summary>
	public override void Start() {
		base.Start();
		cUIRootPopup.HotTimeCheck(null, false);

		ManagementSetData();
		MissionInfoSetData();
		CreateTopAddInfo();

		ScreenLock.Instance.LockWithoutImg();

		LocalDefine.WaitFrameDrop(
			delegate() {
				// 로딩 화면 제거
				ScreenLock.Instance.UnLock();

				CreateFinished();
				EntTypeProcess();
			}
		);
	}
	
	// Update is called once per frame
	public override void Update() {
		base.Update();
	}

	protected void EntTypeProcess() {
		switch (GlobalData.Instance.ManagementEntType) {
		case GlobalData.HeroMgrEntType.NONE :
			break;
			
		// The entry type is reset to NONE before starting, so a retry fires only once per entry
		// into the scene.
		case GlobalData.HeroMgrEntType.TRY_AGAIN :
			GlobalData.Instance.ManagementEntType = GlobalData.HeroMgrEntType.NONE;
			OnStartButton();
			break;
		}
	}

	/// <summary>
	/// Merges the party groups of five content types into one dictionary keyed by type, then opens
	/// the Mission type on the current group.
	/// </summary>
	protected override void ManagementSetData() {
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> groupDataCollection = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();

		MakePartyDataWithMission(groupDataCollection);
		MakePartyDataWithSocial(groupDataCollection);
		MakePartyDataWithNewLand(groupDataCollection);
		MakePartyDataWithInfiniteOrdeal(groupDataCollection);
		MakePartyDataWithInfiniteChallenge(groupDataCollection);

		int selectGroupNo = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();

		// A sort number of 1 is moved to 2 before it is converted to a client index;
		// OnTeamBatchButton applies the same rule.
		if (selectGroupNo == 1) {
			selectGroupNo = 2;
		}

		HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(selectGroupNo), groupDataCollection, null);
	}

	private void MissionInfoSetData() {
		MissionInfo.SetData(GlobalStageSetting.Instance().GetStage());
	}

	/// <summary>
	/// Returns silently if the mission group data is missing, holds fewer than four groups, or
	/// lacks the selected group or its hero list.
	/// </summary>
	void OnStartButton() {
		cUIHeroManagementController.tHeroManagementGroupData[] managementData = HeroManagementController.GetGroupData(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission);
		if (managementData == null) {
			return;
		}
		
		if (managementData.Length < 4) {
			return;
		}

		if (managementData[mTeamUI.mGroupIndex] == null || managementData[mTeamUI.mGroupIndex].hero_no_list == null) {
			return;
		}

		// At least one hero_no above zero is needed; otherwise a notice names the team as
		// mGroupIndex + 1, so index 0 is shown as team 1.
		bool allZero = true;
		for (int i = 0 ; i < managementData[ mTeamUI.mGroupIndex ].hero_no_list.Length ; ++i) {
			if (managementData[ mTeamUI.mGroupIndex ].hero_no_list[i] > 0) {
				allZero = false;
			}
		}

		if (allZero == true) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_DECK_NO_MISSION", "<>TEAM_NO<>", (mTeamUI.mGroupIndex + 1)));
			return;
		}
		
		GlobalData.Instance.CoreType = ECoreType.Normal;
		LoadNormalStartMenu();
	}

	/// <summary>
	/// Saves every party before leaving, and stays in the lobby if the save fails.
	/// </summary>
	private void doBack() {
		HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, delegate(bool is_success) {
			if (is_success) {
				SceneChanger.LoadLevelPrev();
			}
		});
	}

	/// <summary>
	/// Opens the full hero management screen on the current group, but only after the parties have
	/// been saved.
	/// </summary>
	private void OnTeamBatchButton() {
		HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, delegate(bool is_success) {
			if (is_success) {
				int currentGroupNo = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
				if (currentGroupNo == 1) {
					currentGroupNo = 2;
				}
				
				cUIHeroManagement heroManagement = cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(currentGroupNo));
				heroManagement.prevCloseCallback = delegate() {
				};
			}
		});
	}

	/// <summary>
	/// Counts one battle against the slot limits; when it is blocked, or the party save fails,
	/// EndMacroLoading is called so the start attempt ends there.
	/// </summary>
	void LoadNormalStartMenu() {
		if (IsPreventMissionBattleStart(1)) {
			cUIRootPopup.EndMacroLoading();
			return;
		}

		HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, delegate(bool is_success) {
			if (is_success) {
				LoadStartMenu();
			}
			else {
				cUIRootPopup.EndMacroLoading();
			}
		});
	}

	void LoadStartMenu() {
		// In the friend-list branch, the battle start request is sent from inside the popup, so
		// the scene load passed here runs only after the server has accepted it.
		if (IsShowFriendList()) {
			if (IsFakeRecommendList()) {
				ShowFriendList(cTutorialCustomFucntions.GetRecommendFriendList(), delegate() {
					SceneChanger.LoadLevelPPL("BattleNormal");
				});
			}
			else {
				LoadRecommendFriendList(delegate() {
					SceneChanger.LoadLevelPPL("BattleNormal");
				});
			}
		}
		else {
			// The stamina animation and scene load happen only after the server accepts the start.
			SendBattleStartNormal(delegate(bool is_success) {
				if (!is_success) {
					return;
				}
				StartCoroutine(ieSpendSwordAni(delegate() {
					ScreenLock.Instance.LockWithoutImg();
					SceneChanger.LoadLevelPPL("BattleNormal", delegate() {
						ScreenLock.Instance.UnLock();
					});
				}));
			});
		}
	}

	/// <summary>
	/// Shows the stamina cost, e.g. "-5" when NeedAP is 5, holds the lock for one second, then
	/// unlocks before running the callback; the callback in LoadStartMenu takes the lock again for
	/// the scene load.
	/// </summary>
	IEnumerator ieSpendSwordAni(PopupBase.ResultHandler callback=null) {
		ScreenLock.Instance.LockWithoutImg();

		mLbl_SwordSpendAni.text = "-" + GlobalData.Instance.NeedAP;		
		SwordSpendAni_Obj.SetActive(true);

		yield return new WaitForSeconds(1.0f);
		ScreenLock.Instance.UnLock();

		if (callback != null) {
			callback();
		}
	}

	bool IsShowFriendList() {
		if (cLockMenuManager.Instance.IsLock(22)) {
			return false;			// 친구 메뉴 오픈 전까지는 스타트 모달 출력 안함		
		}

		return true;
	}

	/// <summary>
	/// Requests the field's recommended friends, passing 3; on success it continues to
	/// LoadFriendList, and on failure it only releases the lock, leaving the player in the lobby.
	/// </summary>
	void LoadRecommendFriendList(PopupBase.ResultHandler callback) {
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();

			if (is_success) {
				LoadFriendList(callback);
			}
		};
		
		int mapNo = GlobalStageSetting.Instance().GetStage().field_info_no;

		Protocol.RecommendFriendList(mapNo, 3, new tNetworkReceiver(this, ResultFriendRecommendList, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// True until tutorial 10227 is complete; while it is true, LoadStartMenu uses the tutorial
	/// friend list and skips the server request.
	/// </summary>
	bool IsFakeRecommendList() {
		if (cTutorialManager.Instance.IsCompleteTutorial(10227) == false) {
			return true;
		}
		
		return false;
	}

	void ResultStartBattleNormal(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int result = res.Status;
		if (result != 200) {
			// 공통 에러 처리 후 중단
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}

			// The removal uses the current helper's leader hero number, as the comment below
			// explains.
			if (result == 411) {
				// 추천 친구를 복귀하려고 할때 아직 복귀가 안된 상태이므로 다음 라인의 도우미로 대신 제거
				GlobalData.Instance.UserInfo.RemoveFriend(GlobalData.Instance.mHelperInfo.LeaderHero.hero_no);
			}
			
			PopupBase.ResultHandler clickOk = delegate() {
				next_step_callback(0);
			};
			
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = clickOk;
			return;
		}

		JsonData result_json = res.ResultJson;
		
		// The whole reply is kept in LocalDefine.BattleStartData before single fields are copied
		// into the user.
		LocalDefine.BattleStartData = result_json;

		cUserInfo user = GlobalData.Instance.UserInfo;
		// Stamina and its charge time are replaced by the server's values.
		user.mAp = (int)result_json[ "ap" ];
		user.mApUpdateTime = (int)result_json[ "ap_charge_dt" ];

		// Gold is updated only when macro auto play is enabled and the reply carries
		// "current_gold".
		if (cMacroAutoPlay.Instance.mbEnabled &&
			((IDictionary)result_json).Contains("current_gold")) {
			user.mGold = (int)result_json[ "current_gold" ];
		}

		// For a real helper, the reuse delay is stored and the current time is saved under a key
		// built from that helper's user number.
		if (GlobalData.Instance.mHelperInfo != null &&
			GlobalData.Instance.mHelperInfo.is_real == true) {
			GlobalData.Instance.mHelperInfo.use_friend_left_sec = Util.ParseInt(result_json[ "left_friend_reuse_sec" ]);

			cCustomPrefs.SetInt(PlayerPrefsString.GetMyFriendUpdateTime(GlobalData.Instance.mHelperInfo.mUserNo), cTime.ToTimestamp(), true);
		}

		next_step_callback(1);
	}

	bool IsEliteDungeon() {
		DataFormStage dfs = GlobalStageSetting.Instance().GetStage();
		return LocalDefine.IsEliteStage(dfs.type);
	}

	/// <summary>
	/// Adds the popup under the popup event handler's object; its battle start button sends the
	/// request, and a failure hands control back through the popup's own failed_callback.
	/// </summary>
	void ShowFriendList(cFriendInfo[] friends, PopupBase.ResultHandler callback) {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
        GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cCommandFriendChoice ui = obj.GetComponent<cCommandFriendChoice>();
		ui.setData(friends);
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, ui, true, null);

		ui.BattleStartCallback = delegate(cCommandFriendChoice.delegateBattleStartButton failed_callback) {
			SendBattleStartNormal(delegate(bool is_success) {
				if (is_success) {
					// Elite stages add one to their play count only after the start is accepted,
					// and before the start animation runs.
					if (IsEliteDungeon()) {
						GlobalData.Instance.SpecialField.AddUseEliteFieldPlayCount(GlobalStageSetting.Instance().GetStage().stage_info_no);
					}
					
					ui.StartGameAni(delegate() {
						if (callback != null) {
							callback();
						}
					});
				}
				else {
					if (failed_callback != null) {
						failed_callback();
					}
				}
			});
		};
	}

	void SendBattleStartNormal(PopupBase.ResultHandlerBool callback) {
		// The user number and the recommend flag are sent only for a real helper, while
		// is_use_friend is true for any helper; so a non-real helper is sent as user 0 with
		// is_use_friend true.
		int friend_user_no = 0;
		bool friend_recommend = false;
		if (GlobalData.Instance.mHelperInfo != null && GlobalData.Instance.mHelperInfo.is_real == true) {
			friend_user_no = GlobalData.Instance.mHelperInfo.mUserNo;
			friend_recommend = (GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.Recommend);
		}

		bool is_use_friend = false;
		if (GlobalData.Instance.mHelperInfo != null) {
			is_use_friend = true;
		}

		// NETHER
		if (LocalDefine.IsHellDungeon()) {
			ScreenLock.Instance.LockNetwork();

			Protocol.OnFinish = delegate(bool is_success) {
				ScreenLock.Instance.UnLock();

				if (is_success) {
					if (GlobalData.Instance.HellGateOpen.is_nether_open == true) {
						QueryBattleStart(friend_user_no, friend_recommend, is_use_friend, callback);
					}
					else {
						Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_CLOSE_HELL")).clickOk = delegate() {
							cUIRootPopup.EndMacroLoading();
							SceneChanger.LoadLevel("Lobby");
						};
					}
				}
				else {
					if (callback != null) {
						callback(false);
					}
                    cUIRootPopup.EndMacroLoading();
                }
			};

			Protocol.NetherWorldState(new tNetworkReceiver(this, ResultNetherWorldState, cNetworkManager.ERetryType.ForceRetry));
		}
		else {
			QueryBattleStart(friend_user_no, friend_recommend, is_use_friend, callback);
		}
	}

	/// <summary>
	/// Sends the stage number, the party by position including dead heroes, the item array, the
	/// friend fields and the party's hero info numbers.
	/// </summary>
	void QueryBattleStart(int friend_user_no, bool friend_recommend, bool is_use_friend, PopupBase.ResultHandlerBool callback) {
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();

			if (is_success) {
				if (callback != null) {
					callback(true);
				}
			}
			else {
                if (callback != null)
                {
                    callback(false);
                }
                cUIRootPopup.EndMacroLoading();
			}
		};
		Protocol.BattleStartNormal(GlobalStageSetting.Instance().GetStage().stage_info_no, GetPartyInfo(true), GetItemInfo(), friend_user_no, friend_recommend, is_use_friend, GetPartyInfoNo(true), new tNetworkReceiver(this, ResultStartBattleNormal, cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultNetherWorldState(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int result = res.Status;
		// A global error here also returns to the previous scene.
		if (result != 200) {
			// 공통 에러 처리 후 중단
			if (res.is_global_error) {
				next_step_callback(0);
				SceneChanger.LoadLevelPrev();
				return;
			}
			
			PopupBase.ResultHandler clickOk = delegate() {
				next_step_callback(0);
			};
			
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = clickOk;
			return;
		}

		JsonData result_json = res.ResultJson;

		int boss_open = (int)result_json["boss_open"];
		int dungeon_open = (int)result_json["dungeon_open"];
		// The nether counts as open if either flag is 1; for example, boss_open 0 and dungeon_open
		// 1 gives open.
		bool bIsNetherOpen = (boss_open == 1 || dungeon_open == 1);
		
		// The new value is compared with the cached state before Build is called with this reply;
		// on a mismatch, an extra request without retry is queued for the nether values.
		if (bIsNetherOpen != GlobalData.Instance.HellGateOpen.is_nether_open) {			// NETHER OPEN 상태가 다름
			Protocol.NetherWorldValue(new tNetworkReceiver(this, ResultNetherWorldValue, cNetworkManager.ERetryType.NoRetry));
		}

		GlobalData.Instance.HellGateOpen.Build(result_json);

		next_step_callback(1);
	}

	/// <summary>
	/// Any error returns to the previous scene, for a non-global error after the player presses OK;
	/// on success NetherWorldValue is replaced by a new object built from the reply.
	/// </summary>
	void ResultNetherWorldValue(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int result = res.Status;
		if (result != 200) {
			// 공통 에러 처리 후 중단
			if (res.is_global_error) {
				next_step_callback(0);
				SceneChanger.LoadLevelPrev();
				return;
			}
			
			PopupBase.ResultHandler clickOk = delegate() {
				next_step_callback(0);
				SceneChanger.LoadLevelPrev();
			};
			
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = clickOk;
			return;
		}
		
		JsonData result_json = res.ResultJson;

		GlobalData.Instance.GuildDataInfo.NetherWorldValue = new cNetherWorldValue();
		GlobalData.Instance.GuildDataInfo.NetherWorldValue.Build(result_json);

		next_step_callback(1);
	}

	/// <summary>
	/// Builds a six-slot array whose first five slots start at -1 and receive hero_no by grid
	/// position; only Normal heroes are placed, and dead ones only when includeDead is set.
	/// </summary>
	protected int[] GetPartyInfo(bool includeDead) {
		int[] party_data = { -1, -1, -1, -1, -1, 0 };

        // The global placement is first pointed at the current group, so the locations read next
        // belong to that group.
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
        List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();
		for (int i = 0; i < locations.Count; ++i) {
			if (locations[i].Hero == null) {
				continue;
			}
			
			if (locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal) {
				continue;
			}
			
			if (includeDead == false && locations[i].Hero.IsDead == true) {
				continue;
			}
			
			int position = LocalDefine.GetHeroPositionBySequence(locations[i].i, locations[i].j);
			party_data[position] = locations[i].Hero.hero_no;
		}

		return party_data;
	}

	/// <summary>
	/// Applies the same filter as GetPartyInfo but returns hero_info_no in placement order with no
	/// fixed length; three Normal heroes give an array of three.
	/// </summary>
	protected int[] GetPartyInfoNo(bool includeDead) {
		List<int> partyInfoCollection = new List<int>();
	
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
        List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();
		for (int i = 0; i < locations.Count; ++i) {
			if (locations[i].Hero == null) {
				continue;
			}
			
			if (locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal) {
				continue;
			}
			
			if (includeDead == false && locations[i].Hero.IsDead == true) {
				continue;
			}
			

			partyInfoCollection.Add(locations[i].Hero.hero_info_no);
		}

		return partyInfoCollection.ToArray();
	}

	int[] GetItemInfo() {
		int[] item_info = new int[6];

		return item_info;
	}

	private void ResultFriendRecommendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int result = res.Status;
		if (result != 200) {
			// 공통 에러 처리 후 중단
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			
			PopupBase.ResultHandler clickOk = delegate() {
				next_step_callback(0);
			};
			
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = clickOk;
			return;
		}
		
		// Builds one friend per entry of "list"; "leader_mercenary_strengthen" and "is_real" are
		// optional and default to 0.
		JsonData result_json = res.ResultJson["list"];
		int friend_count = result_json.Count;
		
		mRecommendFriends = new cFriendInfo[friend_count];

		for (int i = 0; i < friend_count; ++i) {
			int user_no = (int)result_json[i]["user_no"];
			string nick = (string)result_json[i]["nick_name"];
			string thumbnail = (string)result_json[i]["thumbnail"];
			int current_lord_no = (int)result_json[i]["hero_no"];
			int lord_info_no = (int)result_json[i]["hero_info_no"];
			int lord_lv = (int)result_json[i]["level"];

			int leader_hero_no = (int)result_json[i]["leader_mercenary_no"];
			int leader_hero_info_no = Util.ParseInt(result_json[i]["leader_mercenary_info_no"]);
			int leader_hero_exp = (int)result_json[i]["leader_mercenary_exp"];
			int leader_hero_level = (int)result_json[i]["leader_mercenary_level"];
			int leader_hero_strengthen = 0;
			if (((IDictionary)result_json[i]).Contains("leader_mercenary_strengthen")) {
				leader_hero_strengthen = Util.ParseInt(result_json[i]["leader_mercenary_strengthen"]);
			}
			
			int is_real = 0;
			if (((IDictionary)result_json[i]).Contains("is_real")) {
				is_real = (int)result_json[i]["is_real"];
			}

			DataFormHero hero = GameData.Instance.mHeros.GetHero(leader_hero_info_no);		

			//히어로 정보가 데이터에 없을 경우 기본 용병으로 대체한다.
			if (hero == null) {
				leader_hero_no = i + 1;

				leader_hero_info_no = 1108;

				switch(i) {
				case 0:
					leader_hero_info_no = 1004;
					break;
				case 1:
					leader_hero_info_no = 1015;
					break;
				default:
					break;
				}
			}

			// Looked up again because the info number may have changed; if it is still not found,
			// the slot is left null.
			hero = GameData.Instance.mHeros.GetHero(leader_hero_info_no);
			
			if (hero != null) {
				cFriendInfo friendInfo = new cFriendInfo();
				// When "is_real" is missing or 0, the friend is fake, and its level is set to the
				// field's fake level capped at the hero's max level, with the exp derived from
				// that level.
				friendInfo.mFriendType = (is_real == 0) ? (cFriendInfo.EFriendType.FakeFriend) : (cFriendInfo.EFriendType.MyFriend);
				if (friendInfo.mFriendType == cFriendInfo.EFriendType.FakeFriend) {
					lord_lv = Mathf.Min(LocalDefine.GetFakeFriendLeaderHeroLevel(GlobalStageSetting.Instance().GetStage().field_info_no), hero.maxLv);
					leader_hero_exp = LocalDefine.GetHeroExpWithRate(lord_lv, hero.levelUpExpRate);
				}
				
				friendInfo.mNick = nick;
				friendInfo.thumbnail = thumbnail;
				friendInfo.mCurrentLordNo = current_lord_no;
				friendInfo.LordInfo = new cLordInfo(lord_info_no, lord_lv);
				friendInfo.setFriendUserNo(user_no);
				
				cHeroInfo leaderHero = new cHeroInfo(leader_hero_no, hero);
				leaderHero.HeroType = cHeroInfo.EHeroType.Friend;
				leaderHero.LevelInfo.Exp = leader_hero_exp;
				// The friend leader always starts at full HP.
				leaderHero.status.HP = leaderHero.status.MAX_HP;

				leaderHero.UpgradeLevelInfo.mCurrStrengthenLevel = leader_hero_strengthen;
				// Strengthen exp is looked up for level minus one, and anything above the default
				// max becomes the limit-break count; for example, strengthen 7 over a default max
				// of 5 gives 2.
				leaderHero.UpgradeLevelInfo.mCurrStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(leader_hero_strengthen - 1, leaderHero.hero_data.strengthen_exp_rate, leaderHero.hero_data.grade);
				if (leader_hero_strengthen - leaderHero.LevelInfo.DefaultMaxStrengthenLevel > 0) {
					leaderHero.LevelInfo.LimitBreakCount = leader_hero_strengthen - leaderHero.LevelInfo.DefaultMaxStrengthenLevel;
				}
				

				friendInfo.LeaderHero = leaderHero;

				mRecommendFriends[i] = friendInfo;
			}
		}
		next_step_callback(1);
	}

	/// <summary>
	/// The player's own friend list is fetched only if it has not been loaded yet; either way the
	/// popup shows mRecommendFriends.
	/// </summary>
	void LoadFriendList(PopupBase.ResultHandler callback) {
		cUserInfo user = GlobalData.Instance.UserInfo;
		if (user.friends == null) {
			ScreenLock.Instance.LockNetwork();

			Protocol.OnFinish = delegate(bool is_success) {
				ScreenLock.Instance.UnLock();

				if (is_success) {
					ShowFriendList(mRecommendFriends, callback);
				}
			};
			
			Protocol.FriendList(new tNetworkReceiver(this, ResultFriendList, cNetworkManager.ERetryType.ForceRetry));
		}
        else
        {
			ShowFriendList(mRecommendFriends, callback);
        }
	}

	private void ResultFriendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int result = res.Status;
		if (result != 200) {
			// 공통 에러 처리 후 중단
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			
			PopupBase.ResultHandler clickOk = delegate() {
				next_step_callback(0);
			};
			
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = clickOk;
			return;
		}
		
		// The friends are read straight from the response and stored on the user before success is
		// reported.
		GlobalData.Instance.UserInfo.readFriends( res );
		next_step_callback(1);
	}
};

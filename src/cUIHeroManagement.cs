/*
 * Runs a popup where the player edits hero parties (groups) and starts battles in many game modes.
 * The static factory methods at the end read each group's current members from the managers into a
 * dictionary keyed by group type, create the popup prefab and pass everything to the controller
 * through SetData. The static mCurrSaveType, set by those factories before the popup exists,
 * decides which top bar Start builds and how ClosePopup and the top bar's favorite callback save
 * the parties. Each battle-start path assigns Protocol.OnFinish before it sends a request whose
 * tNetworkReceiver names a Result* handler. The handler updates GlobalData and
 * LocalDefine.BattleStartData and then reports 1 or 0 through next_step_callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class cUIHeroManagement : PopupRootType
{
	/// <summary>
	/// Static, so every instance shares one save type and the last factory call decides it. Start
	/// reads it for the top bar, and ClosePopup and the top bar callback read it to choose the save
	/// path. Opening a second popup through a different factory therefore changes how an already
	/// open one closes.
	/// </summary>
	static cUIHeroManagementController.EPartySaveType mCurrSaveType;
	static void SetCurrSaveType(cUIHeroManagementController.EPartySaveType save_type)
	{
		mCurrSaveType = save_type;
	}

	/// <summary>
	/// Filled by ResultFriendRecommendList and passed by LoadFriendList to ShowFriendList. It stays
	/// null until a recommend-list response arrives, and an entry stays null when no hero data can
	/// be found for it.
	/// </summary>
	cFriendInfo[] mRecommendFriends = null;

	/// <summary>
	/// Forwarded to the controller by SetData. The wrapper there reads this field only when the
	/// controller raises the error, so it may be assigned after SetData.
	/// </summary>
	public PopupBase.ResultHandler PartyErrorCallback = null;

	/// <summary>
	/// Parent object that Start hands to Util.makeTopAdd to build the currency bar.
	/// </summary>
	public GameObject TopAddInfo;
	public cUIHeroManagementController HeroManagementController;
	
	/// <summary>
	/// Resets the raid shop info, opens the friend choice popup in raid mode and wires its start
	/// button. Pressing start stores the chosen shop type, locks the screen and installs a
	/// completion handler that plays the start animation before loading the battle scene.
	/// </summary>
	void LoadFriendRaidStartMenu()
	{
		GlobalData.Instance.RaidInfo.ShopInfo.Init();

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

		cCommandFriendChoice ui = obj.GetComponent<cCommandFriendChoice>();
		if (ui != null)
		{
			ui.setDataWithRaid();
		}

		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, ui, true);

		ui.BattleStartCallback = (failed_callback) =>
		{
			// Stores the shop type as an int under the key from GetRaidShopIndex, so the selection
			// can be read back later through cCustomPrefs.
			cCustomPrefs.SetInt(PlayerPrefsString.GetRaidShopIndex(), (int)GlobalData.Instance.RaidInfo.ShopInfo.Type);

			ScreenLock.Instance.LockNetwork();

			// Only a successful request reaches StartGameAni, and the scene changes only when that
			// animation's completion callback runs, not right after the response.
			Protocol.OnFinish = (is_success) =>
			{
				if (is_success)
				{
					ui.StartGameAni(() =>
						{
							SceneChanger.LoadLevelPPL("BattleNormal");
						}
					);
				}
			};
		};
	}

	/// <summary>
	/// Uses the same pattern as every Result* handler here. A non-200 status with a global error
	/// reports 0 at once and shows no popup of its own. Any other error shows a popup and reports 0
	/// only when OK is clicked, so the network queue waits for the player. On success the raw JSON
	/// becomes LocalDefine.BattleStartData, AP and its charge time are copied into UserInfo, and 1
	/// is reported.
	/// </summary>
	void ResultStartBattleFriendRaid(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		LocalDefine.BattleStartData = res.ResultJson;

		cUserInfo user_info = GlobalData.Instance.UserInfo;

		// ap and ap_charge_dt are read by direct cast with no key check, unlike current_gold
		// elsewhere, so a success response must carry both keys as integers.
		user_info.mAp = (int)LocalDefine.BattleStartData["ap"];
		user_info.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// Only locks the screen and installs the completion handler. A successful request then loads
	/// the BattleNormal scene directly, with no start animation.
	/// </summary>
	void LoadGlobalRaid()
	{
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = ((is_success) =>
			{
				if (is_success)
				{
					SceneChanger.LoadLevelPPL("BattleNormal");
				}
			});
	}

	/// <summary>
	/// Works like the friend raid handler but also spends one of the weapon selected in
	/// GuildDataInfo before storing the battle data and AP.
	/// </summary>
	void ResultStartBattleGlobalRaid(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		// Nothing is spent when no weapon is selected or when the user has no item with that
		// item_info_no.
		if (GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
		{
			cItemInfo item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
			if (item != null)
			{
				// Mathf.Max keeps the count from going negative. A count of 3 becomes 2, and a
				// count of 0 stays 0.
				item.mCount = Mathf.Max(0, item.mCount - 1);
			}
		}

		LocalDefine.BattleStartData = res.ResultJson;

		cUserInfo user_info = GlobalData.Instance.UserInfo;

		user_info.mAp = (int)LocalDefine.BattleStartData["ap"];
		user_info.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// Installs the scene-loading completion handler before sending GuildBattleStart, so the
	/// handler is in place when the response completes. The shop type is sent as its int value, and
	/// the star-cost flag is true for any non-zero add_play_cost_star.
	/// </summary>
	void LoadGuildBattle()
	{
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = ((is_success) =>
			{
				if (is_success)
				{
					SceneChanger.LoadLevelPPL("BattleNormal");
				}
			});

		Protocol.GuildBattleStart(
				GlobalData.Instance.UserInfo.mCurrentLordNo,
				GlobalData.Instance.UserInfo.mGuildNo,
				GlobalData.Instance.GuildDataInfo.GuildBattleInfo.stage_info_no,
				(int)GlobalData.Instance.SubjugationShopInfo.Type,
				GlobalData.Instance.GuildDataInfo.GuildBattleInfo.add_play_cost_star != 0,
				new tNetworkReceiver(this, ResultStartBattleGuildBattle, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Unlike the raid handlers, this handler leaves AP alone. It updates gold and stars only when
	/// the response says some were used, and then adds one battle AP to the guild struggle info.
	/// </summary>
	void ResultStartBattleGuildBattle(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		JsonData ResultJson = res.ResultJson;

		LocalDefine.BattleStartData = res.ResultJson;

		cUserInfo user_info = GlobalData.Instance.UserInfo;

		int used_gold = 0;
		// Gold is replaced only when use_gold is above 0 and current_gold is present. For example,
		// use_gold 0 with current_gold 500 leaves the local gold unchanged.
		if (ResultJson.ContainKey("use_gold") == true)
		{
			used_gold = (int)ResultJson["use_gold"];
		}

		if (used_gold > 0 && ((IDictionary)ResultJson).Contains("current_gold"))
		{
			GlobalData.Instance.UserInfo.mGold = (int)ResultJson["current_gold"];
		}

		int used_star = 0;
		if (ResultJson.ContainKey("use_star") == true)
		{
			used_star = (int)ResultJson["use_star"];
		}

		// current_star has no key check, so a positive use_star must come with current_star in the
		// response.
		if (used_star > 0)
		{
			GlobalData.Instance.UserInfo.mStar = (int)ResultJson["current_star"];
		}

		// Runs on every successful start, after the currency updates and before the queue is told
		// to continue.
		cGuildStruggleManager.Instance.MyInfo.AddBattleAP(1);

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// Opens the weapon choice popup. Its start callback takes no failure callback; it only locks
	/// the screen and installs a handler that loads the battle scene on success.
	/// </summary>
	void LoadGuildRaid()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommandWeaponChoice");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

		cCommandWeaponChoice ui = obj.GetComponent<cCommandWeaponChoice>();
		ui.setData();

		ui.BattleStartCallback = () =>
		{
			ScreenLock.Instance.LockNetwork();
			
			Protocol.OnFinish = ((is_success) =>
			{
				if (is_success)
				{
					SceneChanger.LoadLevelPPL("BattleNormal");
				}
			});
		};
	}

	/// <summary>
	/// Same steps as the global raid handler: spend one of the selected weapon (never below 0),
	/// store the battle data, and copy AP and its charge time.
	/// </summary>
	void ResultStartBattleGuildRaid(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		// Example: with the selected weapon's item count at 1, a successful start leaves it at 0.
		if (GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
		{
			cItemInfo item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
			if (item != null)
			{
				item.mCount = Mathf.Max(0, item.mCount - 1);
			}
		}

		LocalDefine.BattleStartData = res.ResultJson;

		cUserInfo user_info = GlobalData.Instance.UserInfo;

		user_info.mAp = (int)LocalDefine.BattleStartData["ap"];
		user_info.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// mSiegeInfo.Get must return an entry for the selected siege, because its stage_info_no is
	/// read without a null check before the screen is locked.
	/// </summary>
	void LoadGuildWar()
	{
		int siege_info_no = GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo;
		int stage_info_no = GameData.Instance.mSiegeInfo.Get(siege_info_no).stage_info_no;

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ((is_success) =>
			{
				if (is_success)
				{
				}
			});
	}

	/// <summary>
	/// Spends one of the selected weapon and stores the battle data. This handler leaves AP
	/// untouched.
	/// </summary>
	void ResultStartBattleGuildWar(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		if (GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
		{
			cItemInfo item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
			if (item != null)
			{
				item.mCount = Mathf.Max(0, item.mCount - 1);
			}
		}

		LocalDefine.BattleStartData = res.ResultJson;

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// Refuses to open when any party hero has no infinite-challenge HP left. Otherwise it opens
	/// the friend choice popup in infinite mode, and pressing start sends InfiniteChallengeStart
	/// for the user's current stage.
	/// </summary>
	void LoadInfiniteChallengeStartMenu()
	{
		//제한
		if (IsInfiniteChallengeRestriction() == true)
		{
			Popup.Show(DataString.Get("UI_TEXT_INFINITE_CHALLENGE_RESTRICTION_BATTLE_START"));
			return;
		}

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

		cCommandFriendChoice ui = obj.GetComponent<cCommandFriendChoice>();
		if (ui != null)
		{
			ui.setDataWithInfinite();
		}

		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, ui, true);

		ui.BattleStartCallback = (failed_callback) =>
		{
			ScreenLock.Instance.LockNetwork();
			
			// Assigned before InfiniteChallengeStart is sent. A failed request hands control back
			// to the popup through failed_callback, so it can recover instead of being left
			// waiting.
			Protocol.OnFinish = ((is_success) =>
			{
				if (is_success)
				{
					ui.StartGameAni(() =>
						{
							SceneChanger.LoadLevelPPL("BattleNormal");
						}
					);
				}
				else
				{
					if (failed_callback != null)
					{
						failed_callback();
					}
				}
			});

			int stage_info_no = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id;
			Protocol.InfiniteChallengeStart(stage_info_no, new tNetworkReceiver(this, ResultInfiniteChallengeStart, cNetworkManager.ERetryType.ForceRetry));
		};
	}

	/// <summary>
	/// Besides the usual error handling, status 402 gets extra steps after the player clicks OK.
	/// Success marks the challenge as in progress, then copies AP and gold from the response.
	/// </summary>
	void ResultInfiniteChallengeStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);

				// status is captured by the lambda, so the 402 check runs only after the player
				// clicks OK and after the queue has been given 0.
				if (status == 402)
				{
					ScreenLock.Instance.LockNetwork();

					Protocol.OnFinish = ((is_success) =>
						{
							ScreenLock.Instance.UnLock();

							if (is_success)
							{
							}
						});
				}
			};
			return;
		}

		//진행중 상태 변경
		if (GlobalData.Instance.UserInfo.InfiniteChallengeInfo.status == 0)
		{
			GlobalData.Instance.UserInfo.InfiniteChallengeInfo.status = 1;
		}

		LocalDefine.BattleStartData = res.ResultJson;

		GlobalData.Instance.UserInfo.mAp = (int)LocalDefine.BattleStartData["ap"];
		GlobalData.Instance.UserInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];

		// Gold is optional in this response and is updated only when current_gold is present.
		if(((IDictionary)LocalDefine.BattleStartData).Contains("current_gold"))
			GlobalData.Instance.UserInfo.mGold = (int)LocalDefine.BattleStartData["current_gold"];

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// Checks the group returned by AccessGroupInfo and returns true at the first hero whose
	/// InfiniteChallengeHP is 0 or less. Slots whose hero number GetHero does not resolve are
	/// skipped, so an empty party returns false.
	/// </summary>
	bool IsInfiniteChallengeRestriction()
	{
		cUserInfo uinfo = GlobalData.Instance.UserInfo;
		cPlacementGroupManager.cGroupInfo ginfo = cPlacementGroupManager.Instance.AccessGroupInfo();

		// mHeroNos must have at least PARTY_HERO_COUNT entries. Example: HP values 120, 0, 80 stop
		// at the second slot and return true.
		for (int i = 0; i < LocalDefine.PARTY_HERO_COUNT; ++i)
		{
			var h = uinfo.GetHero(ginfo.mHeroNos[i]);
			if (h == null)
				continue;

			if (h.status.InfiniteChallengeHP <= 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Looks up the ordeal data for the current stage; it is read without a null check, so it must
	/// exist. A team that fails IsInfiniteOrdealRestrictWithTeam gets a message built from the
	/// restriction text and no popup.
	/// </summary>
	void LoadInfiniteOrdealStartMenu()
	{
		//제한
		DataFormInfiniteOrdeal ordeal_data = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
		if (LocalDefine.IsInfiniteOrdealRestrictWithTeam(ordeal_data.restriction, ordeal_data.restriction_count) == false)
		{
			Popup.Show(string.Format(DataString.Get("UI_TEXT_INFINITE_ORDEAL_RESTRICTION_COUNT"), LocalDefine.GetRestrictionTypeText(ordeal_data.restriction, ordeal_data.restriction_count)));
			return;
		}

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

		cCommandFriendChoice ui = obj.GetComponent<cCommandFriendChoice>();
		if (ui != null)
		{
			ui.setDataWithInfinite();
		}

		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, ui, true);

		// On start this sends the shop's server item index as the difficulty together with the
		// selected reward index. The completion handler is installed first, as in the challenge
		// path.
		ui.BattleStartCallback = (failed_callback) =>
			{
				ScreenLock.Instance.LockNetwork();

				Protocol.OnFinish = ((is_success) =>
					{
						if (is_success)
						{
							ui.StartGameAni(() =>
								{
									SceneChanger.LoadLevelPPL("BattleNormal");
								}
							);
						}
						else
						{
							if (failed_callback != null)
							{
								failed_callback();
							}
						}
					});

				int difficulty = GlobalData.Instance.InfiniteShopInfo.GetServerItemIndex();
				int reward_index = GlobalData.Instance.InfiniteShopInfo.SelectRewardIndex;
				Protocol.InfiniteOrdealStart(difficulty, reward_index, new tNetworkReceiver(this, ResultInfiniteOrdealStart, cNetworkManager.ERetryType.ForceRetry));
			};
	}

	/// <summary>
	/// Same flow as the infinite challenge handler minus the 402 branch and the status change:
	/// store the battle data, AP and charge time, and gold if present.
	/// </summary>
	void ResultInfiniteOrdealStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		LocalDefine.BattleStartData = res.ResultJson;

		GlobalData.Instance.UserInfo.mAp = (int)LocalDefine.BattleStartData["ap"];
		GlobalData.Instance.UserInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];

		if (((IDictionary)LocalDefine.BattleStartData).Contains("current_gold"))
			GlobalData.Instance.UserInfo.mGold = (int)LocalDefine.BattleStartData["current_gold"];

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// Opens the friend choice popup in new-land mode with argument 0. Its start callback has an
	/// empty body, so pressing start sends nothing from here.
	/// </summary>
	void LoadNewLandStartMenu()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

		cCommandFriendChoice ui = obj.GetComponent<cCommandFriendChoice>();
		if (ui != null)
		{
			ui.setDataWithNewLand(0);
		}

		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, ui, true);

		ui.BattleStartCallback = (failed_callback) =>
		{
		};
	}

	/// <summary>
	/// Read-only view of the recommend list; null until ResultFriendRecommendList has run.
	/// </summary>
	public cFriendInfo[] RecommendFriends { get { return mRecommendFriends; } }

	/// <summary>
	/// Returns false while lock menu 22 is locked, and true otherwise.
	/// </summary>
	bool IsShowFriendList()
	{
		if (cLockMenuManager.Instance.IsLock(22) == true)
			return false;

		return true;
	}

	void LoadNormalStartMenu()
	{
	}

	/// <summary>
	/// Chains two requests. It fetches recommended friends for the current stage's field_info_no
	/// with a count of 3, then on success LoadFriendList fetches the friend list if needed and
	/// shows the popup.
	/// </summary>
	void LoadRecommendFriendList(PopupBase.ResultHandler callback)
	{
		ScreenLock.Instance.LockNetwork();

		// This handler unlocks before LoadFriendList runs. LoadFriendList may assign
		// Protocol.OnFinish again from inside this handler, which this handler has already been
		// called for.
		Protocol.OnFinish = (is_success) =>
		{
			ScreenLock.Instance.UnLock();

			if (is_success)
			{
				LoadFriendList(callback);
			}
		};

		Protocol.RecommendFriendList(GlobalStageSetting.Instance().GetStage().field_info_no, 3, new tNetworkReceiver(this, ResultFriendRecommendList, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Returns true until tutorial 10226 is complete, and false from then on.
	/// </summary>
	bool IsFakeRecommendList()
	{
		//튜토리얼 추천 용병 목록 설정
		if (cTutorialManager.Instance.IsCompleteTutorial(10226) == false)
			return true;

		return false;
	}

	/// <summary>
	/// Handles the normal stage start. Status 411 removes the helper's leader hero from the friend
	/// list before the error popup appears. On success it stores the battle data and AP, updates
	/// gold only under macro auto-play, and records friend reuse timing for a real helper.
	/// </summary>
	void ResultStartBattleNormal(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			//이미 삭제된 친구

			if (res.Status == 411)
			{
				// Dereferences mHelperInfo and its LeaderHero without a null check, so a 411
				// response assumes a helper was chosen.
				GlobalData.Instance.UserInfo.RemoveFriend(GlobalData.Instance.mHelperInfo.LeaderHero.hero_no);
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		JsonData ResultJson = res.ResultJson;

		LocalDefine.BattleStartData = ResultJson;

		cUserInfo user_info = GlobalData.Instance.UserInfo;

		user_info.mAp = (int)ResultJson["ap"];
		user_info.mApUpdateTime = (int)ResultJson["ap_charge_dt"];

		// Gold is refreshed from the response only while macro auto-play is enabled and
		// current_gold is present.
		if (cMacroAutoPlay.Instance.mbEnabled && ((IDictionary)ResultJson).Contains("current_gold"))
		{
			user_info.mGold = (int)ResultJson["current_gold"];
		}

		if (GlobalData.Instance.mHelperInfo != null && GlobalData.Instance.mHelperInfo.is_real == true)
		{
			GlobalData.Instance.mHelperInfo.use_friend_left_sec = Util.ParseInt(ResultJson["left_friend_reuse_sec"]);
			// The current timestamp is stored under a key built from the helper's user number.
			cCustomPrefs.SetInt(PlayerPrefsString.GetMyFriendUpdateTime(GlobalData.Instance.mHelperInfo.mUserNo), cTime.ToTimestamp()); // 서버 동기화를 위하여
		}

		next_step_callback.Invoke(1);
	}

	bool IsEliteDungeon()
	{
		DataFormStage stage = GlobalStageSetting.Instance().GetStage();
		return LocalDefine.IsEliteStage(stage.type);
	}

	/// <summary>
	/// Builds the friend choice popup from the given array. Pressing start sends the normal battle
	/// start. On success it counts an elite-field play when the stage is elite, plays the start
	/// animation and then calls callback. On failure it calls the popup's failed_callback.
	/// </summary>
	void ShowFriendList(cFriendInfo[] friends, PopupBase.ResultHandler callback)
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

		cCommandFriendChoice ui = obj.GetComponent<cCommandFriendChoice>();
		ui.setData(friends);

		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, ui, true);

		ui.BattleStartCallback = (failed_callback) =>
			{
				this.SendBattleStartNormal((is_success) =>
					{
						if (is_success)
						{
							// The elite play count is raised only after the server accepted the
							// start, so a failed start does not use up a play.
							if (IsEliteDungeon())
							{
								GlobalData.Instance.SpecialField.AddUseEliteFieldPlayCount(GlobalStageSetting.Instance().GetStage().stage_info_no);
							}

							ui.StartGameAni(
								() =>
								{
									if (callback != null)
										callback();
								}
							);
						}
					else
					{
						if (failed_callback != null)
						{
							failed_callback();
						}
					}
					});
			};
	}

	/// <summary>
	/// Works out the helper fields and sends BattleStartNormal. The completion handler unlocks the
	/// screen and passes the success flag on to callback.
	/// </summary>
	void SendBattleStartNormal(PopupBase.ResultHandlerBool callback)
	{
		int friend_userno = 0;
		bool isRecommend = false;
		// Only a real helper supplies a user number and the recommend flag. For a fake helper
		// friend_userno stays 0 and isRecommend stays false.
		if (GlobalData.Instance.mHelperInfo != null && GlobalData.Instance.mHelperInfo.is_real == true)
		{
			friend_userno = GlobalData.Instance.mHelperInfo.mUserNo;
			isRecommend = GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.Recommend ? true : false;
		}

		// True whenever any helper is set, fake or real. Example: a fake helper sends
		// friend_userno 0, isRecommend false and IsFriend true.
		bool IsFriend = false;
		if (GlobalData.Instance.mHelperInfo != null)
		{
			IsFriend = true;
		}

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ((is_success) =>
			{
				ScreenLock.Instance.UnLock();

				if (callback != null)
					callback(is_success);
			});
		// Both party arrays are built with includeDead true, so dead heroes are still sent in
		// their positions.
		Protocol.BattleStartNormal(
			GlobalStageSetting.Instance().GetStage().stage_info_no,
			GetPartyInfo(true),
			GetItemInfo(),
			friend_userno,
			isRecommend,
			IsFriend,
			GetPartyInfoNo(true),
			new tNetworkReceiver(this, ResultStartBattleNormal, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Returns six ints: five positions preset to -1 and a last entry preset to 0. Each Normal-type
	/// hero from the current placement is written at the index that GetHeroPositionBySequence gives
	/// for its (i, j) cell. Null, non-Normal and, when includeDead is false, dead heroes are
	/// skipped. Two heroes mapped to the same index leave the later one.
	/// </summary>
	protected int[] GetPartyInfo(bool includeDead)
	{
		int[] party_info = new int[]{ -1, -1, -1, -1, -1, 0 };

		// Must run before GetLocations so the locations reflect the current group and not a
		// placement left over from earlier.
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());

		List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();
		for (int i = 0; i < locations.Count; ++i)
		{
			if (locations[i].Hero == null)
				continue;

			if (locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal)
				continue;

			//살아 있는지 체크

			if (includeDead == false && locations[i].Hero.IsDead == true)
				continue;

			int pos = LocalDefine.GetHeroPositionBySequence(locations[i].i, locations[i].j);
			party_info[pos] = locations[i].Hero.hero_no;
		}

		return party_info;
	}

	/// <summary>
	/// Uses the same filters as GetPartyInfo but returns hero_info_no values in location order,
	/// with no -1 padding. Three eligible heroes give an array of length 3.
	/// </summary>
	protected int[] GetPartyInfoNo(bool includeDead)
	{
		List<int> party_info = new List<int>();

		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());

		List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();
		for (int i = 0; i < locations.Count; ++i)
		{
			if (locations[i].Hero == null)
				continue;

			if (locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal)
				continue;

			//살아 있는지 체크

			if (includeDead == false && locations[i].Hero.IsDead == true)
				continue;
            party_info.Add(locations[i].Hero.hero_info_no);
		}

		return party_info.ToArray();
	}

	/// <summary>
	/// Returns a new array of six zeros.
	/// </summary>
	int[] GetItemInfo()
	{
		int[] item_infos = new int[6];
		
		return item_infos;
	}

	/// <summary>
	/// Builds one cFriendInfo per entry of the list in the response. When an entry's leader
	/// mercenary has no hero data, the slot number and a fixed info id are used in its place. Fake
	/// friends, where is_real is 0 or missing, get their level and exp from the stage's field
	/// instead of the response. Entries whose hero data still cannot be found stay null in
	/// mRecommendFriends.
	/// </summary>
	void ResultFriendRecommendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		JsonData json = res.ResultJson["list"];

		int count = json.Count;
		// Sized to the full response count before filtering, so a skipped entry leaves a null gap
		// at its index instead of shortening the array.
		mRecommendFriends = new cFriendInfo[count];
		for (int i = 0; i < count; i++)
		{
			int user_no = (int)json[i]["user_no"];
			string nick = (string)json[i]["nick_name"];
			string thumbnail = (string)json[i]["thumbnail"];

			int leader_hero_no = (int)json[i]["hero_no"];

			int leader_hero_info_no = (int)json[i]["hero_info_no"];
			int leader_lord_level = (int)json[i]["level"];

			int leader_mercenary_no = (int)json[i]["leader_mercenary_no"];
			int leader_mercenary_info_no = Util.ParseInt(json[i]["leader_mercenary_info_no"]);
			int leader_mercenary_exp = (int)json[i]["leader_mercenary_exp"];
			int leader_mercenary_level = (int)json[i]["leader_mercenary_level"];
			int leader_mercenary_strengthen = 0;
			if (((IDictionary)json[i]).Contains("leader_mercenary_strengthen"))
				leader_mercenary_strengthen = Util.ParseInt(json[i]["leader_mercenary_strengthen"]);

			// Defaults to 0 when the key is missing, so such an entry is treated as FakeFriend
			// below.
			int is_real = 0; // 가짜 친구인지 식별하기 위한 1/0
			if (((IDictionary)json[i]).Contains("is_real"))
			{
				is_real = (int)json[i]["is_real"];
			}

			DataFormHero data_leader_mercenary = GameData.Instance.mHeros.GetHero(leader_mercenary_info_no);
			if (data_leader_mercenary == null)
			{
				// The replacement number is the index plus one, and the info id depends on the
				// index. Example: index 1 becomes mercenary 2 with info 1015, index 0 gets 1004,
				// and index 4 becomes 5 with the default 1108.
				leader_mercenary_no = i + 1;

				leader_mercenary_info_no = 1108;
				switch (i)
				{
					case 0:
						leader_mercenary_info_no = 1004;
						break;
					case 1:
						leader_mercenary_info_no = 1015;
						break;
					case 2:
						break;
				}
			}

			// Looked up again because the id may have just been replaced. If even the replacement
			// id has no hero data, the entry is skipped.
			data_leader_mercenary = GameData.Instance.mHeros.GetHero(leader_mercenary_info_no);
			if (data_leader_mercenary != null)
			{
				//리더 영웅 정보를 생성

				cFriendInfo friend_info = new cFriendInfo();
				// Any non-zero is_real counts as Recommend; only 0 gives FakeFriend.
				friend_info.mFriendType = is_real == 0 ? cFriendInfo.EFriendType.FakeFriend : cFriendInfo.EFriendType.Recommend;

				{
					if (friend_info.mFriendType == cFriendInfo.EFriendType.FakeFriend)
					{
						// The fake level is capped by the hero's maxLv and then drives the exp.
						// Example: a field level of 30 with maxLv 25 gives 25. The same variable
						// also becomes the lord level below.
						leader_lord_level = Mathf.Min(LocalDefine.GetFakeFriendLeaderHeroLevel(GlobalStageSetting.Instance().GetStage().field_info_no), data_leader_mercenary.maxLv);

						leader_mercenary_exp = LocalDefine.GetHeroExpWithRate(leader_lord_level, data_leader_mercenary.levelUpExpRate);
					}
				}

				friend_info.mNick = nick;
				friend_info.thumbnail = thumbnail;
				friend_info.mCurrentLordNo = leader_hero_no;
				// For fake friends leader_lord_level was overwritten above, so the lord gets the
				// capped hero level and not the level from the response.
				friend_info.LordInfo = new cLordInfo(leader_hero_info_no, leader_lord_level);
				friend_info.setFriendUserNo(user_no);

				cHeroInfo leader = new cHeroInfo(leader_mercenary_no, data_leader_mercenary);
				leader.HeroType = cHeroInfo.EHeroType.Friend;
				leader.LevelInfo.Exp = leader_mercenary_exp;
				leader.status.HP = leader.status.MAX_HP;
				leader.UpgradeLevelInfo.mCurrStrengthenLevel = leader_mercenary_strengthen;
				// The lookup gets strengthen minus one, so a strengthen of 0 passes -1.
				leader.UpgradeLevelInfo.mCurrStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(leader_mercenary_strengthen - 1, leader.hero_data.strengthen_exp_rate, leader.hero_data.grade);
				// Only the part above the default maximum counts as limit breaks. Example:
				// strengthen 7 with a default maximum of 5 gives 2, and strengthen 5 or less
				// leaves LimitBreakCount unchanged.
				if (leader_mercenary_strengthen - leader.LevelInfo.DefaultMaxStrengthenLevel > 0)
				{
					leader.LevelInfo.LimitBreakCount = leader_mercenary_strengthen - leader.LevelInfo.DefaultMaxStrengthenLevel;
				}
				//사용자 레벨에 따른 슬롯은 서버에서 진행되므로 이곳에서는 셋팅 안함

				friend_info.LeaderHero = leader;

				mRecommendFriends[i] = friend_info;
			}
		}

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// Fetches the friend list only if UserInfo has none yet, and otherwise shows the popup right
	/// away. The popup always receives mRecommendFriends; the fetched friends go into UserInfo
	/// through readFriends.
	/// </summary>
	void LoadFriendList(PopupBase.ResultHandler callback)
	{
		cUserInfo user_info = GlobalData.Instance.UserInfo;

		if (user_info.friends == null)
		{
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (is_success) =>
			{
				ScreenLock.Instance.UnLock();

				if (is_success)
				{
					// Runs only after the friend list request succeeded, once the screen is
					// unlocked.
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

	void ResultFriendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		// Parsing of the friend list is left to UserInfo.readFriends, which receives the whole
		// result.
		GlobalData.Instance.UserInfo.readFriends(res);

		next_step_callback.Invoke(1);
	}



	/// <summary>
	/// Locks the screen and installs a handler that loads the battle scene on success.
	/// </summary>
	public void QueryPlunderStart()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ((is_success) =>
		{
			if (is_success)
			{
				SceneChanger.LoadLevelPPL("BattleNormal");
			}
		});
	}

	/// <summary>
	/// On success it clears the previous battle reward, records the battle number and then stores
	/// the start data. It reads AP from current_ap, not the ap key the other handlers use.
	/// </summary>
	void ResultPlunderStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		MetaData.ClearBattleReward();

		cUserInfo user_info = GlobalData.Instance.UserInfo;

		JsonData json = res.ResultJson;

		// battle_no is cast as a string; a missing or non-string value fails here, before the
		// later fields are read.
		GlobalData.Instance.BattleNo = (string)json["battle_no"];
		user_info.mAp = (int)json["current_ap"];
		user_info.mApUpdateTime = (int)json["ap_charge_dt"];

		LocalDefine.BattleStartData = res.ResultJson;

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// Sends the start request for the death note sequence held by cPlunderManager. The completion
	/// handler only unlocks the screen.
	/// </summary>
	public void QueryPlunderForDeathNoteStart()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ((is_success) =>
		{
			ScreenLock.Instance.UnLock();

			if (is_success)
			{
			}
		});

		Protocol.PlunderForDeathNoteStart(cPlunderManager.Instance.DeathNoteSeq, new tNetworkReceiver(this, ResultPlunderForDeathNoteStart, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Does the same work as ResultPlunderStart but loads the battle scene itself, before reporting
	/// 1 to the queue, since its completion handler does not.
	/// </summary>
	void ResultPlunderForDeathNoteStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback.Invoke(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback.Invoke(0);
			};
			return;
		}

		MetaData.ClearBattleReward();

		cUserInfo user_info = GlobalData.Instance.UserInfo;

		JsonData json = res.ResultJson;

		GlobalData.Instance.BattleNo = (string)json["battle_no"];
		user_info.mAp = (int)json["current_ap"];
		user_info.mApUpdateTime = (int)json["ap_charge_dt"];

		LocalDefine.BattleStartData = res.ResultJson;

		SceneChanger.LoadLevelPPL("BattleNormal");

		next_step_callback.Invoke(1);
	}

	/// <summary>
	/// Holds a touch lock without an image until WaitFrameDrop's callback runs, then unlocks and
	/// calls CreateFinished. It builds the currency bar for the current save type and wires the
	/// bar's favorite callback so leaving through it saves the parties first.
	/// </summary>
	public override void Start()
	{
		base.Start();

		ScreenLock.Instance.LockWithoutImg();

		LocalDefine.WaitFrameDrop(() =>
			{
				ScreenLock.Instance.UnLock();
				CreateFinished();
			});

		// The honor/AP bar is created first, and for GuildStruggle_Attack it is created again with
		// point and struggle AP types; tInfo keeps the second result.
		GameObject tInfo = Util.makeTopAdd(TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

		if (mCurrSaveType == cUIHeroManagementController.EPartySaveType.GuildStruggle_Attack)
		{
			tInfo = Util.makeTopAdd(TopAddInfo, MoneyCostType.OKSAE_POINT, true, true, MoneyCostType.STRUGGLE_BATTLE_AP);
		}

		if (tInfo != null)
		{
			tInfo.transform.localScale = Vector3.one;

			cTopAddInfo comp = tInfo.GetComponent<cTopAddInfo>();

			// Under Normal, the navigation callback runs only if the server save succeeds. The
			// other two listed types close and continue immediately. A save type not listed in the
			// switch never calls callback.
			comp.PrevGotoFavoriteCallback = (callback) =>
			{
				switch (mCurrSaveType)
				{
					case cUIHeroManagementController.EPartySaveType.Normal:
						{
							HeroManagementController.SetPartyAll(mCurrSaveType, (is_success) =>
								{
									if (is_success && callback != null)
									{
										callback();
									}
								});
						}
						break;

					case cUIHeroManagementController.EPartySaveType.EventPVP:
						{
							CloseEventPVPSetting();
							if (callback != null)
							{
								callback();
							}
						}
						break;

					case cUIHeroManagementController.EPartySaveType.GuildStruggle_Attack:
						{
							CloseGuildStruggleAttackSetting();
							if (callback != null)
							{
								callback();
							}
						}
						break;
				}
			};
		}
	}

	/// <summary>
	/// Returns without work while the popup is inactive. Otherwise it rebuilds the team view and
	/// reloads every user hero, so changes made while another screen was on top show up.
	/// </summary>
	override protected void onResume()
	{
		base.onResume();

		if (gameObject.activeInHierarchy == false)
			return;

		HeroManagementController.BuildTeamUI();

		HeroManagementController.HeroListUI.SetData(GlobalData.Instance.UserInfo.GetAllHeros());
		HeroManagementController.HeroListUI.RefreshList();
	}

	/// <summary>
	/// Passes the data to the controller and routes its party errors to PartyErrorCallback.
	/// </summary>
	public void SetData(cUIHeroManagementController.tHeroManagementGroupData.EType current_group_type, int current_group_index,
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data,
		List<cHeroInfo> hero_list)
	{
		// The Mission entry holds four groups (see MakePartyDataWithMission), so indexes 4 and
		// above fall back to the first. Example: index 5 becomes 0.
		if (current_group_type == cUIHeroManagementController.tHeroManagementGroupData.EType.Mission && current_group_index >= 4)
			current_group_index = 0;

		HeroManagementController.SetData(current_group_type, current_group_index, group_data, hero_list);

		HeroManagementController.PartyErrorCallback = () =>
		{
			if (PartyErrorCallback != null)
				PartyErrorCallback();
		};
	}

    /// <summary>
    /// Makes FixedUpdate request the close only once, even though the land check keeps running
    /// every physics step.
    /// </summary>
    bool mLostLandCloseRequested = false;

    void FixedUpdate()
    {
        // Runs every physics step; if the land shown in the current group is gone (for example
        // lost while the popup is open), the popup closes itself once.
        if (HeroManagementController.CurrentGroupType == cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand)
        {
            if (mLostLandCloseRequested == false && cNewLandManager.Instance.IsNullLandPosition(HeroManagementController.CurrentGroupIndex))
            {
                mLostLandCloseRequested = true;
                ClosePopup();
            }
        }
    }

	/// <summary>
	/// Writes user prefs before any save path runs. The Normal path closes only after SetPartyAll
	/// reports success, so a failed save leaves the popup open. A save type not listed in the
	/// switch does not reach base.ClosePopup from here.
	/// </summary>
	public override void ClosePopup()
	{
		cCustomPrefs.Save_UserData();

		switch (mCurrSaveType)
		{
			case cUIHeroManagementController.EPartySaveType.Normal:
				{
					CloseNormalSetting();
				}
				break;

			case cUIHeroManagementController.EPartySaveType.EventPVP:
				{
					CloseEventPVPSetting();
				}
				break;

			case cUIHeroManagementController.EPartySaveType.GuildStruggle_Attack:
				{
					CloseGuildStruggleAttackSetting();
				}
				break;
		}
	}

	/// <summary>
	/// base.ClosePopup and the optional callback run only inside the success branch of SetPartyAll.
	/// </summary>
	void CloseNormalSetting(PopupBase.ResultHandler callback = null)
	{
		HeroManagementController.SetPartyAll(mCurrSaveType, (is_success) =>
			{
				if (is_success)
				{
					base.ClosePopup();

					if (callback != null)
						callback();
				}
			});
	}

	/// <summary>
	/// Saves locally only when the EventPVP group changed, then flags the event manager. The popup
	/// is closed in either case.
	/// </summary>
	void CloseEventPVPSetting()
	{
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementResultData> result_datas = HeroManagementController.IsChangeGroup();
		if (IsChangeEventPVPParty() == true)
		{
			cUIHeroManagementController.tHeroManagementResultData[] savedata = new cUIHeroManagementController.tHeroManagementResultData[result_datas.Count];

			int index = 0;
			// Copies the changed groups into an array in the order the dictionary enumerates them,
			// including groups other than EventPVP if IsChangeGroup returned them.
			foreach (var item in result_datas)
			{
				savedata[index++] = item.Value;
			}

			HeroManagementController.SavePartyLocal(savedata);

			cEventPVPManager.Instance.SetChangeParty(true);
		}

		base.ClosePopup();
	}

	/// <summary>
	/// Same as the EventPVP close, but with no manager flag afterwards.
	/// </summary>
	void CloseGuildStruggleAttackSetting()
	{
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementResultData> result_datas = HeroManagementController.IsChangeGroup();
		if (IsChangeGuildStruggleAttackParty() == true)
		{
			cUIHeroManagementController.tHeroManagementResultData[] savedata = new cUIHeroManagementController.tHeroManagementResultData[result_datas.Count];

			int index = 0;
			foreach (var item in result_datas)
			{
				savedata[index++] = item.Value;
			}

			HeroManagementController.SavePartyLocal(savedata);
		}

		base.ClosePopup();
	}

	/// <summary>
	/// Asks the controller for changed groups and calls MakePartyList for the EventPVP type only.
	/// It returns true when that array is non-empty, so a result with no changes gives false.
	/// IsChangeGroup is called once here and once again by the caller.
	/// </summary>
	bool IsChangeEventPVPParty()
	{
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementResultData> result_datas = HeroManagementController.IsChangeGroup();
		List<cUIHeroManagementController.tHeroManagementGroupData.EType> groups = new List<cUIHeroManagementController.tHeroManagementGroupData.EType>();

		groups.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP);

		List<int[][][]> partyList = new List<int[][][]>();
		for (int i = 0; i < groups.Count; i++)
		{
			partyList.Add(HeroManagementController.MakePartyList(result_datas, groups[i]));
		}

		bool is_change_group = false;

		for (int i = 0; i < partyList.Count; i++)
		{
			if (partyList[i].Length > 0)
			{
				is_change_group = true;
				break;
			}
		}

		return is_change_group;
	}

	/// <summary>
	/// Same test as IsChangeEventPVPParty, for the GuildStruggle_Attack group only.
	/// </summary>
	bool IsChangeGuildStruggleAttackParty()
	{
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementResultData> result_datas = HeroManagementController.IsChangeGroup();
		List<cUIHeroManagementController.tHeroManagementGroupData.EType> groups = new List<cUIHeroManagementController.tHeroManagementGroupData.EType>();

		groups.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack);

		List<int[][][]> partyList = new List<int[][][]>();
		for (int i = 0; i < groups.Count; i++)
		{
			partyList.Add(HeroManagementController.MakePartyList(result_datas, groups[i]));
		}

		bool is_change_group = false;

		for (int i = 0; i < partyList.Count; i++)
		{
			if (partyList[i].Length > 0)
			{
				is_change_group = true;
				break;
			}
		}

		return is_change_group;
	}

	/// <summary>
	/// Sets the save type before creating the popup, so Start and ClosePopup see
	/// GuildStruggle_Attack. Only the attack group is built, and it is selected at index 0.
	/// </summary>
	public static cUIHeroManagement MakeHeroManagementByGuildStruggleAttack()
	{
		SetCurrSaveType(cUIHeroManagementController.EPartySaveType.GuildStruggle_Attack);
		cAutoSellAndRegisterManager.Instance.SetHeroSellType(cAutoSellAndRegisterManager.EHeroSellType.Normal);

		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> party_dict = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		MakePartyDataWithGuildStruggleAttack(party_dict);

		List<cHeroInfo> heroes = GlobalData.Instance.UserInfo.GetAllHeros();

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroManagement");
		// A null parent makes AddChild create the popup without a parent, and its local position
		// is then reset to zero.
		GameObject obj = NGUITools.AddChild(null as GameObject, prefab);
		obj.transform.localPosition = Vector3.zero;
		cUIHeroManagement ui = obj.GetComponent<cUIHeroManagement>();
		ui.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack, 0, party_dict, heroes);

		return ui;
	}

	/// <summary>
	/// Same steps as the guild struggle factory, but with the EventPVP save type and only the
	/// EventPVP group.
	/// </summary>
	public static cUIHeroManagement MakeHeroManagementByEventPVP()
	{
		SetCurrSaveType(cUIHeroManagementController.EPartySaveType.EventPVP);
		cAutoSellAndRegisterManager.Instance.SetHeroSellType(cAutoSellAndRegisterManager.EHeroSellType.Normal);

		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> party_dict = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		MakePartyDataWithEventPVP(party_dict);

		List<cHeroInfo> heroes = GlobalData.Instance.UserInfo.GetAllHeros();

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroManagement");
		GameObject obj = NGUITools.AddChild(null as GameObject, prefab);
		obj.transform.localPosition = Vector3.zero;
		cUIHeroManagement ui = obj.GetComponent<cUIHeroManagement>();
		ui.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP, 0, party_dict, heroes);

		return ui;
	}

    /// <summary>
    /// Uses the Normal save type without changing the hero sell type. It builds the temporary
    /// new-land group and no guild struggle space groups, and opens on the temporary group.
    /// </summary>
    public static cUIHeroManagement MakeHeroManagementByNewLandTemporary()
    {
        SetCurrSaveType(cUIHeroManagementController.EPartySaveType.Normal);

		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> party_dict = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		MakePartyDataWithMission(party_dict);
		MakePartyDataWithSocial(party_dict);
		MakePartyDataWithNewLand(party_dict);
        MakePartyDataWithNewLandTemporary(party_dict);
        MakePartyDataWithInfiniteOrdeal(party_dict);
        MakePartyDataWithInfiniteChallenge(party_dict);

		List<cHeroInfo> heroes = GlobalData.Instance.UserInfo.GetAllHeros();

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroManagement");
		GameObject obj = NGUITools.AddChild(null as GameObject, prefab);
		obj.transform.localPosition = Vector3.zero;
		cUIHeroManagement ui = obj.GetComponent<cUIHeroManagement>();
        ui.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand_Temporary, 0, party_dict, heroes);

        return ui;
    }

	/// <summary>
	/// Builds six group kinds and opens on the given group and index. The group should be one of
	/// these six, since SetData receives only them. Mission indexes 4 and above are reset to 0 by
	/// SetData.
	/// </summary>
	public static cUIHeroManagement MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType group, int group_index = 0)
	{
		SetCurrSaveType(cUIHeroManagementController.EPartySaveType.Normal);
		cAutoSellAndRegisterManager.Instance.SetHeroSellType(cAutoSellAndRegisterManager.EHeroSellType.Normal);

		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> party_dict = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		MakePartyDataWithMission(party_dict);
		MakePartyDataWithSocial(party_dict);
        MakePartyDataWithNewLand(party_dict);
        MakePartyDataWithInfiniteOrdeal(party_dict);
        MakePartyDataWithInfiniteChallenge(party_dict);
        MakePartyDataWithGuildStruggleSpace(party_dict);

		List<cHeroInfo> heroes = GlobalData.Instance.UserInfo.GetAllHeros();

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroManagement");
		GameObject obj = NGUITools.AddChild(null as GameObject, prefab);
		obj.transform.localPosition = Vector3.zero;
		cUIHeroManagement ui = obj.GetComponent<cUIHeroManagement>();
		ui.SetData(group, group_index, party_dict, heroes);

		return ui;
	}

	/// <summary>
	/// Adds four Mission groups, GROUP_1 to GROUP_4, in that order, so group index n shows
	/// GROUP_(n+1). Dictionary.Add throws if the key is already present, so each MakePartyDataWith
	/// method can be called only once per dictionary.
	/// </summary>
	public static void MakePartyDataWithMission(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict)
	{
		cPlacementGroupManager.cGroupInfo missionGroup1 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_1);
		cPlacementGroupManager.cGroupInfo missionGroup2 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_2);
		cPlacementGroupManager.cGroupInfo missionGroup3 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_3);
		cPlacementGroupManager.cGroupInfo missionGroup4 = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_4);

		cUIHeroManagementController.tHeroManagementGroupData data_mission1 = new cUIHeroManagementController.tHeroManagementGroupData(
			cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GROUP_1, missionGroup1.mHeroNos, missionGroup1.mLeaderHeroNo, missionGroup1.mTalentSection);

		cUIHeroManagementController.tHeroManagementGroupData data_mission2 = new cUIHeroManagementController.tHeroManagementGroupData(
			cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GROUP_2, missionGroup2.mHeroNos, missionGroup2.mLeaderHeroNo, missionGroup2.mTalentSection);

		cUIHeroManagementController.tHeroManagementGroupData data_mission3 = new cUIHeroManagementController.tHeroManagementGroupData(
			cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GROUP_3, missionGroup3.mHeroNos, missionGroup3.mLeaderHeroNo, missionGroup3.mTalentSection);

		cUIHeroManagementController.tHeroManagementGroupData data_mission4 = new cUIHeroManagementController.tHeroManagementGroupData(
			cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GROUP_4, missionGroup4.mHeroNos, missionGroup4.mLeaderHeroNo, missionGroup4.mTalentSection);
		
		dict.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, new cUIHeroManagementController.tHeroManagementGroupData[] { data_mission1, data_mission2, data_mission3, data_mission4 });
	}

	public static void MakePartyDataWithSocial(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict)
	{
		cPlacementGroupManager.cGroupInfo placeMentGroup = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.SOCIAL_GROUP);

		cUIHeroManagementController.tHeroManagementGroupData data_placeMentGroup = new cUIHeroManagementController.tHeroManagementGroupData(
	        cUIHeroManagementController.tHeroManagementGroupData.EType.Social, cPlacementGroupManager.SOCIAL_GROUP, placeMentGroup.mHeroNos, placeMentGroup.mLeaderHeroNo, placeMentGroup.mTalentSection);

		dict.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.Social, new cUIHeroManagementController.tHeroManagementGroupData[] { data_placeMentGroup });
	}

	/// <summary>
	/// Places each owned land's party at the array index given by its land_position. Lands with a
	/// negative position are skipped, and a position of 5 or more would fall outside the five-entry
	/// array. Unused indexes are then filled with a dummy group.
	/// </summary>
	public static void MakePartyDataWithNewLand(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict)
	{
		cNewLandManager manager = cNewLandManager.Instance;
		List<tNewLandInfo> lands = manager.GetMyLandList();

        cUIHeroManagementController.tHeroManagementGroupData[] data_land = new cUIHeroManagementController.tHeroManagementGroupData[5];

		for (int i = 0; i < lands.Count; ++i)
		{
			// Skipping lands with a negative position keeps them out of the indexed array.
			if (lands[i].land_position < 0)
				continue;

			int land_seq = lands[i].land_seq;
			List<tNewLandPostingHeroInfo> party_list = manager.GetMyPostingHeroWithLandSeq(land_seq);
			//hero_nos 다정보를 채워야 한다.
			int[] hero_nos = new int[LocalDefine.PARTY_HERO_COUNT] { -1, -1, -1, -1, -1 };
			int leader_hero_no = -1;

			int talent_section = lands[i].talent_section;
			for (int p = 0; p < party_list.Count; ++p)
			{
				// slot_no indexes the five-slot array directly, so it must be below
				// PARTY_HERO_COUNT. When several entries have is_leader 1, the last one becomes
				// the leader.
				hero_nos[party_list[p].slot_no] = party_list[p].hero_no;
				if (party_list[p].is_leader == 1)
					leader_hero_no = party_list[p].hero_no;
			}

			cUIHeroManagementController.tHeroManagementGroupData party = new cUIHeroManagementController.tHeroManagementGroupData(
				cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand, land_seq, hero_nos, leader_hero_no, talent_section);

            data_land[lands[i].land_position] = party;
		}

        // A C# array initializer must match a constant size, so PARTY_HERO_COUNT is a compile-time
        // constant equal to 5 wherever this pattern appears.
        int[] dummy_hero_nos = new int[LocalDefine.PARTY_HERO_COUNT] { -1, -1, -1, -1, -1 };
        cUIHeroManagementController.tHeroManagementGroupData dummy_party = new cUIHeroManagementController.tHeroManagementGroupData(
            cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand, -1, dummy_hero_nos, -1, 2);

        // Every empty index gets the same dummy instance, with id -1, no heroes, no leader and
        // talent section 2. Example: lands at positions 0 and 3 leave indexes 1, 2 and 4 sharing
        // one object.
        for (int i = 0; i < 5; ++i)
        {
            if (data_land[i] == null)
            {
                data_land[i] = dummy_party;
            }
        }

        dict.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand, data_land);
	}

    /// <summary>
    /// Always adds a one-element array. With no current temporary land it holds an empty group with
    /// id -1; otherwise it holds the land's posted heroes. The talent section is 2 in both cases.
    /// </summary>
    public static void MakePartyDataWithNewLandTemporary(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict)
    {
        cNewLandManager manager = cNewLandManager.Instance;

        cUIHeroManagementController.tHeroManagementGroupData[] data_land = new cUIHeroManagementController.tHeroManagementGroupData[1];

        tNewLandInfo land = manager.GetCurrentTemporaryLand();
        if (land == null)
        {
            int[] hero_nos = new int[LocalDefine.PARTY_HERO_COUNT] { -1, -1, -1, -1, -1 };
            cUIHeroManagementController.tHeroManagementGroupData party = new cUIHeroManagementController.tHeroManagementGroupData(
                cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand_Temporary, -1, hero_nos, -1, 2);

            data_land[0] = party;
        }
        else
        {
            int land_seq = land.land_seq;
            List<tNewLandPostingHeroInfo> party_list = manager.GetMyPostingHeroWithLandSeq(land_seq);
            //hero_nos 다정보를 채워야 한다.
            int[] hero_nos = new int[LocalDefine.PARTY_HERO_COUNT] { -1, -1, -1, -1, -1 };
            int leader_hero_no = -1;

            for (int p = 0; p < party_list.Count; ++p)
            {
                // Same slot-to-hero mapping as the owned lands: slot_no indexes the five entries,
                // and the last is_leader entry wins.
                hero_nos[party_list[p].slot_no] = party_list[p].hero_no;
                if (party_list[p].is_leader == 1)
                    leader_hero_no = party_list[p].hero_no;
            }

            cUIHeroManagementController.tHeroManagementGroupData party = new cUIHeroManagementController.tHeroManagementGroupData(
                cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand_Temporary, land_seq, hero_nos, leader_hero_no, 2);

            data_land[0] = party;
        }

        dict.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand_Temporary, data_land);
    }

    public static void MakePartyDataWithInfiniteOrdeal(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict)
    {
        cPlacementGroupManager.cGroupInfo placeMentGroup = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.INFINITE_ORDEAL_1);

        cUIHeroManagementController.tHeroManagementGroupData data_placeMentGroup = new cUIHeroManagementController.tHeroManagementGroupData(
            cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal, cPlacementGroupManager.INFINITE_ORDEAL_1, placeMentGroup.mHeroNos, placeMentGroup.mLeaderHeroNo, placeMentGroup.mTalentSection);

        dict.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal, new cUIHeroManagementController.tHeroManagementGroupData[] { data_placeMentGroup });
    }

    public static void MakePartyDataWithInfiniteChallenge(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict)
    {
        cPlacementGroupManager.cGroupInfo placeMentGroup = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.INFINITE_CHALLENGE_1);

        cUIHeroManagementController.tHeroManagementGroupData data_placeMentGroup = new cUIHeroManagementController.tHeroManagementGroupData(
            cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge, cPlacementGroupManager.INFINITE_CHALLENGE_1, placeMentGroup.mHeroNos, placeMentGroup.mLeaderHeroNo, placeMentGroup.mTalentSection);

        dict.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge, new cUIHeroManagementController.tHeroManagementGroupData[] { data_placeMentGroup });
    }

    /// <summary>
    /// Builds the single party of the current event season from its slot data, using mercenary_no
    /// as the hero number. The current season number serves as the group id, and the talent section
    /// is fixed at 2.
    /// </summary>
    public static void MakePartyDataWithEventPVP(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict)
    {
        List<tEventPVPParty.tEventPartyData> datas = cEventPVPManager.Instance.EventPVPParty.GetEventParty(cEventPVPManager.Instance.CurrEventPVPSeq);
        int[] hero_nos = new int[LocalDefine.PARTY_HERO_COUNT] { -1, -1, -1, -1, -1 };
        //hero_nos 다정보를 채워야 한다.
        int leader_hero_no = -1;

        // With no data for the season, all five slots stay -1 and the leader stays -1.
        if (datas != null)
        {
            for (int i = 0; i < datas.Count; ++i)
            {
                hero_nos[datas[i].slot_no] = datas[i].mercenary_no;
                if (datas[i].is_leader == 1)
                    leader_hero_no = datas[i].mercenary_no;
            }
        }

        cUIHeroManagementController.tHeroManagementGroupData data_pvp = new cUIHeroManagementController.tHeroManagementGroupData(
            cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP, cEventPVPManager.Instance.CurrEventPVPSeq, hero_nos, leader_hero_no, 2);

        dict.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP, new cUIHeroManagementController.tHeroManagementGroupData[] { data_pvp });
    }

	/// <summary>
	/// Builds the single attack party from the guild struggle manager. It uses the group id 999 and
	/// reads the talent section from prefs, defaulting to 0 when nothing was stored.
	/// </summary>
	public static void MakePartyDataWithGuildStruggleAttack(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict)
	{
		List<tStruggleMercenaryData> attack_datas = cGuildStruggleManager.Instance.MyAttackParty.hero_list;
		int[] hero_nos = new int[LocalDefine.PARTY_HERO_COUNT] { -1, -1, -1, -1, -1 };
		//hero_nos 다정보를 채워야 한다.
		int leader_hero_no = -1;

		if (attack_datas != null)
		{
			for (int i = 0; i < attack_datas.Count; ++i)
			{
				hero_nos[attack_datas[i].slot_no] = attack_datas[i].mercenary_no;
				if (attack_datas[i].is_leader == 1)
					leader_hero_no = attack_datas[i].mercenary_no;
			}
		}

		int talent_section = cCustomPrefs.GetInt(PlayerPrefsString.GetTalentSection(), 0);

		cUIHeroManagementController.tHeroManagementGroupData data_attack = new cUIHeroManagementController.tHeroManagementGroupData(
			cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack,
			999, hero_nos, leader_hero_no, talent_section);

		dict.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack, new cUIHeroManagementController.tHeroManagementGroupData[] { data_attack });
	}

	public static void MakePartyDataWithGuildStruggleSpace(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dict)
	{
		List<tGuildStruggleMyInfo.tSpacePartyData> space_datas = cGuildStruggleManager.Instance.MyInfo.space_party_list;

		// Two entries: more than two space parties from the manager would index past the array,
		// and fewer leave slots for the dummy group.
		cUIHeroManagementController.tHeroManagementGroupData[] data_space = new cUIHeroManagementController.tHeroManagementGroupData[2];

		for (int i = 0; i < space_datas.Count; ++i)
		{
			// GetBySpaceNum must find the castle and space, because its castle_space_info_no is
			// read without a null check and becomes the group id.
			DataFormGuildCastleSpaceInfo info = GameData.Instance.mGuildCastleSpaceInfo.GetBySpaceNum(space_datas[i].castle_info_no, space_datas[i].space_num);

			int castle_space_info_no = info.castle_space_info_no;
			List<tStruggleMercenaryData> party_list = space_datas[i].hero_list;

			//hero_nos 다정보를 채워야 한다.
			int[] hero_nos = new int[LocalDefine.PARTY_HERO_COUNT] { -1, -1, -1, -1, -1 };
			int leader_hero_no = -1;

			int talent_section = space_datas[i].talent_section;
			for (int p = 0; p < party_list.Count; ++p)
			{
				// mercenary_no fills the slot given by slot_no, and the last is_leader entry
				// becomes the leader.
				hero_nos[party_list[p].slot_no] = party_list[p].mercenary_no;
				if (party_list[p].is_leader == 1)
					leader_hero_no = party_list[p].mercenary_no;
			}

			cUIHeroManagementController.tHeroManagementGroupData party = new cUIHeroManagementController.tHeroManagementGroupData(
				cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space, castle_space_info_no, hero_nos, leader_hero_no, talent_section);

			data_space[i] = party;
		}

		//여유슬롯 수만큼 만든다ㅏ.
		int[] dummy_hero_nos = new int[LocalDefine.PARTY_HERO_COUNT] { -1, -1, -1, -1, -1 };
		cUIHeroManagementController.tHeroManagementGroupData dummy_party = new cUIHeroManagementController.tHeroManagementGroupData(
			cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space, -1, dummy_hero_nos, -1, 2);

		// Empty slots share one dummy group with id -1, no heroes and talent section 2. Example:
		// one space party leaves slot 1 as the dummy.
		for (int i = 0; i < 2; ++i)
		{
			if (data_space[i] == null)
			{
				data_space[i] = dummy_party;
			}
		}

		dict.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space, data_space);
	}
}

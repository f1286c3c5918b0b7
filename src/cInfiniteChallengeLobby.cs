/*
 * Runs the infinite challenge lobby scene. It builds party data for the hero-management groups,
 * fills the lobby info panel and shows the AP cost. The start, back and team-edit buttons each
 * save every party through SetPartyAll, and they go on only if that save succeeds. Starting runs a
 * fixed chain of local checks before it sends the start request. The request's result handler
 * writes the battle-start JSON, AP and gold into shared global state, and then the OnFinish
 * callback loads the battle scene. Network result handlers report 1 to the queue callback on
 * success and 0 on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class cInfiniteChallengeLobby : cUIHeroManagementBaseByScene
{
	public cInfiniteChallengeLobbyInfo InfiniteChallengeLobbyInfo;

	public UnityEngine.GameObject NeedAPParent;

	public UILabel NeedAP;

	/// <summary>
	/// Fills one dictionary with party groups from each of the five MakePartyData calls, then hands
	/// all of them to the controller with InfiniteChallenge as the group to show, at index 0.
	/// </summary>
	protected override void ManagementSetData()
	{
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> partyGroups = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		base.MakePartyDataWithMission(partyGroups);
		base.MakePartyDataWithSocial(partyGroups);
		base.MakePartyDataWithNewLand(partyGroups);
		base.MakePartyDataWithInfiniteOrdeal(partyGroups);
		base.MakePartyDataWithInfiniteChallenge(partyGroups);
		base.HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge, 0, partyGroups, null);
	}

	public override void onResume()
	{
		base.onResume();
		// Refreshes the info panel when the scene resumes, so it reflects challenge state that may
		// have changed while another screen was on top.
		this.InfiniteOrdealLobbyInfoSetData();
	}

	public override void Start()
	{
		base.Start();
		this.ManagementSetData();
		this.InfiniteOrdealLobbyInfoSetData();
		this.SetNeedAP();
		// Keeps input blocked until the callback given to WaitFrameDrop runs, and only then
		// unlocks and reports CreateFinished.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate
		{
			ScreenLock.Instance.UnLock();
			this.CreateFinished();
		});
		cUIPopupPause.TurnOffBattleUI();
	}

	private void SetNeedAP()
	{
		// Hides the cost label when NeedAP is zero or negative; a NeedAP of 5 shows as "-5".
		this.NeedAPParent.SetActive(GlobalData.Instance.NeedAP > 0);
		this.NeedAP.text = LocalDefine.GetConcatString(new object[]
		{
			"-",
			GlobalData.Instance.NeedAP
		});
	}

	private void InfiniteOrdealLobbyInfoSetData()
	{
		this.InfiniteChallengeLobbyInfo.SetData();
	}

	private void OnStartButton()
	{
		GlobalData.Instance.CoreType = ECoreType.InfiniteChallenge;
		// Saves the edited parties before the start checks run; a failed save stops the start.
		base.HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, delegate(bool is_success)
		{
			if (is_success)
			{
				this.LoadStartMenu();
			}
		});
	}

	private void doBack()
	{
		base.HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, delegate(bool is_success)
		{
			if (is_success)
			{
				SceneChanger.LoadLevelPrev();
			}
		});
	}

	private void OnTeamBatchButton()
	{
		base.HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, delegate(bool is_success)
		{
			if (is_success)
			{
				cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge, 0);
			}
		});
	}

	/// <summary>
	/// Checks run in this order, and the first failure shows its popup and stops: play-time window,
	/// expiry, team contents, heroes with no HP left, then AP. Only after all of them pass is the
	/// start request sent for the stage id read at the top.
	/// </summary>
	private void LoadStartMenu()
	{
		tInfiniteChallengelInfo infiniteChallengeInfo = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		int current_stage_id = infiniteChallengeInfo.current_stage_id;
		if (!infiniteChallengeInfo.IsPossiblePlayTime)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_INFINITE_CHALLENGE_IMPOSSIBLE_PLAY_TIME"));
			return;
		}
		if (infiniteChallengeInfo.IsExpireDate)
		{
			// When the challenge has expired, confirming the notice leaves for the "Lobby" scene
			// instead of staying here.
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_CLOSE_INFINITE_CHALLGE")).clickOk = delegate
			{
				SceneChanger.LoadLevel("Lobby");
			};
			return;
		}
		if (!LocalDefine.IsContainHeroThisTeam(7))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NOT_CONTAIN_HERO_THIS_TEAM"));
			return;
		}
		if (this.IsInfiniteChallengeRestriction())
		{
			Popup.Show(DataString.Get("UI_TEXT_INFINITE_CHALLENGE_RESTRICTION_BATTLE_START"));
			return;
		}
		if (GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			// When AP is short, the AP charge shop opens instead of a notice.
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP, false);
			return;
		}
		ScreenLock.Instance.LockNetwork();
		// OnFinish is set before the request is queued so that it is in place when the queue
		// completes; it always unlocks the screen and loads the battle only on success.
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				SceneChanger.LoadLevelPPL("BattleNormal");
			}
		};
		Protocol.InfiniteChallengeStart(current_stage_id, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultInfiniteChallengeStart), cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Replaces the stored challenge info with a fresh object parsed from the reply, so no fields
	/// from the old info carry over.
	/// </summary>
	private void ResultInfiniteChallengeInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			// Global errors report failure at once and show no popup from this handler.
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate
			{
				next_step_callback(0);
			};
			return;
		}
		else
		{
			GlobalData.Instance.UserInfo.InfiniteChallengeInfo = new tInfiniteChallengelInfo();
			GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetWithJsonData(res.ResultJson);
			next_step_callback(1);
			return;
		}
	}

	/// <summary>
	/// Failure reports 0 only after the error popup is dismissed.
	/// </summary>
	private void ResultInfiniteChallengeStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate
			{
				next_step_callback(0);
				// Status 402 in particular also triggers a hero-list reload under a network lock
				// after the popup, with ResultHeroSync handling the reply.
				if (status == 402)
				{
					ScreenLock.Instance.LockNetwork();
					Protocol.OnFinish = delegate(bool is_success)
					{
						ScreenLock.Instance.UnLock();
					};
					Protocol.GetHeroList(new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultHeroSync), cNetworkManager.ERetryType.ForceRetry));
				}
			};
			return;
		}
		else
		{
			// A status of 0 is moved to 1 when a run starts; any other status is left unchanged.
			if (GlobalData.Instance.UserInfo.InfiniteChallengeInfo.status == 0)
			{
				GlobalData.Instance.UserInfo.InfiniteChallengeInfo.status = 1;
			}
			LocalDefine.BattleStartData = res.ResultJson;
			GlobalData.Instance.UserInfo.mAp = (int)LocalDefine.BattleStartData["ap"];
			GlobalData.Instance.UserInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];
			// The gold field is optional in the reply; when it is absent, the stored gold is kept.
			if (((IDictionary)LocalDefine.BattleStartData).Contains("current_gold"))
			{
				GlobalData.Instance.UserInfo.mGold = (int)LocalDefine.BattleStartData["current_gold"];
			}
			next_step_callback(1);
			return;
		}
	}

	/// <summary>
	/// Returns true when any of the first five slots of the current placement group holds an owned
	/// hero whose party record shows HP at or below 0. An HP of -1 is skipped, so for slot HPs of
	/// -1, 0 and 500 the 0 makes the result true. If there is no challenge info, the result is
	/// false.
	/// </summary>
	private bool IsInfiniteChallengeRestriction()
	{
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		tInfiniteChallengelInfo infiniteChallengeInfo = userInfo.InfiniteChallengeInfo;
		if (infiniteChallengeInfo == null)
		{
			return false;
		}
		cPlacementGroupManager.cGroupInfo groupInfo = cPlacementGroupManager.Instance.AccessGroupInfo();
		for (int i = 0; i < 5; i++)
		{
			cHeroInfo hero = userInfo.GetHero(groupInfo.mHeroNos[i]);
			if (hero != null)
			{
				tInfiniteChallengelInfo.tPartyInfo partyHeroInfo = infiniteChallengeInfo.GetPartyHeroInfo(groupInfo.mHeroNos[i]);
				if (partyHeroInfo != null && partyHeroInfo.hp != -1)
				{
					if (partyHeroInfo.hp <= 0)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	private void ResultHeroSync(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate
			{
				next_step_callback(0);
			};
			return;
		}
		else
		{
			// A reply that is missing or not an array passes on failure without syncing heroes.
			JsonData simpleHeroListWithJsonData = LocalDefine.getSimpleHeroListWithJsonData(res.ResultJson);
			if (simpleHeroListWithJsonData == null || !simpleHeroListWithJsonData.IsArray)
			{
				next_step_callback(0);
				return;
			}
			cUserInfo userInfo = GlobalData.Instance.UserInfo;
			cHeroInfo hero = null;
			int count = simpleHeroListWithJsonData.Count;
			// Heroes the client already knows are updated in place, and unknown ones are built
			// from the entry and added; an entry that cannot be built is skipped without failing
			// the sync.
			for (int i = 0; i < count; i++)
			{
				int heroNo = (int)simpleHeroListWithJsonData[i]["mercenary_no"];
				hero = userInfo.GetHero(heroNo);
				if (hero == null)
				{
					hero = LocalDefine.AddDetailHero(simpleHeroListWithJsonData[i], true);
					if (hero == null)
					{
						continue;
					}
					userInfo.AddOldHero(hero);
				}
				else
				{
					LocalDefine.SyncHero(hero, simpleHeroListWithJsonData[i], true);
				}
			}
			LocalDefine.SetMaxLevelHeroInfoNoList(res.ResultJson);
			next_step_callback(1);
			return;
		}
	}
}

/*
 * Runs the infinite ordeal lobby scene. It builds the hero-management party data, fills the ordeal
 * info panel and handles the start, back and team-edit buttons. Each button first saves all
 * parties through SetPartyAll and acts only on success. Starting checks the team against the stage
 * restriction and then opens the friend-choice popup. The popup's battle-start callback sends the
 * start request, and on success the start animation plays before the battle scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class cInfiniteOrdealLobby : cUIHeroManagementBaseByScene
{
	public cInfiniteOrdealLobbyInfo InfiniteOrdealLobbyInfo;

	protected override void ManagementSetData()
	{
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> dictionary = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		base.MakePartyDataWithMission(dictionary);
		base.MakePartyDataWithSocial(dictionary);
		base.MakePartyDataWithNewLand(dictionary);
		base.MakePartyDataWithInfiniteOrdeal(dictionary);
		base.MakePartyDataWithInfiniteChallenge(dictionary);
		// Same five group builders as the challenge lobby, but with InfiniteOrdeal as the group
		// shown first.
		base.HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal, 0, dictionary, null);
	}

	public override void Start()
	{
		base.Start();
		this.ManagementSetData();
		this.InfiniteOrdealLobbyInfoSetData();
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate
		{
			ScreenLock.Instance.UnLock();
			this.CreateFinished();
		});
	}

	public override void Update()
	{
		base.Update();
	}

	private void InfiniteOrdealLobbyInfoSetData()
	{
		this.InfiniteOrdealLobbyInfo.SetData();
	}

	private void OnStartButton()
	{
		GlobalData.Instance.CoreType = ECoreType.InfiniteOrdeal;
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
				cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal, 0);
			}
		});
	}

	private void LoadStartMenu()
	{
		// Fails early when the team check passing 6 does not pass, before any stage data is read.
		if (!LocalDefine.IsContainHeroThisTeam(6))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NOT_CONTAIN_HERO_THIS_TEAM"));
			return;
		}
		DataFormInfiniteOrdeal dataFormInfiniteOrdeal = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
		// Reads the restriction and its count from the current stage's ordeal data. When the team
		// does not meet them, a popup shows the restriction text and the start stops.
		if (!LocalDefine.IsInfiniteOrdealRestrictWithTeam(dataFormInfiniteOrdeal.restriction, dataFormInfiniteOrdeal.restriction_count))
		{
			Popup.Show(string.Format(DataString.Get("UI_TEXT_INFINITE_ORDEAL_RESTRICTION_COUNT"), LocalDefine.GetRestrictionTypeText(dataFormInfiniteOrdeal.restriction, dataFormInfiniteOrdeal.restriction_count)));
			return;
		}
		UnityEngine.GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		UnityEngine.GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		cCommandFriendChoice ui = popupObject.GetComponent<cCommandFriendChoice>();
		if (ui != null)
		{
			ui.setDataWithInfinite();
		}
		// The popup is shown before BattleStartCallback is assigned; the request is sent only when
		// the popup calls back.
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popupObject, ui, true, delegate(ICreateListener a)
		{
		});
		ui.BattleStartCallback = delegate(cCommandFriendChoice.delegateBattleStartButton failed_callback)
		{
			ScreenLock.Instance.LockNetwork();
			// On success, the battle scene loads only after the popup's start animation ends. On
			// failure, the popup's own failure callback runs, if it gave one.
			Protocol.OnFinish = delegate(bool is_success)
			{
				if (is_success)
				{
					ui.StartGameAni(delegate
					{
						SceneChanger.LoadLevelPPL("BattleNormal");
					});
				}
				else if (failed_callback != null)
				{
					failed_callback();
				}
			};
			// Sends the shop's server item index and the chosen reward index with the start
			// request, so the selection in InfiniteShopInfo must be set before the start.
			int serverItemIndex = GlobalData.Instance.InfiniteShopInfo.GetServerItemIndex();
			int selectRewardIndex = GlobalData.Instance.InfiniteShopInfo.SelectRewardIndex;
			Protocol.InfiniteOrdealStart(serverItemIndex, selectRewardIndex, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultInfiniteOrdealStart), cNetworkManager.ERetryType.ForceRetry));
		};
	}

	private void ResultInfiniteOrdealStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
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
			// Stores the whole reply as the battle-start data and copies AP and its charge time
			// into the user info. Gold is updated only when the reply has the field.
			LocalDefine.BattleStartData = res.ResultJson;
			GlobalData.Instance.UserInfo.mAp = (int)LocalDefine.BattleStartData["ap"];
			GlobalData.Instance.UserInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];
			if (((IDictionary)LocalDefine.BattleStartData).Contains("current_gold"))
			{
				GlobalData.Instance.UserInfo.mGold = (int)LocalDefine.BattleStartData["current_gold"];
			}
			next_step_callback(1);
			return;
		}
	}
}

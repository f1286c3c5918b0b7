/*
 * Fills the infinite challenge info panel: stage name, remaining resets, joined-hero count, stage
 * rewards and the enemy team list. SetData must run first, because it stores the stage data for
 * the current stage that BuildUI, SetEnemyList and the reward-info popup read. The reset button
 * sends a reset request and an info request in sequence, and when both finish successfully it
 * calls SetData again so the panel shows the refreshed challenge info.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class cInfiniteChallengeLobbyInfo : UnityEngine.MonoBehaviour
{
	public UILabel DungeonName;

	public UILabel ResetCount;

	public UnityEngine.GameObject NoEnemyParent;

	public UIDraggablePanel2 EnemyHeroListView;

	public cUIInfiniteTowerRewardItem[] Rewards;

	public UnityEngine.GameObject NoReward;

	public UILabel JoinHeroCount;

	private DataFormInfiniteChallenge mInfiniteChallengeData;

	public void SetData()
	{
		// Caches the stage data for the current stage id; the later steps read this field, so it
		// has to be set before they run.
		this.mInfiniteChallengeData = GameData.Instance.mInfiniteChallenge.Get(GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id);
		this.BuildUI();
		this.SetEnemyList(this.mInfiniteChallengeData.stage_id);
	}

	private void BuildUI()
	{
		this.DungeonName.text = this.mInfiniteChallengeData.stage_name;
		tInfiniteChallengelInfo infiniteChallengeInfo = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		int current_stage_id = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id;
		// Looks up the current stage again for the rewards, and skips them when no stage data is
		// found.
		DataFormInfiniteChallenge dataFormInfiniteChallenge = GameData.Instance.mInfiniteChallenge.Get(current_stage_id);
		if (dataFormInfiniteChallenge != null)
		{
			this.SetReward(dataFormInfiniteChallenge.reward_info);
		}
		// ResetCount is optional on this panel; when it is not assigned, no reset text is written.
		if (this.ResetCount != null)
		{
			this.ResetCount.text = DataString.Get("UI_FRIEND_RAID_BATTLE_COUNT", new object[]
			{
				"<>BATTLE_COUNT<>",
				infiniteChallengeInfo.today_reset_cnt
			});
		}
		// For example, 12 joined heroes display as "12 / 20".
		this.JoinHeroCount.text = LocalDefine.GetConcatString(new object[]
		{
			infiniteChallengeInfo.join_hero_count,
			" / ",
			20
		});
	}

	/// <summary>
	/// Fills one slot of Rewards per entry, so Rewards needs at least as many slots as reward_data
	/// has entries. NoReward is shown when the first entry's type is 0, which needs at least one
	/// entry.
	/// </summary>
	private void SetReward(DataFormInfiniteChallenge.tRewardData[] reward_data)
	{
		for (int i = 0; i < reward_data.Length; i++)
		{
			this.Rewards[i].SetReward(reward_data[i]);
		}
		this.NoReward.SetActive(reward_data[0].type == 0);
	}

	/// <summary>
	/// Chooses what to show by comparing stage_id with the current stage. An earlier stage shows
	/// that cleared stage's recorded team, or the empty marker if none is stored. A later stage
	/// always shows the empty marker. The current stage shows the target team with its HP.
	/// </summary>
	private void SetEnemyList(int stage_id)
	{
		tInfiniteChallengelInfo infiniteChallengeInfo = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		if (stage_id < infiniteChallengeInfo.current_stage_id)
		{
			JsonData heroListWithClearStage = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetHeroListWithClearStage(stage_id);
			if (heroListWithClearStage == null)
			{
				this.EnemyHeroListView.gameObject.SetActive(false);
				this.NoEnemyParent.SetActive(true);
				return;
			}
			this.NoEnemyParent.SetActive(false);
			this.EnemyHeroListView.gameObject.SetActive(true);
			JsonData mercenaryList = heroListWithClearStage["mercenary_list"];
			int leader_hero_no = (int)heroListWithClearStage["leader_mercenary_no"];
			// Rows are filled lazily by the list callback, and each reads its entry from
			// mercenaryList by index. The leader is marked by matching leader_mercenary_no;
			// costume defaults to 0 when the key is absent.
			this.EnemyHeroListView.Init(mercenaryList.Count, delegate(UIListItem item, int index)
			{
				cUIInfiniteTowerChallengeEnemyInfo enemyInfo = item.Target.GetComponent<cUIInfiniteTowerChallengeEnemyInfo>();
				JsonData mercenary = mercenaryList[index];
				int no = (int)mercenary["mercenary_no"];
				int mercenary_info_no = (int)mercenary["mercenary_info_no"];
				int level = (int)mercenary["level"];
				int strength = (int)mercenary["strengthen"];
				int costume_info_no = 0;
				if (mercenary.ContainKey("costume_info_no"))
				{
					costume_info_no = (int)mercenary["costume_info_no"];
				}
				enemyInfo.SetMonster(mercenary_info_no, level, strength, no == leader_hero_no, 0f, false, costume_info_no);
			});
		}
		else if (stage_id > infiniteChallengeInfo.current_stage_id)
		{
			this.EnemyHeroListView.gameObject.SetActive(false);
			this.NoEnemyParent.SetActive(true);
		}
		else
		{
			this.EnemyHeroListView.gameObject.SetActive(true);
			JsonData heroListWithTarget = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetHeroListWithTarget();
			JsonData mercenaryList = heroListWithTarget["mercenary_list"];
			int leader_hero_no = 0;
			JsonData leaderCandidates = heroListWithTarget["mercenary_list"];
			// Takes the leader from the entries whose is_leader is 1; if several match, the last
			// one wins, and if none match, leader_hero_no stays 0.
			for (int i = 0; i < leaderCandidates.Count; i++)
			{
				if ((int)leaderCandidates[i]["is_leader"] == 1)
				{
					leader_hero_no = (int)leaderCandidates[i]["mercenary_no"];
				}
			}
			this.NoEnemyParent.SetActive(mercenaryList.Count <= 0);
			this.EnemyHeroListView.Init(mercenaryList.Count, delegate(UIListItem item, int index)
			{
				cUIInfiniteTowerChallengeEnemyInfo enemyInfo = item.Target.GetComponent<cUIInfiniteTowerChallengeEnemyInfo>();
				JsonData mercenary = mercenaryList[index];
				int no = (int)mercenary["mercenary_no"];
				int mercenary_info_no = (int)mercenary["mercenary_info_no"];
				int level = (int)mercenary["level"];
				int strength = (int)mercenary["strengthen"];
				int costume_info_no = 0;
				if (mercenary.ContainKey("costume_info_no"))
				{
					costume_info_no = (int)mercenary["costume_info_no"];
				}
				int hp = (int)mercenary["hp"];
				// max_hp defaults to 1 when the key is missing.
				int max_hp = 1;
				if (mercenary.ContainKey("max_hp"))
				{
					max_hp = (int)mercenary["max_hp"];
				}
				// A negative HP is drawn as full (1 of 1). Otherwise the ratio is hp over max_hp,
				// so 300 of 1200 gives 0.25, and an HP of exactly 0 sets the flag passed as the
				// sixth argument.
				if (hp < 0)
				{
					hp = 1;
					max_hp = 1;
				}
				enemyInfo.SetMonster(mercenary_info_no, level, strength, no == leader_hero_no, (float)hp / max_hp, hp == 0, costume_info_no);
			});
		}
	}

	private void OnRewardInfoButton()
	{
		UnityEngine.GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Reward_Info_Infinity");
		UnityEngine.GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		cUIInfiniteTowerRewardInfo rewardInfoPopup = popupObject.GetComponent<cUIInfiniteTowerRewardInfo>();
		rewardInfoPopup.SetData(this.mInfiniteChallengeData);
	}

	private void OnResetButton()
	{
		// Refuses the reset when no resets remain today, and sends nothing in that case.
		if (GlobalData.Instance.UserInfo.InfiniteChallengeInfo.today_reset_cnt <= 0)
		{
			Popup.Show(DataString.Get("UI_TEXT_INFINITE_CHALLENGE_RESET_IMPOSSIBLE"));
			return;
		}
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				this.SetData();
			}
		};
		// Both requests are queued back to back. The info reply replaces the stored challenge
		// info, so SetData in OnFinish reads the updated stage and reset count.
		tNetworkReceiver rec = new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultInfiniteChallengeReset), cNetworkManager.ERetryType.ForceRetry);
		Protocol.InfiniteChallengeReset(rec);
		Protocol.InfiniteChallengeInfo(new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultInfiniteChallengeInfo), cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultInfiniteChallengeReset(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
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
			// After a successful reset, sets InfiniteChallengeHP to 10000 on every owned hero.
			List<cHeroInfo> allHeros = GlobalData.Instance.UserInfo.GetAllHeros();
			for (int i = 0; i < allHeros.Count; i++)
			{
				allHeros[i].status.InfiniteChallengeHP = 10000;
			}
			next_step_callback(1);
			return;
		}
	}

	private void ResultInfiniteChallengeInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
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
			GlobalData.Instance.UserInfo.InfiniteChallengeInfo = new tInfiniteChallengelInfo();
			GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetWithJsonData(res.ResultJson);
			next_step_callback(1);
			return;
		}
	}
}

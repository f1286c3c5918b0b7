/*
 * Runs the guild raid team lobby scene: it fills the inherited hero management controller with
 * party groups, shows the player's raid rank, the boss rank list and the AP cost, and starts a
 * raid boss battle. Starting sets the guild raid core type, saves every party and opens a weapon
 * choice popup. When that popup starts the battle, the raid boss start request is sent, and
 * ResultStartBattleGuildRaid stores the reply. The lobby info panel opens the rank list through
 * the callback set in GuildRaidInfoSetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using LitJson;

public class cGuildRaidTeamLobby : cUIHeroManagementBaseByScene
{
	public cUIGuildRaidLobbyInfo GuildRaidLobbyInfo;

	public GameObject RankParent;
	public GameObject RankOther;
	public UILabel MyRank;
	public UILabel MyBattleCount;
	public UILabel MyBattleScore;
	public UIDraggablePanel2 RankScrollView;

	public GameObject NeedAPParent;
	public UILabel NeedAP;

	public override void Awake()
	{
		base.Awake();
		// RankParent stays active while Start builds the rank UI and is hidden afterwards.
		SetRankActive(true);
	}

	public override void Start()
	{
		base.Start();
		ManagementSetData();
		GuildRaidInfoSetData();

		SetMyRankUI();
		MakeGuildBossRankList();
		SetRankActive(false);
		SetNeedAP();
		

		// tion tween 아직 안끝나서 touch 막음

		ScreenLock.Instance.LockWithoutImg();

		LocalDefine.WaitFrameDrop(delegate()
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}
	
	public override void Update()
	{
		base.Update();
	}

	protected override void ManagementSetData()
	{
		//미션 파티 데이터 만들기
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> _group_data = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		MakePartyDataWithMission(_group_data);
		MakePartyDataWithSocial(_group_data);
		MakePartyDataWithNewLand(_group_data);
		MakePartyDataWithInfiniteOrdeal(_group_data);
		MakePartyDataWithInfiniteChallenge(_group_data);

		int current_group_no = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
		// A sort number of 1 becomes 2 before conversion to the client group index; other values
		// pass unchanged.
		if (current_group_no == 1) current_group_no = 2;

		HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(current_group_no), _group_data);
	}

	private void GuildRaidInfoSetData()
	{
		GuildRaidLobbyInfo.RankListCallback = new cUIGuildRaidLobbyInfo.GuildRaidLobbyDelegate(ShowGuildBossRankList);
		
	}

	void OnStartButton()
	{
		// The core type is set before the save, so it stays GuildRaid even when the save fails.
		GlobalData.Instance.CoreType = ECoreType.GuildRaid;
		HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success) => 
		{
			if (is_success)
			{
				LoadStartMenu();
			}
		});
	}

	void doBack()
	{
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
		GameObject pobj = LocalDefine.GetPopupPrefab("Popup_CommandWeaponChoice");
		GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, pobj);

		cCommandWeaponChoice c = go.GetComponent<cCommandWeaponChoice>();
		c.setData();

		// Called by the weapon popup; the network lock is taken and the finish handler set before
		// the request is sent.
		c.BattleStartCallback = delegate()
		{
			ScreenLock.Instance.LockNetwork();

			// 배틀컨트롤러 액세스 에러 방지
			Protocol.OnFinish = (bool is_success) =>
			{
				if (is_success)
				{
					SceneChanger.LoadLevelPPL("BattleNormal");
				}
			};

			Protocol.BattleStartRaidBoss(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, 2, GetPartyInfo(), new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultStartBattleGuildRaid), cNetworkManager.ERetryType.ForceRetry));
		};
	}

	// 리스트로 넘어가는 예약 목록은 -1, 나머지는 0~4 배치 위치
	int[] GetPartyInfo()
	{
		// Slots 0 to 4 copy the first five hero numbers of the accessed group in order; slot 5
		// stays 0.
		int[] ret = new int[] { -1, -1, -1, -1, -1, 0};

		cPlacementGroupManager.cGroupInfo GroupInfo = cPlacementGroupManager.Instance.AccessGroupInfo();
		for (int i = 0; i < 5; i++)
		{
			ret[i] = GroupInfo.mHeroNos[i];
		}

		return ret;
	}

	void ResultStartBattleGuildRaid(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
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
		
		// The selected weapon's count drops by one and never below 0, so a count of 1 becomes 0
		// and 0 stays 0.
		if (GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
		{
			cItemInfo info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
			if (info != null)
				info.mCount = Mathf.Max(0, info.mCount - 1);
		}

		LocalDefine.BattleStartData = res.ResultJson;

		cUserInfo ui = GlobalData.Instance.UserInfo;
		// AP and its charge time are read from the stored reply.
		ui.mAp = (int)LocalDefine.BattleStartData["ap"];
		ui.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];

		next_step_callback.Invoke(1);
	}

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
	
	void SetMyRankUI()
	{
        cBossRaidMyRankInfo myRankInfo = GlobalData.Instance.RaidInfo.MyBossRaidRank;

        // A rank of -1 means not found, and then RankOther is shown instead of the number.
        RankOther.SetActive(GetMyRank() == -1);
        MyRank.gameObject.SetActive(GetMyRank() != -1);

        // Formatted with thousands separators, so 1234 reads 1,234.
        MyRank.text = GetMyRank().ToString("#,##0");
        MyBattleCount.text = DataString.Get("UI_FRIEND_RAID_BATTLE_COUNT", "<>BATTLE_COUNT<>", myRankInfo.my_battle_cnt);
        MyBattleScore.text = myRankInfo.my_score.ToString("#,##0");
    }

    int GetMyRank()
    {
        // A rank the server marks as known is used directly; otherwise the current raid's rank
        // list is scanned for this user's number, and -1 means absent.
        if(GlobalData.Instance.RaidInfo.MyBossRaidRank.is_known_my_rank)
        {
            return GlobalData.Instance.RaidInfo.MyBossRaidRank.my_rank;
        }
        
        cBattleRankInfo[] battle_ranks = GlobalData.Instance.RaidInfo.CurrentRaid.rank;

        for (int i = 0; i < battle_ranks.Length; i++) {
            if (battle_ranks[i].user_no == GlobalData.Instance.UserInfo.mUserNo) {
                return battle_ranks[i].rank;
            }
        }
        return -1;
        
    }

    void SetNeedAP()
    {
		// Shown only for a positive cost; the text is a minus sign plus the value, so a NeedAP of
		// 5 reads -5.
		NeedAPParent.SetActive(GlobalData.Instance.NeedAP > 0);
		NeedAP.text = LocalDefine.GetConcatString("-", GlobalData.Instance.NeedAP);
    }

    void MakeGuildBossRankList()
	{
		cBattleRankInfo[] list = GlobalData.Instance.RaidInfo.CurrentRaid.rank;

		// The row count matches the current raid's rank array.
		RankScrollView.Init(list.Length, (item, index) =>
		{
			cUIGuildRaidUserRankListItem c = item.Target.GetComponent<cUIGuildRaidUserRankListItem>();
			c.SetData(list[index]);
		});
	}

	void ShowGuildBossRankList()
	{
		SetRankActive(true);
		// The open animation plays on every call, whether or not the panel was already shown.
		gameObject.GetComponent<Animation>().Play("FriendRaidTeamLobby");
	}

	void CloseGuildBossRankList()
	{
		SetRankActive(false);
		// Closing restores full team panel opacity.
		HeroManagementController.TeamUI.GetComponent<UIPanel>().alpha = 1f;
	}
}

/*
 * Shows the failure popup after a mission. It lists the obtained battle rewards, shows the star
 * balance and revival cost, and routes each button by setting NextSceneName and calling
 * BattleCompleteCallback. For elite stages the stored battle data is deleted when leaving; elite
 * and guild battles save it on open, and they save it again with a true flag after a successful
 * continue. Continue sends a server request once the player has enough stars, and one hour without
 * input sends the player to the lobby.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cUIMissionFailPopup : cGameResultPopupBase
{
	public UIGrid Grid;
	public GameObject ComponentObject;
	public GameObject BGDeco;
	public GameObject ButtonParent;

	public UILabel MyStar;
	public UILabel EmptyText;

	public cUIMissionRewardBox[] RewardBox;

	public GameObject[] SwitchButtons;
	public GameObject DailyDungeonButton;

	public UILabel mLblRevivalCost;

	public string NextSceneName { get { return mNextSceneName; } }

	string mNextSceneName;
	public ResultHandler BattleCompleteCallback;

    public override void Awake()
    {
		// SaveData
        DataFormStage ds = GlobalStageSetting.Instance().GetStage();
        // Saved with a false flag on open; RequestContinue saves again with true once a continue
        // succeeds.
        if ((ds != null && LocalDefine.IsEliteStage(ds.type)) || 
                GlobalData.Instance.CoreType == ECoreType.GuildBattle)
        {
            cCustomRetryData.Instance.SaveBattleData(LocalDefine.BattleStartData,false);
        }

        base.Awake();
		Time.timeScale = 1f;

		SetRewardItems();

		int revivalCost = Util.GetRevivalCost(GlobalData.Instance.FieldType);
		mLblRevivalCost.text = revivalCost.ToString();

		// Sends the player to the lobby after one hour; cancelled in OnDisable and by
		// OnGotoTownButton itself.
		Invoke("OnGotoTownButton", 3600f);
    }

	public void OnDisable()
	{
		CancelInvoke("OnGotoTownButton");
	}

	public override void Start()
	{
		base.Start();
		MyStar.text = GlobalData.Instance.UserInfo.mStar.ToString();

		MakeDarkBG(0f);
		// Fades the backdrop from 0 to 0.8 over 0.7 s, with DarkBGUpdate called each step.
		iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",0.8f,"time",0.7f,"easetype",iTween.EaseType.linear,"onupdate","DarkBGUpdate"));

		if( IsDailyDungeon() )
		{
			for(int i=0; i < SwitchButtons.Length; ++i)
				SwitchButtons[i].SetActive(false);

			if(DailyDungeonButton != null)
				DailyDungeonButton.SetActive(true);

			if(ButtonGrid != null)
				ButtonGrid.Reposition();
		}
		else
		{
			if(DailyDungeonButton != null)
				DailyDungeonButton.SetActive(false);
		}

		// Input stays locked until WaitFrameDrop calls back, and only then is CreateFinished run.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop( delegate ()
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	bool IsDailyDungeon()
	{
		DataFormStage ds = GlobalStageSetting.Instance().GetStage();

		if(ds == null)
			return false;

		return ds.type == Types._dSTAGE_TYPE_DAILY || ds.type == Types._dSTAGE_TYPE_GOLD_AND_EXP_DUNGEON;
	}

	void DarkBGUpdate(float f)
	{
		MakeDarkBG(f);
	}
	
	/// <summary>
	/// Obtained rewards fill the boxes in list order, and unobtained ones are skipped. Example: the
	/// second obtained reward goes into RewardBox[1] and is named 2_reward. RewardBox must be at
	/// least as long as the number of obtained rewards.
	/// </summary>
	public void SetRewardItems()
	{
		List<MetaData.cBattleReward> rewardList = MetaData.GetBattleRewards();

		int countIndex = 0;
		for (int i = 0; i < rewardList.Count; ++i)
		{
			if (!rewardList[i].IsObtain)
				continue;

			cUIMissionRewardBox resultReward = RewardBox[countIndex++];

			resultReward.name = countIndex.ToString() + "_reward";
			resultReward.SetData(rewardList[i]);
		}

		for(int i=countIndex; i < RewardBox.Length; ++i)
			RewardBox[i].gameObject.SetActive(false);

		Grid.Reposition();

		EmptyText.gameObject.SetActive(countIndex<=0);
	}

	void OnRetryButton()
	{
		// The core type is reset before the null check, so it changes even when there is no stage
		// and the callback is not called.
		GlobalData.Instance.CoreType = ECoreType.Normal;

		DataFormStage ds = GlobalStageSetting.Instance().GetStage();

		if(ds==null)
			return;

		if(LocalDefine.IsEliteStage(ds.type))
		{
			cCustomRetryData.Instance.DeleteBattleData();
			mNextSceneName = "EliteDungeonTeamLobby";
		}
		else
		{
			mNextSceneName = "MissionLobby";
		}

		BattleCompleteCallback();
	}
	
	void OnGotoTownButton()
	{
		DataFormStage ds = GlobalStageSetting.Instance().GetStage();

		if(ds!=null )
		{
			if(LocalDefine.IsEliteStage(ds.type))
			{
				cCustomRetryData.Instance.DeleteBattleData();
			}
		}

		// Cancelled here as well, so a manual click and the one-hour timer do not both fire.
		CancelInvoke("OnGotoTownButton");
		mNextSceneName = "Lobby";
		BattleCompleteCallback();
	}

	void OnGotoFieldButton()
	{
		DataFormStage ds = GlobalStageSetting.Instance().GetStage();
		
		if(ds!=null )
		{
			if(LocalDefine.IsEliteStage(ds.type))
			{
				cCustomRetryData.Instance.DeleteBattleData();
			}
		}
		mNextSceneName = "BattleField";
		BattleCompleteCallback();
	}

	void OnGotoDailyDungeon()
	{
		cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.BattleField_Daily);
	}
	
	void OnContinueButton()
	{
		int revivalCost = Util.GetRevivalCost(GlobalData.Instance.FieldType);

        // Too few stars opens the star shop instead of sending a request.
        if (GlobalData.Instance.UserInfo.mStar < revivalCost)
        {
            LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR,false);
            return;
        }

        RequestContinue();
	}

    void RequestContinue()
    {
        ScreenLock.Instance.LockNetwork();
        // Set before the request is sent; on success it runs clickOk, saves the battle data for
        // elite or guild battles and closes the popup.
        Protocol.OnFinish = delegate (bool is_success)
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                if (clickOk != null)
                {
                    clickOk();
                }
                DataFormStage ds = GlobalStageSetting.Instance().GetStage();
                if ((ds != null && LocalDefine.IsEliteStage(ds.type)) ||
                    GlobalData.Instance.CoreType == ECoreType.GuildBattle)
                {
                    cCustomRetryData.Instance.SaveBattleData(LocalDefine.BattleStartData, true);
                }

                ClosePopup();
            }
        };
        Protocol.BattleContinueNormal(GlobalData.Instance.BattleNo, GlobalData.Instance.FieldType,
            new tNetworkReceiver(this, ResultContinue, cNetworkManager.ERetryType.ForceRetry));
    }

    void ResultContinue(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            // A global error continues the queue with 0 at once; other errors wait for OK on the
            // popup. On success only the star balance is updated.
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
            {
                next_step_callback(0);
            };
            return;
        }

        LitJson.JsonData dataJ = res.ResultJson;

        int my_star = (int)dataJ["star"];

        GlobalData.Instance.UserInfo.mStar = my_star;

        next_step_callback(1);
    }
}

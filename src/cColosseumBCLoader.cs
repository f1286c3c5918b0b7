/*
 * Runs the colosseum variant of a battle on top of cBattleControllerLoader: it picks a random
 * stage map, sets the enemy side through Core.SetEnemyData, and keeps auto mode on. A battle ends
 * when a team is all dead, or when the time left from the colosseum_play_time constant reaches
 * zero, which counts as a user loss. On completion, QueryBattleComplete hands off to
 * ResultBattleComplete, which stores GlobalData's completion JSON in mBattleCompleteResult.
 * SendPVPTopRank then runs Result, either directly or after the top-rank request finishes. Result
 * updates the ranks and starts the win or lose coroutine, which shows a result popup after the
 * leader camera sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cColosseumBCLoader : cBattleControllerLoader
{
    /// <summary>
    /// Completion JSON copied from GlobalData by ResultBattleComplete. Result reads its type,
    /// old_rank and new_rank keys, so it has to be set before Result runs, including when Result is
    /// deferred behind the top-rank request.
    /// </summary>
    protected LitJson.JsonData mBattleCompleteResult = null;

    void OnDestroy()
    {
    }

    protected override string GetUIScene() { return "BattleUIColosseum"; }
    protected override bool GetBattleAutoMode() { return true; }

    public override void AllLoadGameResources() { LoadGameResources(); }

    /// <summary>
    /// Each call draws a fresh stage number; LoadMap makes its own separate draw instead of reusing
    /// this one.
    /// </summary>
    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        int rand = cBattleRandom.Range(1, 10);
        mapName = "Stage" + rand;
        additionalData = -1; //0~3 theme
	}

    public override IEnumerator LoadMap()
    {
        int rand = cBattleRandom.Range(1, 10);
        string mapName = "Stage" + rand;
        int additionalData = -1; //0~3 theme

		// A new map manager is created on each load and stored in View before its LoadMap
		// enumerator is returned for the caller to run.
		View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(mapName, additionalData);
    }

    /// <summary>
    /// 전투 시작 데이타 수신 및 적팀 세팅
    /// </summary>
    protected override void InitBattle()
    {
        // No start request is sent here; the enemy side is set straight away, and a null result is
        // passed through.
        ResultStartBattle(null);
    }

    private void ResultStartBattle(Result res)
    {
        // 상대 진영 세팅
        SetEnemy();
    }

    private void SetEnemy()
    {
        Core.SetEnemyData();
        View.BattleUI.ColosseumInfo.Init(true);
    }

    protected override void MakeEnemyActorComplete()
    {
        // Shared resources are loaded only for wave 0, so later waves reuse them; the fade-in runs
        // on every call.
        if (GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }

        cFader.FadeIn(false);
    }

    public override void QueryBattleComplete(bool isWin)
    {
        // The damage meter gets the caller's isWin. The win/lose record comes from
        // BattleSimulateDataManager.IsUserWin, and the outcome shown comes from the completion
        // JSON.
        cDamageMeterManager.Instance.SetAttackerTeamWin(isWin);

        cColosseumEnemyList.cColosseumEnemyInfo info = GlobalData.Instance.ColosseumEnemyList.list[GlobalData.Instance.ColosseumTargetEnemyIndex];
        // An opponent entry with a negative user_no skips the whole result flow. The placement
        // group is reverted and the COLOSSEUM_RESULT tutorial is loaded instead of any rank update
        // or result popup.
        if (info.user_no < 0)
        {
            RevertCurrentGroup();
            cTutorialManager.Instance.LoadTutorial("COLOSSEUM_RESULT", true);
            return;
        }

        ResultBattleComplete();
    }

    private void SendPVPTopRank()
    {
        // When the top-rank list is flagged for refresh, Result waits for the request. The
        // OnFinish handler unlocks the screen and then calls Result whatever is_success holds.
        // Without the flag, Result runs at once.
        if (GlobalData.Instance.ColosseumTopRankList.is_refresh)
        {
            ScreenLock.Instance.LockNetwork();

            Protocol.OnFinish =
                (is_success) =>
                {
                    ScreenLock.Instance.UnLock();

                    Result();
                };

            Protocol.ColosseumTopRank(new tNetworkReceiver(this, ResultColosseumTopRank, cNetworkManager.ERetryType.ForceRetry));
        }
        else
        {
            Result();
        }
    }
    
    private void ResultBattleComplete()
    {
        // Stored first so that Result reads this completion data even when it runs later from the
        // network callback.
        mBattleCompleteResult = GlobalData.Instance.ColosseumCompleteResult;

        //1. 승수 패배수 설정
        if (GlobalData.Instance.BattleSimulateDataManager.IsUserWin == true)
        {
            // The counts are set to 1 and 0 rather than incremented, so they describe only this
            // battle.
            GlobalData.Instance.ColosseumMyInfo.win = 1;
            GlobalData.Instance.ColosseumMyInfo.lose = 0;
        }
        else
        {
            GlobalData.Instance.ColosseumMyInfo.win = 0;
            GlobalData.Instance.ColosseumMyInfo.lose = 1;
        }

        //2. 콜로세움TOP100
        SendPVPTopRank();
    }

    private void ResultColosseumTopRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // Any status other than 200 is a failure. A global error just reports 0 to the next step.
        // Otherwise a popup shows the network error and, on OK, reports 0 and returns to the
        // previous scene.
        int status = res.Status;			//  요청 결과
        if (status != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
                return;
            }
                        
            Popup popup = Popup.ShowUpFader(
                DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK);
            popup.clickOk = () =>
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
            };
            return;
        }

        // On success the rank list is rebuilt from the response JSON before the queue is told to
        // continue with 1.
        GlobalData.Instance.ColosseumTopRankList.BuildRank(res.ResultJson);

        next_step_callback(1);
    }

    private void SetMyRank(int type, int old_rank, int new_rank)
    {
        // Types other than Lose and Win leave every rank unchanged. On a loss only the user's rank
        // takes new_rank.
        switch (type)
        {
            // 패배
            case (int)EBattleResult.Lose:
                GlobalData.Instance.ColosseumMyInfo.rank = new_rank;
                break;

            // 승리
            case (int)EBattleResult.Win:
                // On a win the target enemy first takes the rank still stored for the user, then
                // the user takes new_rank. For example, a user at 150 who gets new_rank 90 leaves
                // the enemy at 150 and moves to 90. Swapping the two lines would give the enemy
                // the new rank instead.
                GlobalData.Instance.ColosseumEnemyList.list[GlobalData.Instance.ColosseumTargetEnemyIndex].rank = GlobalData.Instance.ColosseumMyInfo.rank;
                GlobalData.Instance.ColosseumMyInfo.rank = new_rank;

                // A new rank of 100 or lower reports an achievement update with the arguments 3
                // and 1.
                if (new_rank <= 100)
                {
                    GameData.Instance.mGoogleAchievement.QueryUpdateType(3, 1);
                }
                break;
        }
    }

    private void Result()
    {
        var data = mBattleCompleteResult;
        // The casts expect type, old_rank and new_rank to be present as integers in the completion
        // JSON.
        int type = (int)data["type"];

        int old_rank = (int)data["old_rank"];
        int new_rank = (int)data["new_rank"];

        //0:패배, 1:승리
        SetMyRank(type, old_rank, new_rank);

        // Any type other than Win or Lose sends the player back to the lobby without a result
        // popup.
        if (type == (int)EBattleResult.Win)
        {
            WinBattle();
		}
        else if (type == (int)EBattleResult.Lose)
        {
            LoseBattle();
        }
        else
        {
            Controller.GotoLobby();
        }

        // This runs as soon as the win or lose coroutine has been started, not after its popup
        // appears; it also runs after the lobby branch.
        RevertCurrentGroup();
    }

    private void RevertCurrentGroup()
    {
        cPlacementGroupManager.Instance.RevertCurrentGroupIndex();
        cColosseum_New.IsSetCurrSocialGroup = false;
    }

    private void WinBattle()
    {
        StartCoroutine(_WinBattle());
    }

    private IEnumerator _WinBattle()
    {
        //아군들을 모두 승리 모션
        var heros = Controller.Core.UserTeam.GetHeroList();
        // Dead heroes are skipped, so only survivors play the victory motion.
        for (int i = 0; i < heros.Count; ++i)
        {
            if (heros[i].IsDead == true)
                continue;

            cActor actor = cActorManager.Instance.GetActor(heros[i]);
            actor.Victory(false);
        }

        // Speed is locked and the time scale is set back to 1, so the end sequence plays at normal
        // speed whatever speed the battle ran at.
        cBattleTimer.LockSpeed = true;
        Time.timeScale = 1;

        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0, 
            () =>
            {
                is_finished = true;
            }
        );

        // Polls once per frame until the BattleEnd center text reports completion through its
        // callback.
        while (is_finished == false)
            yield return 0;

        GameObject uiObj = null;
        // The popup is created inactive inside the camera callback and only activated after
        // _LeaderCamera finishes. uiObj stays null unless _LeaderCamera has invoked that callback
        // before completing.
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true,
            () =>
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_PVP_New");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
        ));

        uiObj.SetActive(true);
        cUIColosseumWinPopup_New ui = uiObj.GetComponent<cUIColosseumWinPopup_New>();
        ui.SetData(true);
        ui.SetListItem();
        ui.SoundWinPlay();
        
        ui.MakeDarkBG(0f);
    }

    private void LoseBattle()
    {
        StartCoroutine(_LoseBattle());
    }

    private IEnumerator _LoseBattle()
    {
        // The loss sequence starts after a fixed 1.5-second wait, with no victory motions or
        // center text.
        yield return new WaitForSeconds(1.5f);

        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false,
            () =>
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultLose_PVP_New");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);

                // TapJoy 광고
                TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.PvpFail);
            }
        ));

        uiObj.SetActive(true);
        cUIColosseumLosePopup_New ui = uiObj.GetComponent<cUIColosseumLosePopup_New>();
        ui.SetListItem();
        ui.SoundLosePlay();

        ui.MakeDarkBG(0f);
    }

    float GetTeamHPRatio(cTeamInfo team)
    {
        long total_hp = 0;
        long cur_hp = 0;
        var heros = team.GetHeroList();
        for (int i = 0; i < heros.Count; i++)
        {
            total_hp += heros[i].status.MAX_HP;
            cur_hp += heros[i].status.HP;
        }

        if (total_hp == 0)
            return 0f;

        return (float)cur_hp / total_hp;
    }

    public override bool DefeatCheck()
    {
        //콜로세움은 무료컨티뉴가 없기 때문에 종료시점에 도달하면 무조건 패배임
        if (cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime <= 0)
        {
            // The loss coroutine is started and true returned; before time runs out, the base
            // rules decide.
            StartCoroutine(UserTeamDefeat());
            return true;
        }

        return base.DefeatCheck();
    }

    /// <summary>
    /// Unlike EnemyTeamDefeat, this does not pause the battle timer before reporting the loss one
    /// second later.
    /// </summary>
    public override IEnumerator UserTeamDefeat()
    {
        yield return new WaitForSeconds(1.0f);
        QueryBattleComplete(false);
    }

    public override IEnumerator EnemyTeamDefeat()
    {
        cBattleTimer.Pause();

        yield return new WaitForSeconds(1.0f);
        QueryBattleComplete(true);
    }

    /// <summary>
    /// 아군 팀 몰살
    /// </summary>
    /// <returns></returns>
    public override bool IsUserTeamDefeat()
    {
        return Core.UserTeam.IsAllDead;
    }

	/// <summary>
	/// 적군 팀 몰살
	/// </summary>
	/// <returns></returns>
	public override bool IsEnemyTeamDefeat()
    {
        return Core.EnemyTeam.IsAllDead;
    }

    protected override void SetCustomUI()
    {
    }

    public override void LoadStageEvent()
    {
        // This mode runs without a stage event manager.
        mStageEventManager = null;
    }

    /// <summary>
    /// Hero, SP, AP and BP updates do nothing in this mode.
    /// </summary>
    public override void UpdateHero(cHeroInfo hero)
    {
    }

    public override void UpdateHeroSP(cHeroInfo hero)
    {
    }

    public override void UpdateHeroAP(cHeroInfo hero)
    {
    }

    public override void UpdateHeroBP(cHeroInfo hero)
    {
    }

    public override void StageStart(StageStartDelegate callback)
    {
        // The callback fires once the BattleStart center text finishes; a null callback is
        // allowed.
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart,
            0, 
            () =>
            {
                if (callback != null)
                    callback();
            }
        );
    }

    public override void NextWave(StageStartDelegate callback)
    {
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle,
            0, 
            () =>
            {
                if (callback != null)
                    callback();
            }
        );
    }

    public override void PlayBGM()
    {
        ESoundManager.Instance.Play(9, false);
    }

    public override void SetInitStatus(cHeroInfo hero, bool is_enemy)
    {
        // AP starts at a random 60 to 80 percent of MAX_AP; for a MAX_AP of 100 that is about 60
        // to 80. SP and BP below use ranges whose two bounds are both 0.5.
        float ratio = cBattleRandom.Range(0.6f, 0.8f);
        hero.status.AP = cHeroStatus.MAX_AP * ratio;

        //SP초기화
        ratio = cBattleRandom.Range(0.5f, 0.5f);
        hero.status.SP = hero.status.MAX_SP * ratio;

        //BP초기화
        ratio = cBattleRandom.Range(0.5f, 0.5f);
        hero.status.SetBP(hero.status.MAX_BP * ratio, false);
    }
}

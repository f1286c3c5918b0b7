/*
 * Plays back a stored battle record held in GlobalData.Instance.CurrentHistory, fitting replay
 * behaviour into the cBattleControllerLoader hooks. The history type picks the UI scene, the map,
 * the music and the result popup, with PVP handled apart from Plunder, Occupy and Reclaim.
 * InitBattle fills the enemy team and sets up the replay UI with both user names and leader
 * heroes. The fight then runs in auto mode; DefeatCheck also ends it once the colosseum play time
 * is used up. Result reads the stored outcome code rather than the live fight, and a coroutine
 * plays the end scene before showing the matching popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cReplayBCLoader : cBattleControllerLoader
{
    protected LitJson.JsonData mBattleCompleteResult;

    private void OnDestroy()
    {
    }

    /// <summary>
    /// PVP replays use the "BattleUIColosseum" scene; every other history type uses
    /// "BattleUINewLand".
    /// </summary>
    protected override string GetUIScene()
    {
        if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.PVP)
        {
            return "BattleUIColosseum";
        }
        return "BattleUINewLand";
    }

    protected override bool GetBattleAutoMode()
    {
        return true;
    }

    public override void AllLoadGameResources()
    {
        LoadGameResources();
    }

    /// <summary>
    /// Not an iterator itself: the body runs as soon as it is called, creating a fresh
    /// cBattleMapManager and handing back the enumerator from its LoadMap, which the caller must
    /// run. Non-PVP maps come from Unity's int Random.Range(0, 3), which excludes 3, so 0, 1 and 2
    /// each map to one of the three names.
    /// </summary>
    public override IEnumerator LoadMap()
    {
        string mapName;
        if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.PVP)
        {
            // The stage number comes from cBattleRandom, so the PVP map name is "Stage" followed
            // by it; a draw of 4 gives "Stage4".
            int stageNo = cBattleRandom.Range(1, 10);
            mapName = "Stage" + stageNo;
        }
        else
        {
            int mapIndex = Random.Range(0, 3);
            switch(mapIndex)
            {
            case 0:
                mapName = "war_territory_01";
                break;
            case 1:
                mapName = "war_territory_02";
                break;
            default:
                mapName = "park_01";
                break;
            }
        }
        int additionalData = -1;
        View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(mapName, additionalData);
    }

    /// <summary>
    /// Makes the same choice as LoadMap but with its own random draw, so the name it reports need
    /// not match the map LoadMap loaded in the same battle.
    /// </summary>
    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.PVP)
        {
            int stageNo = cBattleRandom.Range(1, 10);
            mapName = "Stage" + stageNo;
        }
        else
        {
            int mapIndex = Random.RandomRange(0, 3);
            switch(mapIndex)
            {
            case 0:
                mapName = "war_territory_01";
                break;
            case 1:
                mapName = "war_territory_02";
                break;
            default:
                mapName = "park_01";
                break;
            }
        }
        additionalData = -1;
    }

    protected override void InitBattle()
    {
        // The handler is called directly with a null Result, which it does not read, and goes on
        // to set up the enemy.
        ResultStartBattle(null);
    }

    private void ResultStartBattle(Result res)
    {
        SetEnemy();
    }

    /// <summary>
    /// Returns the "mercenary_list" entry when present, else "posting_mercenary_list", else null;
    /// the first key wins if both exist.
    /// </summary>
    private LitJson.JsonData GetMercenariesJsonData(LitJson.JsonData data)
    {
        if(data.ContainKey("mercenary_list"))
        {
            return data["mercenary_list"];
        }
        if(data.ContainKey("posting_mercenary_list"))
        {
            return data["posting_mercenary_list"];
        }
        return null;
    }

    /// <summary>
    /// Loads the enemy team through Core.SetEnemyData, then picks a leader hero number for each
    /// side to show on the replay UI.
    /// </summary>
    private void SetEnemy()
    {
        Core.SetEnemyData();
        int userLeaderNo = 0;
        int enemyLeaderNo = 0;
        // A team without a leader falls back to the first hero in its list, so each team needs at
        // least one hero here.
        if(Core.UserTeam.LeaderHero != null)
        {
            userLeaderNo = Core.UserTeam.LeaderHero.hero_info_no;
        }
        else
        {
            cHeroInfo firstHero = Core.UserTeam.GetHeroList()[0];
            userLeaderNo = firstHero.hero_info_no;
        }
        if(Core.EnemyTeam.LeaderHero != null)
        {
            enemyLeaderNo = Core.EnemyTeam.LeaderHero.hero_info_no;
        }
        else
        {
            cHeroInfo firstEnemy = Core.EnemyTeam.GetHeroList()[0];
            enemyLeaderNo = firstEnemy.hero_info_no;
        }
        View.SetReplayBattleUI();
        // The attacker's name is paired with the user team's leader and the defender's name with
        // the enemy team's leader; the trailing arguments are fixed values.
        View.BattleUI.ColosseumInfo.InitWithReplayData(GlobalData.Instance.CurrentHistory.attack_user_name, GlobalData.Instance.CurrentHistory.defense_user_name, userLeaderNo, enemyLeaderNo, true, 0, 0);
        GameObject replayPrefab = LocalDefine.GetPopupPrefab("Popup_Replay");
        // The replay popup is parented under the colosseum info object, so it lives and is
        // destroyed with that UI.
        NGUITools.AddChild(View.BattleUI.ColosseumInfo.gameObject, replayPrefab);
    }

    protected override void MakeEnemyActorComplete()
    {
        // Global and custom resources are loaded only for the first wave; the fade-in runs every
        // time the enemy actors are built.
        if(GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }
        cFader.FadeIn(false);
    }

    /// <summary>
    /// The flag only reaches the damage meter; the popup chosen by Result depends on the stored
    /// history outcome, not on which team fell in the replay.
    /// </summary>
    public override void QueryBattleComplete(bool isWin)
    {
        cDamageMeterManager.Instance.SetAttackerTeamWin(isWin);
        Result();
    }

    /// <summary>
    /// When the top rank list is marked for refresh, the screen is locked and the rank is requested
    /// with forced retry; the OnFinish handler unlocks the screen and then calls Result. Otherwise
    /// Result runs at once.
    /// </summary>
    private void SendPVPTopRank()
    {
        if(GlobalData.Instance.ColosseumTopRankList.is_refresh)
        {
            ScreenLock.Instance.LockNetwork();
            Protocol.OnFinish = new cNetworkManager.RequestFinishDelegate((bool is_success) =>
            {
                ScreenLock.Instance.UnLock();
                Result();
            });
            Protocol.ColosseumTopRank(new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultColosseumTopRank), cNetworkManager.ERetryType.ForceRetry));
        }
        else
        {
            Result();
        }
    }

    private void ResultColosseumTopRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // A failed status with a global error passes 0 on and returns; any other failure shows an
        // error popup whose OK passes 0 and goes back to the previous scene.
        if(res.Status != 200)
        {
            if(res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = new PopupBase.ResultHandler(() =>
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
            });
            return;
        }
        // On status 200 the rank list is rebuilt from the response and 1 is passed to the next
        // step.
        GlobalData.Instance.ColosseumTopRankList.BuildRank(res.ResultJson);
        next_step_callback(1);
    }

    /// <summary>
    /// Decides win or loss from the stored record: it first checks whether the local user was the
    /// attacker, then compares history.result with a fixed value for each history type. For
    /// example, a defending user in a Plunder replay with result 0 sees a win, while an attacking
    /// user in an Occupy replay needs result -1. A history type outside the four listed leaves
    /// isWin at true.
    /// </summary>
    private void Result()
    {
        cBattleHistoryInfo history = GlobalData.Instance.CurrentHistory;
        bool isWin = true;
        if(GlobalData.Instance.UserInfo.mUserNo == history.attack_user_no)
        {
            if(history.historyType == cBattleHistoryInfo.HistoryType.PVP)
            {
                isWin = history.result == 1;
            }
            else if(history.historyType == cBattleHistoryInfo.HistoryType.Plunder)
            {
                // For an attacking Plunder user any positive result counts as a win, unlike the
                // single-value checks used for the other types.
                isWin = history.result > 0;
            }
            else if(history.historyType == cBattleHistoryInfo.HistoryType.Occupy)
            {
                isWin = history.result == -1;
            }
            else if(history.historyType == cBattleHistoryInfo.HistoryType.Reclaim)
            {
                isWin = history.result == -3;
            }
        }
        else if(history.historyType == cBattleHistoryInfo.HistoryType.PVP)
        {
            isWin = history.result == 2;
        }
        else if(history.historyType == cBattleHistoryInfo.HistoryType.Plunder)
        {
            isWin = history.result == 0;
        }
        else if(history.historyType == cBattleHistoryInfo.HistoryType.Occupy)
        {
            isWin = history.result == -2;
        }
        else if(history.historyType == cBattleHistoryInfo.HistoryType.Reclaim)
        {
            isWin = history.result == -4;
        }
        // Talents are put back to their original values before either result path starts.
        GlobalData.Instance.UserInfo.talentManager.SetOrigTalent();
        if(isWin)
        {
            WinBattle();
        }
        else
        {
            LoseBattle();
        }
    }

    private void WinBattle()
    {
        StartCoroutine(_WinBattle());
    }

    /// <summary>
    /// Plays the victory animation on every living user hero, fixes the time scale at 1 with the
    /// speed locked, and polls each frame until the battle-end text animation reports it has
    /// finished.
    /// </summary>
    private IEnumerator _WinBattle()
    {
        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
        for(int i = 0; i < heros.Count; i++)
        {
            if(!heros[i].IsDead)
            {
                cActor actor = cActorManager.Instance.GetActor(heros[i]);
                actor.Victory(false);
            }
        }
        cBattleTimer.LockSpeed = true;
        Time.timeScale = 1f;
        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0f, new cUICenterText.AnimationFinishDelegate(() =>
        {
            is_finished = true;
        }));
        while(!is_finished)
        {
            yield return 0;
        }
        GameObject uiObj = null;
        // The popup is created hidden inside the callback that _LeaderCamera runs, and is only
        // shown once that coroutine finishes; uiObj is captured by the lambda, so the assignment
        // made there is seen here.
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true, new cBattleControllerLoader.VoidDelegate(() =>
        {
            cBattleHistoryInfo.HistoryType historyType = GlobalData.Instance.CurrentHistory.historyType;
            if(historyType == cBattleHistoryInfo.HistoryType.PVP)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_PVP_New");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
            else if(historyType == cBattleHistoryInfo.HistoryType.Plunder)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_Plunder_New");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
            else if(historyType == cBattleHistoryInfo.HistoryType.Occupy)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_Plunder_Occupat");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
            else if(historyType == cBattleHistoryInfo.HistoryType.Reclaim)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Result_Reclaim");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
        }), true));
        uiObj.SetActive(true);
        if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.PVP)
        {
            cUIColosseumWinPopup_New ui = uiObj.GetComponent<cUIColosseumWinPopup_New>();
            ui.SetReplayListItem();
            ui.SetData(false);
            ui.SoundWinPlay();
            ui.MakeDarkBG(0f);
        }
        else if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.Plunder)
        {
            cUINewLandResultPopup ui = uiObj.GetComponent<cUINewLandResultPopup>();
            // The Plunder popup gets the enemy damage from the simulation data, cast to int.
            ui.SetDataPlunderReplay((int)GlobalData.Instance.BattleSimulateDataManager.EnemyDamageHP);
            ui.MakeDarkBG(0f);
        }
        else if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.Occupy)
        {
            cUINewLandResultPopup ui = uiObj.GetComponent<cUINewLandResultPopup>();
            ui.SetDataOccupyReplay();
            ui.MakeDarkBG(0f);
        }
        else if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.Reclaim)
        {
            cUINewLandResultPopup ui = uiObj.GetComponent<cUINewLandResultPopup>();
            ui.SetDataReclaimReplay();
            ui.MakeDarkBG(0f);
        }
    }

    private void LoseBattle()
    {
        StartCoroutine(_LoseBattle());
    }

    private IEnumerator _LoseBattle()
    {
        // Waits 1.5 seconds before the leader camera, with no victory animation or end text as on
        // the win path.
        yield return new WaitForSeconds(1.5f);
        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false, new cBattleControllerLoader.VoidDelegate(() =>
        {
            cBattleHistoryInfo.HistoryType historyType = GlobalData.Instance.CurrentHistory.historyType;
            if(historyType == cBattleHistoryInfo.HistoryType.PVP)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultLose_PVP_New");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
                TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.PvpFail);
            }
            else if(historyType == cBattleHistoryInfo.HistoryType.Plunder)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_Plunder_New");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
            else if(historyType == cBattleHistoryInfo.HistoryType.Occupy || historyType == cBattleHistoryInfo.HistoryType.Reclaim)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultLose_Occupation");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
        }), true));
        // Only PVP and Plunder popups get data and a dark background here; the Occupy and Reclaim
        // popup is just activated.
        uiObj.SetActive(true);
        if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.PVP)
        {
            cUIColosseumLosePopup_New ui = uiObj.GetComponent<cUIColosseumLosePopup_New>();
            ui.SetReplayListItem();
            ui.SoundLosePlay();
            ui.MakeDarkBG(0f);
        }
        else if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.Plunder)
        {
            cUINewLandResultPopup ui = uiObj.GetComponent<cUINewLandResultPopup>();
            ui.SetDataPlunderReplay((int)GlobalData.Instance.BattleSimulateDataManager.EnemyDamageHP);
            ui.MakeDarkBG(0f);
        }
    }

    /// <summary>
    /// Sums every hero's HP and MAX_HP, each cast to int first, and returns their ratio. For heroes
    /// with MAX_HP 1000 and 500 and HP 250 and 500, the result is 750 / 1500 = 0.5. An empty team
    /// or a zero MAX_HP total yields 0 instead of dividing by zero.
    /// </summary>
    private float GetTeamHPRatio(cTeamInfo team)
    {
        int maxHp = 0;
        int hp = 0;
        List<cHeroInfo> heros = team.GetHeroList();
        for(int i = 0; i < heros.Count; i++)
        {
            maxHp += (int)heros[i].status.MAX_HP;
            hp += (int)heros[i].status.HP;
        }
        if(maxHp == 0)
        {
            return 0f;
        }
        return (float)hp / maxHp;
    }

    /// <summary>
    /// Once the constant "colosseum_play_time" minus the battle timer's elapsed time is zero or
    /// below, the user team is treated as defeated and true is returned; before that the base check
    /// decides.
    /// </summary>
    public override bool DefeatCheck()
    {
        if(cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime <= 0f)
        {
            StartCoroutine(UserTeamDefeat());
            return true;
        }
        return base.DefeatCheck();
    }

    /// <summary>
    /// Waits a second before reporting the battle complete; unlike EnemyTeamDefeat it does not
    /// pause the battle timer.
    /// </summary>
    public override IEnumerator UserTeamDefeat()
    {
        yield return new WaitForSeconds(1f);
        QueryBattleComplete(false);
    }

    public override IEnumerator EnemyTeamDefeat()
    {
        cBattleTimer.Pause();
        yield return new WaitForSeconds(1f);
        QueryBattleComplete(true);
    }

    public override bool IsUserTeamDefeat()
    {
        return Core.UserTeam.IsAllDead;
    }

    public override bool IsEnemyTeamDefeat()
    {
        return Core.EnemyTeam.IsAllDead;
    }

    protected override void SetCustomUI()
    {
    }

    /// <summary>
    /// Clears the stage event manager, so a replay runs without stage events.
    /// </summary>
    public override void LoadStageEvent()
    {
        mStageEventManager = null;
    }

    /// <summary>
    /// Hero updates are ignored during a replay.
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

    /// <summary>
    /// The callback runs only after the battle-start text animation finishes, and a null callback
    /// is allowed.
    /// </summary>
    public override void StageStart(cBattleControllerLoader.StageStartDelegate callback)
    {
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart, 0f, new cUICenterText.AnimationFinishDelegate(() =>
        {
            if(callback != null)
            {
                callback();
            }
        }));
    }

    public override void NextWave(cBattleControllerLoader.StageStartDelegate callback)
    {
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0f, new cUICenterText.AnimationFinishDelegate(() =>
        {
            if(callback != null)
            {
                callback();
            }
        }));
    }

    public override void PlayBGM()
    {
        if(GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.PVP)
        {
            ESoundManager.Instance.Play(9, false);
        }
        else
        {
            ESoundManager.Instance.Play(2911, false);
        }
    }

    /// <summary>
    /// AP starts at a share of the static cHeroStatus.MAX_AP drawn between 0.6 and 0.8, so a MAX_AP
    /// of 100 gives 60 to 80. SP and BP use ratios drawn from a range whose bounds are both 0.5,
    /// applied to the hero's own MAX_SP and MAX_BP.
    /// </summary>
    public override void SetInitStatus(cHeroInfo hero, bool is_enemy)
    {
        float ratio = cBattleRandom.Range(0.6f, 0.8f);
        hero.status.AP = cHeroStatus.MAX_AP * ratio;
        ratio = cBattleRandom.Range(0.5f, 0.5f);
        hero.status.SP = hero.status.MAX_SP * ratio;
        ratio = cBattleRandom.Range(0.5f, 0.5f);
        hero.status.SetBP(hero.status.MAX_BP * ratio, false);
    }
}

/*
 * Plays back a recorded guild struggle battle in auto mode. The map comes from the replay sequence
 * held by cGuildStruggleManager, and the names and leaders shown come from its current history
 * entry. A cMissionManager built in Init spawns NPCs, drives wave and stage starts, adds defeat
 * timing and answers mission queries. Init must therefore run before AllLoadGameResources,
 * NextWave, the defeat coroutines and the mission calls, all of which use it without a null check.
 * When the battle ends, the recorded history type chooses the win or lose screen, not the outcome
 * simulated during playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cGuildStruggleReplayBCLoader : cBattleControllerLoader
{
    /// <summary>
    /// Stays null until Init runs; only StageStart checks for null before using it.
    /// </summary>
    protected cMissionManager mMissionManager = null;

    protected LitJson.JsonData mBattleCompleteResult = null;

    public cGuildStruggleReplayBCLoader()
    {
    }

    public cMissionManager MissionManager
    {
        get { return mMissionManager; }
    }
    
    private void OnDestroy()
    {
    }

    protected override string GetUIScene()
    {
        return "BattleUIGuildStruggle";
    }

    protected override bool GetBattleAutoMode()
    {
        // Replays always run automatically, so the player never controls heroes here.
        return true;
    }

    public override void AllLoadGameResources()
    {
        // NPCs are created through the mission manager before the shared resource load, which
        // needs Init to have assigned mMissionManager.
        mMissionManager.CreateNPC();

        LoadGameResources();
    }
    
    public override void Init()
    {
        base.Init();

        // Built after base.Init and passed the Core that the base class provides.
        mMissionManager = new cMissionManager(Core);
    }

    public override IEnumerator LoadMap()
    {
        // The replay sequence is decompressed and parsed as JSON; GetLoadMapData repeats the same
        // lookup so both report the same map for a given replay.
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(LocalDefine.DeCompressString(cGuildStruggleManager.Instance.ReplayData.sequence));

        // Missing keys fall back to castle 1001 and space 1 before the space-info table is
        // queried.
        int castle_info_no = 1001;
        if (jsonData.ContainKey("castle_info_no"))
        {
            castle_info_no = (int)jsonData["castle_info_no"];
        }
        
        int space_num = 1;
        if (jsonData.ContainKey("space_num"))
        {
            space_num = (int)jsonData["space_num"];
        }

        DataFormGuildCastleSpaceInfo spaceInfo = GameData.Instance.mGuildCastleSpaceInfo.GetBySpaceNum(castle_info_no, space_num);

        // If no space-info row matches the pair, the map falls back to "Stage1".
        string mapName = "Stage1";
        if (spaceInfo != null)
        {
            mapName = spaceInfo.map_name;
        }
        int additionalData = -1;

        // A new map manager is created on each load, and its LoadMap coroutine is returned for the
        // caller to run.
        View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(mapName, additionalData);
    }

    /// <summary>
    /// Computes the same map name and additionalData as LoadMap without loading anything, writing
    /// them into the ref parameters.
    /// </summary>
    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(LocalDefine.DeCompressString(cGuildStruggleManager.Instance.ReplayData.sequence));

        int castle_info_no = 1001;
        if (jsonData.ContainKey("castle_info_no"))
        {
            castle_info_no = (int)jsonData["castle_info_no"];
        }

        int space_num = 1;
        if (jsonData.ContainKey("space_num"))
        {
            space_num = (int)jsonData["space_num"];
        }

        DataFormGuildCastleSpaceInfo spaceInfo = GameData.Instance.mGuildCastleSpaceInfo.GetBySpaceNum(castle_info_no, space_num);

        mapName = "Stage1";
        if (spaceInfo != null)
        {
            mapName = spaceInfo.map_name;
        }
        additionalData = -1;
    }

    protected override void InitBattle()
    {
        // No server request is made; setup continues straight into enemy setup with a null result.
        ResultStartBattle(null);
    }

    private void ResultStartBattle(Result res)
    {
        SetEnemy();
    }

    private void SetEnemy()
    {
        // Enemy data is set first; the attacker's and defender's nicknames and leader mercenary
        // numbers then label the two sides as user1 and user2.
        Core.SetEnemyData();

        string user1_nick_name = cGuildStruggleManager.Instance.CurrentHistoryData.attacker_nick_name;
        string user2_nick_name = cGuildStruggleManager.Instance.CurrentHistoryData.defender_nick_name;
        int user1_mercenary = cGuildStruggleManager.Instance.CurrentHistoryData.attacker_leader_mercenary_info_no;
        int user2_mercenary = cGuildStruggleManager.Instance.CurrentHistoryData.defender_leader_mercenary_info_no;

        View.SetReplayBattleUI();
        View.BattleUI.ColosseumInfo.InitWithReplayData(user1_nick_name, user2_nick_name, user1_mercenary, user2_mercenary, false);

        GameObject original = LocalDefine.GetPopupPrefab("Popup_Replay");
        // The replay popup is parented under the colosseum info panel.
        GameObject popup = NGUITools.AddChild(View.BattleUI.ColosseumInfo.gameObject, original);
    }

    protected override void MakeEnemyActorComplete()
    {
        // Global and custom resources are loaded only when the first wave (WaveNo 0) is built.
        if (GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }

        cFader.FadeIn(false);
    }

    public override void QueryBattleComplete(bool isWin)
    {
        // The damage meter gets the simulated outcome, while Result picks the ending from the
        // recorded history instead.
        cDamageMeterManager.Instance.SetAttackerTeamWin(isWin);
        Result();
    }

    private void Result()
    {
        mBattleCompleteResult = cGuildStruggleManager.Instance.BattleCompleteResult;

        // For example, MyDefenceFailed leads to LoseBattle even if isWin was true; any type not
        // listed sends the player to the lobby.
        switch (cGuildStruggleManager.Instance.CurrentHistoryData.history_success_type)
        {
            //실패
            case tGuildStruggleHistory.EHistorySuccessType.MyAttackFailed:
            case tGuildStruggleHistory.EHistorySuccessType.MyDefenceFailed:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackFailed:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceFailed:
                this.LoseBattle();
                break;

            //승리
            case tGuildStruggleHistory.EHistorySuccessType.MyAttackSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyDefenceSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceSuccess:
                this.WinBattle();
                break;

            //그외
            default:
                Controller.GotoLobby();
                break;
        }


        // Runs as soon as the win/lose coroutine has started, not when it ends, and also on the
        // lobby path.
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
        // Every hero on the user team who is still alive plays its victory action.
        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
        for (int i = 0; i < heros.Count; ++i)
        {
            if (!heros[i].IsDead)
            {
                cActor actor = cActorManager.Instance.GetActor(heros[i]);
                actor.Victory();
            }
        }

        // Speed changes are locked and timeScale is reset to 1 so the end sequence plays at normal
        // speed.
        cBattleTimer.LockSpeed = true;
        Time.timeScale = 1f;

        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0f, delegate
        {
            is_finished = true;
        });
        // Yields one frame at a time until the BattleEnd text callback sets is_finished.
        while (!is_finished)
        {
            yield return 0;
        }

        GameObject uiObj = null;

        cTeamInfo _targetTeam = null;
        // The camera follows the user team for the attack types and the enemy team for the defence
        // types, whatever the success flag; any other type uses the user team.
        switch (cGuildStruggleManager.Instance.CurrentHistoryData.history_success_type)
        {
            //공격승리
            case tGuildStruggleHistory.EHistorySuccessType.MyAttackSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyAttackFailed:       //방어패배여도 연출은 우리가 이겼을때임..
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackFailed:
                _targetTeam = Controller.Core.UserTeam;                
                break;
            
            //방어승리
            case tGuildStruggleHistory.EHistorySuccessType.MyDefenceSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyDefenceFailed:      //공격실패여도 상대팀이 승리한것으로 연출하기때문에 별도처리함
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceFailed:
                _targetTeam = Controller.Core.EnemyTeam;                
                break;
            
            //그외
            default:
                _targetTeam = Controller.Core.UserTeam;
                break;
        }


        // The popup is created inactive inside the camera callback and shown only after the camera
        // coroutine finishes, so uiObj is set only if that callback ran.
        yield return StartCoroutine(_LeaderCamera(_targetTeam, true, delegate
        {
            GameObject popupObj = LocalDefine.GetPopupPrefab("Popup_ResultWin_Struggle");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupObj);
            uiObj.SetActive(false);
        }, false));

        uiObj.SetActive(true);
    }

    private void LoseBattle()
    {
        StartCoroutine(_LoseBattle());
    }

    private IEnumerator _LoseBattle()
    {
        // Waits 1.5 seconds before the losing camera sequence starts.
        yield return new WaitForSeconds(1.5f);

        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false, delegate
        {
            GameObject popupObj = LocalDefine.GetPopupPrefab("Popup_ResultLose_Struggle");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupObj);
            uiObj.SetActive(false);
            TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.PvpFail);
        }, false));

        uiObj.SetActive(true);
    }
    
    public override bool DefeatCheck()
    {
        // Reaching the "colosseum_play_time" limit counts as a user defeat; with a limit of 180
        // and 180.2 seconds elapsed, the difference is at or below 0, so the defeat coroutine
        // starts.
        if (cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime <= 0f)
        {
            StartCoroutine(UserTeamDefeat());
            return true;
        }

        return base.DefeatCheck();
    }

    public override IEnumerator UserTeamDefeat()
    {
        cBattleTimer.Pause();

        // The timer is paused first; the wait before reporting the loss is 1 second plus the extra
        // time the mission manager returns.
        float wait_time = mMissionManager.UserTeamDefeat();

        yield return new WaitForSeconds(1f + wait_time);

        QueryBattleComplete(false);
    }

    public override IEnumerator EnemyTeamDefeat()
    {
        // Unlike the user-defeat path, the mission manager is notified before the timer pauses,
        // and the wait is a fixed 1 second.
        mMissionManager.EnemyTeamDefeat();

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

    public override void LoadStageEvent()
    {
        mStageEventManager = null;
    }

    public override void UpdateHero(cHeroInfo hero)
    {
        // Only full hero updates reach the mission manager; the SP, AP and BP hooks below do
        // nothing.
        mMissionManager.UpdateHero(hero);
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
        // With a mission manager, the chain is next wave, then stage start, then start effect,
        // then callback; without one, only the BattleStart text is shown.
        if (mMissionManager != null)
        {
            mMissionManager.NextWave(delegate
            {
                mMissionManager.StageStart(delegate
                {
                    // HeroAnimator 의 FadeIn 에서 AI 세팅이 되는데 그 타이밍에 기믹을 적용하기 때문에
                    // 연출이 끝난 시점에 적용하도록 한다.
                    mMissionManager.ShowStartEffect(delegate
                    {
                        if (callback != null) { callback(); }
                    });
                });
            });
        }
        else
        {
            View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart, 0f, delegate
            {
                if (callback != null) { callback(); }
            });
        }
    }

    public override void NextWave(StageStartDelegate callback)
    {
        // Chains next wave, NextBattle text and start effect before calling back; there is no null
        // check, so Init must have run.
        mMissionManager.NextWave(delegate
        {
            View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0, delegate
            {
                mMissionManager.ShowStartEffect(delegate
                {
                    if (callback != null) { callback(); }
                });
            });
        });
    }

    public override void PlayBGM()
    {
        // Plays a fixed sound entry instead of one taken from stage data.
        ESoundManager.Instance.Play(9);
    }

    public override void SetInitStatus(cHeroInfo hero, bool is_enemy)
    {
        {
            // AP starts at a random 60–80% of MAX_AP, for example rate 0.7 with MAX_AP 100 gives
            // 70; SP and BP use equal bounds of 0.5. Both teams are treated alike, whatever
            // is_enemy is.
            float rate = cBattleRandom.Range(0.6f, 0.8f);
			hero.status.AP = cHeroStatus.MAX_AP * rate;

            rate = cBattleRandom.Range(0.5f, 0.5f);
            hero.status.SP = hero.status.MAX_SP * rate;

            rate = cBattleRandom.Range(0.5f, 0.5f);
            hero.status.SetBP(hero.status.MAX_BP * rate);
        }
    }

    protected override void SetMission()
    {
        base.SetMission();
        // The base mission setup runs first, then the mission manager applies its block command.
        mMissionManager.SetBlockCommand();
    }

    public override bool IsMissionExist()
    {
        return mMissionManager.IsMissionExist();
    }

    public override void RunMission(cHeroInfo hero, VoidDelegate callback)
    {
        mMissionManager.Run(hero, callback);
    }

    public override DataFormMission.EMissionType GetMissionType()
    {
        return mMissionManager.GetMissionType();
    }

    protected override void SetWeapon()
    {
        // Weapons come from Core's own data rather than from a weapon the player selected.
        Core.SetWeapon();
    }
}

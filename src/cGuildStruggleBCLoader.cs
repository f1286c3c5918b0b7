/*
 * Runs a guild struggle battle on the current castle space's map, falling back to "Stage1" when no
 * space is set. Auto mode is always on. A mission manager created in Init drives NPC creation,
 * stage and wave starts, hero updates and the defeat timing. Init must run before the other calls
 * that use mMissionManager. Either defeat path ends in QueryBattleComplete. There, Result chooses
 * the win or lose popup from the battle simulation data and then restores the placement group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class cGuildStruggleBCLoader : cBattleControllerLoader
{
    #region cBattleControllerLoader override

    protected override string GetUIScene()
    {
        return "BattleUIGuildStruggle";
    }

    protected override bool GetBattleAutoMode()
    {
        return true;
    }    

    public override void AllLoadGameResources()
    {
        mMissionManager.CreateNPC();
        LoadGameResources();
    }

    /// <summary>
    /// The mission manager is built from Core after base.Init.
    /// </summary>
    public override void Init()
    {
        base.Init();
        mMissionManager = new cMissionManager(Core);
    }

    public override IEnumerator LoadMap()
    {
        DataFormGuildCastleSpaceInfo castle_space = cGuildStruggleManager.Instance.CurrCastleSpace;

        string map_name = "Stage1";
        if (castle_space != null)
            map_name = castle_space.map_name;

        // -1 is passed as the extra map data, the same value GetLoadMapData reports.
        int boss_info_no = -1;

        View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(map_name, boss_info_no);
    }
    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        DataFormGuildCastleSpaceInfo castle_space = cGuildStruggleManager.Instance.CurrCastleSpace;

        mapName = "Stage1";
        if (castle_space != null)
            mapName = castle_space.map_name;

        additionalData = -1;
    }

    /// <summary>
    /// No server call is made here. ResultStartBattle(null) runs directly and only sets up the
    /// enemy.
    /// </summary>
    protected override void InitBattle()
    {
        ResultStartBattle(null);
    }    

    private void ResultStartBattle(Result res)
    {
        SetEnemy();
    }

    private void SetEnemy()
    {
        // SetEnemyData runs first, so the enemy team has a leader hero before its number and
        // costume are read.
        Core.SetEnemyData();

        string user_nick = GlobalData.Instance.UserInfo.mNick;
        string enemy_nick = string.Empty;

        // A user_no of 0 or less shows the localized defender label instead of a nickname.
        if (cGuildStruggleManager.Instance.EnemyInfo.user_no <= 0)
            enemy_nick = DataString.Get("UI_TEXT_GUILD_STRUGGLE_DEFFENDER");
        else
            enemy_nick = cGuildStruggleManager.Instance.EnemyInfo.nick_name;

        int user_hero = Core.UserTeam.LeaderHero.hero_info_no;
        int user_costume = Core.UserTeam.LeaderHero.CostumeInfo.costume_info_no;

        int enemy_hero = Core.EnemyTeam.LeaderHero.hero_info_no;
        int enemy_costume = Core.EnemyTeam.LeaderHero.CostumeInfo.costume_info_no;

        // ui
        View.BattleUI.ColosseumInfo.InitWithReplayData(user_nick, enemy_nick, 
            user_hero, enemy_hero, false,
            user_costume, enemy_costume);
    }    

    protected override void MakeEnemyActorComplete()
    {
        if (GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }

        cFader.FadeIn(false);
    }

    /// <summary>
    /// Records the attacker's result in the damage meter. Result then picks the popup from the
    /// simulation data, not from isWin.
    /// </summary>
    public override void QueryBattleComplete(bool isWin)
    {
        cDamageMeterManager.Instance.SetAttackerTeamWin(isWin);
        Result();
    }

    private void Result()
    {
        // The stored complete result is copied from the struggle manager before the popup starts.
        mBattleCompleteResult = cGuildStruggleManager.Instance.BattleCompleteResult;
        if (GlobalData.Instance.BattleSimulateDataManager.IsUserWin)
        {
            WinBattle();
        }
        else if (!GlobalData.Instance.BattleSimulateDataManager.IsUserWin)
        {
            LoseBattle();
        }
        else
        {
            Controller.GotoLobby();
        }

        // Runs right after the popup coroutine starts, whichever outcome was chosen.
        RevertCurrentGroup();
    }

    private void RevertCurrentGroup()
    {
        // Restores the placement group index and clears the social group flag.
        cPlacementGroupManager.Instance.RevertCurrentGroupIndex();

        cColosseum_New.IsSetCurrSocialGroup = false;
    }

    private void WinBattle()
    {
        StartCoroutine(_WinBattle());
    }

    /// <summary>
    /// Returns early if the controller or its Core is gone. The check is repeated after waiting for
    /// the center text. The popup is created inactive in the leader camera callback and filled with
    /// the current castle number and space number.
    /// </summary>
    private IEnumerator _WinBattle()
    {
        if(Controller == null || Controller.Core == null)
        {
            yield break;
        }

        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
        for (int i = 0; i < heros.Count; ++i)
        {
            if (!heros[i].IsDead)
            {
                cActor actor = cActorManager.Instance.GetActor(heros[i]);
                actor.Victory(false);
            }
        }

        cBattleTimer.LockSpeed = true;
        Time.timeScale = 1f;

        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0f, () =>
        {
            is_finished = true;
        });

        while (!is_finished)
        {
            yield return 0;
        }

        GameObject uiObj = null;

        if (Controller == null || Controller.Core == null)
        {
            yield break;
        }

        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true, () =>
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_Struggle");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            uiObj.SetActive(false);
        }));

        uiObj.SetActive(true);

        int castle_info_no = cGuildStruggleManager.Instance.CurrCastleSpace.castle_info_no;
        int space_num = cGuildStruggleManager.Instance.CurrCastleSpace.space_num;

        cUIResultWinGuildStruggle ui = uiObj.GetComponent<cUIResultWinGuildStruggle>();
        ui.SetData(castle_info_no, space_num);
    }

    private void LoseBattle()
    {
        StartCoroutine(_LoseBattle());
    }

    /// <summary>
    /// Waits 1.5 seconds without victory poses or center text, then shows the lose popup in the
    /// same way as the win path.
    /// </summary>
    private IEnumerator _LoseBattle()
    {
        yield return new WaitForSeconds(1.5f);

        GameObject uiObj = null;

        if (Controller == null || Controller.Core == null)
        {
            yield break;
        }

        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false, () =>
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultLose_Struggle");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            uiObj.SetActive(false);
        }));

        uiObj.SetActive(true);

        int castle_info_no = cGuildStruggleManager.Instance.CurrCastleSpace.castle_info_no;
        int space_num = cGuildStruggleManager.Instance.CurrCastleSpace.space_num;

        cUIResultLoseGuildStruggle ui = uiObj.GetComponent<cUIResultLoseGuildStruggle>();
        ui.SetData(castle_info_no, space_num);
    }

    public override bool DefeatCheck()
    {
        // Reaching colosseum_play_time ends the battle as a user defeat and returns true.
        if (cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime <= 0.0f)
        {
            StartCoroutine(UserTeamDefeat());
            return true;
        }

        return base.DefeatCheck();
    }

    public override IEnumerator UserTeamDefeat()
    {
        cBattleTimer.Pause();

        // The wait adds 1 second to the time the mission manager returns. For example, a return of
        // 2 gives a 3-second wait before the result.
        float wait_time = mMissionManager.UserTeamDefeat();
        yield return new WaitForSeconds(1f + wait_time);

        QueryBattleComplete(false);
    }

    public override IEnumerator EnemyTeamDefeat()
    {
        // The mission manager is notified before the timer pauses, and the win is reported 1
        // second later.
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

    #endregion

    #region IBattleControllerLoader

    public override void LoadStageEvent()
    {
        mStageEventManager = null;
    }

    public override void UpdateHero(cHeroInfo hero)
    {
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
        // With a mission manager, the calls run in order: next wave, stage start, start effect,
        // then the callback. Without one, only the BattleStart center text runs before the
        // callback.
        if (mMissionManager != null)
        {
            mMissionManager.NextWave(() =>
            {
                mMissionManager.StageStart(()=>
                {
                    mMissionManager.ShowStartEffect(() => 
                    {
                        if (callback != null)
                            callback();
                    });
                });
            });
        }
        else
        {
            View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart, 0f, () =>
            {
                if (callback != null)
                    callback();
            });
        }
    }

    public override void NextWave(StageStartDelegate callback)
    {
        // Advances the mission wave, shows the NextBattle text and plays the start effect before
        // the callback.
        mMissionManager.NextWave(() =>
        {
            View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0f, () =>
            {
                mMissionManager.ShowStartEffect(() =>
                {
                    if (callback != null)
                        callback();
                });
            });
        });
    }

    public override void PlayBGM()
    {
        ESoundManager.Instance.Play(9, false);
    }

    public override void SetInitStatus(cHeroInfo hero, bool is_enemy)
    {
        // The same fixed ranges apply to both teams, so is_enemy has no effect. AP is 60–80% of
        // MAX_AP. SP and BP have equal bounds, so they are set to half their maximums.
        float ap = cBattleRandom.Range(0.6f, 0.8f);
        hero.status.AP = cHeroStatus.MAX_AP * ap;

        float sp = cBattleRandom.Range(0.5f, 0.5f);
        hero.status.SP = hero.status.MAX_SP * sp;

        float bp = cBattleRandom.Range(0.5f, 0.5f);
        hero.status.SetBP(hero.status.MAX_BP * bp, false);
    }

    protected override void SetMission()
    {
        base.SetMission();

        // Blocked commands are set after the base mission setup.
        mMissionManager.SetBlockCommand();
    }

    protected cMissionManager mMissionManager;
    public cMissionManager MissionManager
    {
        get { return mMissionManager; }
    }

    /// <summary>
    /// Filled in Result from the struggle manager's BattleCompleteResult.
    /// </summary>
    protected JsonData mBattleCompleteResult;

    /// <summary>
    /// The mission queries and runs below go straight to mMissionManager.
    /// </summary>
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
        Core.SetWeapon();
    }

    private void OnDestroy()
    {
    }

    #endregion
}

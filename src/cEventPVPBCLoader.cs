/*
 * Runs the event PVP variant of a battle on cBattleControllerLoader, with auto mode on. The user's
 * side comes from the event-PVP hero setup and the enemy side from Core.SetEnemyData. A battle
 * ends when a team is all dead, or when the colosseum_play_time constant runs out; in that case
 * the remaining HP ratios decide the winner. On completion the outcome is read from
 * cEventPVPManager's completion JSON, and the user's and target's ranks are updated there. The win
 * or lose coroutine then shows its popup after the leader camera sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cEventPVPBCLoader : cBattleControllerLoader
{
    /// <summary>
    /// Filled from cEventPVPManager in QueryBattleComplete just before Result reads it, so the
    /// outcome shown comes from this data.
    /// </summary>
    private LitJson.JsonData mBattleCompleteResult = null;
    
    void OnDestroy ()
	{
	}

    protected override string GetUIScene() { return "BattleUIEventPVP"; }
    protected override bool GetBattleAutoMode() { return true; }

    public override void AllLoadGameResources() { LoadGameResources(); }

    public override IEnumerator LoadMap()
    {
        // Draws its own stage number; GetLoadMapData makes a separate draw.
        int rand = cBattleRandom.Range(1, 10);
        string mapName = "Stage" + rand;
        int additionalData = -1; //0~3 theme
        View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(mapName, additionalData);
    }

	public override void GetLoadMapData(ref string mapName, ref int additionalData)
	{
		int rand = cBattleRandom.Range(1, 10);
		mapName = "Stage" + rand;
		additionalData = -1; //0~3 theme
	}
	
	/// <summary>
	/// 전투 시작 데이타 수신 및 적팀 세팅
	/// </summary>
	protected override void InitBattle()
    {
        ResultStartBattle(null);
    }

    private void ResultStartBattle(Result res)
    {
        // 상대 진영 세팅
        SetEnemy();
    }

    public override void SetUserHeroData() 
    { 
        Core.SetUserHeroDataByEventPVP();
    }

    private void SetEnemy()
    {
        Core.SetEnemyData();
        View.BattleUI.EventPVPGaugeInfo.Init();
    }

    protected override void MakeEnemyActorComplete()
    {
        // Shared resources load only on wave 0; the fade-in runs on every call.
        if (GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }

        cFader.FadeIn(false);
    }

    public override void QueryBattleComplete(bool isWin)
    {
        // isWin only reaches the damage meter here; the popup shown follows the completion data's
        // type.
        cDamageMeterManager.Instance.SetAttackerTeamWin(isWin);
        
        mBattleCompleteResult = cEventPVPManager.Instance.EventPVPCompleteResult;

        Result();
    }

    private void SetMyRank(int type, int old_rank, int new_rank)
    {
        // Types other than Lose and Win change no rank, and a loss changes only the user's rank.
        // On a win the target takes old_rank from the server data and the user takes new_rank. For
        // example, old_rank 40 and new_rank 25 put the target at 40 and the user at 25.
        switch (type)
        {
            // 패배
            case (int)EBattleResult.Lose:
                cEventPVPManager.Instance.EventPVPDetail.my_rank = new_rank;
                break;

            // 승리
            case (int)EBattleResult.Win:
                cEventPVPManager.Instance.EventPVPEnemyList.enemy_list[cEventPVPManager.Instance.TargetIndex].rank = old_rank;
                cEventPVPManager.Instance.EventPVPDetail.my_rank = new_rank;
                break;
        }
    }

    private void Result()
    {
        var data = mBattleCompleteResult;
        int type = (int)data["type"];

        int old_rank = (int)data["old_rank"];
        int new_rank = (int)data["new_rank"];

        // 0:패배, 1:승리
        SetMyRank(type, old_rank, new_rank);
        // A type that is neither Win nor Lose returns to the lobby with no popup.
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
    }

    private void WinBattle()
    {
        StartCoroutine(_WinBattle());
    }

    private IEnumerator _WinBattle()
    {
        //아군들을 모두 승리 모션
        var heros = Controller.Core.UserTeam.GetHeroList();
        // Only living heroes play the victory motion.
        for (int i = 0; i < heros.Count; ++i)
        {
            if (heros[i].IsDead == true)
                continue;

            cActor actor = cActorManager.Instance.GetActor(heros[i]);
            actor.Victory(false);
        }

        // Speed is locked and the time scale is set back to 1 before the end text plays.
        cBattleTimer.LockSpeed = true;
        Time.timeScale = 1;

        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0,
            () =>
            {
                is_finished = true;
            }
        );

        // Waits a frame at a time until the BattleEnd text's callback sets the flag.
        while (is_finished == false)
            yield return 0;

        GameObject uiObj = null;
        // The popup is created inactive in the camera callback and shown only after the camera
        // coroutine ends. That callback has to have run by then, or uiObj is still null.
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true,
            () =>
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_EventPVP");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
        ));

        uiObj.SetActive(true);
        cUIResultWinEventPVP ui = uiObj.GetComponent<cUIResultWinEventPVP>();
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
        // The loss path waits 1.5 seconds instead of playing victory motions.
        yield return new WaitForSeconds(1.5f);

        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false,
            () =>
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultLose_EventPVP");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
        ));

        uiObj.SetActive(true);
        cUIResultLoseEventPVP ui = uiObj.GetComponent<cUIResultLoseEventPVP>();
        ui.SetListItem();
        ui.SoundLosePlay();

        ui.MakeDarkBG(0f);
    }

    float GetTeamHPRatio(cTeamInfo team)
    {
        // HP is summed over the team's hero list into long totals. For example, heroes at 400/1000
        // and 200/500 give 600/1500 = 0.4. A total max HP of zero returns 0 rather than dividing.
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
        //이벤트pvp는 종료시점에 도달하면 남은 HP 비율로 승패를 결정함
        if (cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime <= 0)
        {
            float user_ratio = GetTeamHPRatio(Core.UserTeam);
            float enemy_ratio = GetTeamHPRatio(Core.EnemyTeam);

            // Only a strictly higher enemy ratio is a loss, so a tie goes to the user: 0.4 against
            // 0.4 starts EnemyTeamDefeat.
            if (enemy_ratio > user_ratio)
                StartCoroutine(UserTeamDefeat());
            else
                StartCoroutine(EnemyTeamDefeat());

            return true;
        }

        return base.DefeatCheck();
    }

    /// <summary>
    /// Reports a loss after one second without pausing the timer; EnemyTeamDefeat pauses it first.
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
        // The callback runs once the BattleStart text completes and may be null.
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
        // AP starts at a random 60 to 80 percent of MAX_AP; SP and BP use ratios drawn with both
        // bounds at 0.5.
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

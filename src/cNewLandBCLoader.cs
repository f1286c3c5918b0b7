using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle loader of the new land's battles (plunder, occupation, hot land, reclaim). The fight the
/// client simulated before the start plays again on its own from the same seed and data, and the
/// result screen shows what the server gave for it (cNewLandManager.mResultInfo).
/// </summary>
public class cNewLandBCLoader : cBattleControllerLoader
{
    protected override string GetUIScene() { return "BattleUINewLand"; }
    protected override bool GetBattleAutoMode() { return true; }

    public override void AllLoadGameResources() { LoadGameResources(); }

    public override IEnumerator LoadMap()
    {
        string mapName = null;
        int additionalData = 0;
        GetLoadMapData(ref mapName, ref additionalData);
        View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(mapName, additionalData);
    }

    /// <summary>
    /// One of the territory maps, as the new land's replays pick them.
    /// </summary>
    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        switch (Random.Range(0, 3))
        {
        case 0: mapName = "war_territory_01"; break;
        case 1: mapName = "war_territory_02"; break;
        default: mapName = "park_01"; break;
        }
        additionalData = -1;
    }

    /// <summary>
    /// Both teams' gauges under the two players' names (the damage meter's) and leaders.
    /// </summary>
    protected override void InitBattle()
    {
        Core.SetEnemyData();
        View.BattleUI.ColosseumInfo.InitWithReplayData(cDamageMeterManager.Instance.AttackerInfo.nickname, cDamageMeterManager.Instance.DefenderInfo.nickname,
            GetLeaderInfoNo(Core.UserTeam), GetLeaderInfoNo(Core.EnemyTeam), false);
    }

    private int GetLeaderInfoNo(cTeamInfo team)
    {
        return team.LeaderHero != null ? team.LeaderHero.hero_info_no : team.GetHeroList()[0].hero_info_no;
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
    /// The result screen follows the server's result of the start; isWin only feeds the damage
    /// meter.
    /// </summary>
    public override void QueryBattleComplete(bool isWin)
    {
        cDamageMeterManager.Instance.SetAttackerTeamWin(isWin);
        GlobalData.Instance.UserInfo.talentManager.SetOrigTalent();
        if (cNewLandManager.Instance.mResultInfo.result_type != 0)
            StartCoroutine(_WinBattle());
        else
            StartCoroutine(_LoseBattle());
    }

    private IEnumerator _WinBattle()
    {
        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
        for (int i = 0; i < heros.Count; i++)
        {
            if (!heros[i].IsDead)
                cActorManager.Instance.GetActor(heros[i]).Victory(false);
        }
        cBattleTimer.LockSpeed = true;
        Time.timeScale = 1f;
        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0f, () => { is_finished = true; });
        while (!is_finished)
            yield return 0;

        yield return StartCoroutine(ShowResult(true));
    }

    private IEnumerator _LoseBattle()
    {
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowResult(false));
    }

    /// <summary>
    /// A plunder shows its plunder screen won or lost; an occupation (or a hot land) and a reclaim
    /// show the land taken, or the occupation's loss.
    /// </summary>
    private IEnumerator ShowResult(bool is_win)
    {
        cNewLandManager.EBattleType battle_type = cNewLandManager.Instance.BattleType;
        bool is_land_lost = battle_type != cNewLandManager.EBattleType.Plunder && !is_win;
        string popup;
        if (battle_type == cNewLandManager.EBattleType.Plunder)
            popup = "Popup_ResultWin_Plunder_New";
        else if (is_land_lost)
            popup = "Popup_ResultLose_Occupation";
        else if (battle_type == cNewLandManager.EBattleType.Reclaim)
            popup = "Popup_Result_Reclaim";
        else
            popup = "Popup_ResultWin_Plunder_Occupat";

        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, is_win, () =>
        {
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, LocalDefine.GetPopupPrefab(popup));
            uiObj.SetActive(false);
        }));
        uiObj.SetActive(true);

        if (is_land_lost)
        {
            uiObj.GetComponent<PopupBase>().MakeDarkBG(0f);
            yield break;
        }
        cUINewLandResultPopup ui = uiObj.GetComponent<cUINewLandResultPopup>();
        if (battle_type == cNewLandManager.EBattleType.Plunder)
            ui.SetDataPlunder((int)GlobalData.Instance.BattleSimulateDataManager.EnemyDamageHP);
        else if (battle_type == cNewLandManager.EBattleType.Reclaim)
            ui.SetDataReclaim(cNewLandManager.Instance.ReclaimLandInfo);
        else
            ui.SetDataOccupy(cNewLandManager.Instance.SearchInfo.GetNewLandInfo(0));
        ui.MakeDarkBG(0f);
    }

    /// <summary>
    /// As the simulation ran it (cColosseumBCLoader): the attackers lose when the play time runs
    /// out.
    /// </summary>
    public override bool DefeatCheck()
    {
        if (cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime <= 0f)
        {
            StartCoroutine(UserTeamDefeat());
            return true;
        }
        return base.DefeatCheck();
    }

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

    public override void LoadStageEvent()
    {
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
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart, 0f, () =>
        {
            if (callback != null)
                callback();
        });
    }

    public override void NextWave(StageStartDelegate callback)
    {
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0f, () =>
        {
            if (callback != null)
                callback();
        });
    }

    public override void PlayBGM()
    {
        ESoundManager.Instance.Play(2911, false);
    }

    /// <summary>
    /// As the simulation started it (cColosseumBCLoader): AP at 60 to 80 percent, SP and BP at half.
    /// </summary>
    public override void SetInitStatus(cHeroInfo hero, bool is_enemy)
    {
        hero.status.AP = cHeroStatus.MAX_AP * cBattleRandom.Range(0.6f, 0.8f);
        hero.status.SP = hero.status.MAX_SP * cBattleRandom.Range(0.5f, 0.5f);
        hero.status.SetBP(hero.status.MAX_BP * cBattleRandom.Range(0.5f, 0.5f), false);
    }
}

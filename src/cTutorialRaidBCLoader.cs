/*
 * Runs the scripted tutorial boss fight. The user team is built from the tutorial opening
 * mercenaries, and the enemy team holds a single boss from GetHugeBoss, whose boss battle info
 * names the map and, through mBoss, the music. Enemy actors are made invisible once built, and
 * PreActorposition then hides the battle UI, sets and locks the speed and plays the boss entrance
 * before fighting starts. Wave start fades the screen and hands control to the tutorial manager.
 * QueryBattleComplete is empty, so the defeat coroutines show no result popup by themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cTutorialRaidBCLoader : cBattleControllerLoader
{
    /// <summary>
    /// Set by SetBoss and read by PlayBGM, so the music lookup needs InitBattle to have run first.
    /// </summary>
    private cHeroInfo mBoss;
    private LitJson.JsonData mBattleCompleteResult;
    private int mPrevRank;
    private bool mUpdateBoss = true;
    private bool mbTutoFirstStun = true;

    protected override string GetUIScene()
    {
        return "BattleUITutorialRaid";
    }

    protected override bool GetBattleAutoMode()
    {
        return false;
    }

    public override void AllLoadGameResources()
    {
        LoadGameResources();
    }

    public override IEnumerator LoadMap()
    {
        // The screen is put in its faded-out state immediately, before the map starts loading.
        cFader.FadeOutImmediate();
        DataFormTutorialOpening opening_form = GameData.Instance.mTutorialOpening.GetHugeBoss();
        string mapName = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(opening_form.mercenary_info_no).map_name;
        // The boss's mercenary number doubles as the map's additional data.
        int additionalData = opening_form.mercenary_info_no;
        View.BattleMapManager = new cBattleMapManager(Controller);
        yield return View.BattleMapManager.LoadMap(mapName, additionalData);
    }

    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        DataFormTutorialOpening openingForm = GameData.Instance.mTutorialOpening.GetHugeBoss();
        mapName = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(openingForm.mercenary_info_no).map_name;
        additionalData = openingForm.mercenary_info_no;
    }

    protected override void LoadMapComplete()
    {
        // Adds a blizzard background effect at a fixed position and Y rotation once the map is in
        // place.
        GameObject blizzard = cEffectManager.InstantiateEffect("background_blizzard1", true);
        blizzard.transform.position = new Vector3(3.29f, -2.8f, 5.34f);
        blizzard.transform.eulerAngles = new Vector3(0f, 183.066f, 0f);
    }

    protected void WriteItemInfo(LitJson.JsonWriter writer)
    {
    }

    protected void WritePartyInfo(LitJson.JsonWriter writer)
    {
    }

    protected override void InitBattle()
    {
        ResultStartBattle(null);
    }

    private void ResultStartBattle(Result res)
    {
        SetBoss();
    }

    /// <summary>
    /// Builds the boss from the huge-boss entry with hero id -1. Its level is set before Init, then
    /// it gets default skill levels and its skill list from the hero skill table before joining the
    /// enemy team. Its cell comes from entry 2 of LocalDefine.PositionIndex, split into column
    /// index % 3 and row index / 3; an index of 7, for example, gives (1, 2).
    /// </summary>
    private void SetBoss()
    {
        DataFormTutorialOpening openingForm = GameData.Instance.mTutorialOpening.GetHugeBoss();
        int bossInfoNo = openingForm.mercenary_info_no;
        int[] positions = LocalDefine.PositionIndex;
        int slot = 2;
        cHeroInfo boss = new cHeroInfo(-1, cDataUtil.GetDataFormHero(bossInfoNo));
        boss.IsEnemy = true;
        boss.LevelInfo.Level = openingForm.mercenary_level;
        mBoss = boss;
        boss.Init();
        boss.SetDefaultSkillLevel();
        boss.position = new Point2D(positions[slot] % 3, positions[slot] / 3);
        boss.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(boss.hero_info_no));
        Core.EnemyTeam.SetHero(boss, true);
    }

    /// <summary>
    /// Resources load on the first wave only; every enemy actor is then made fully transparent, so
    /// the boss stays hidden until its entrance.
    /// </summary>
    protected override void MakeEnemyActorComplete()
    {
        if(GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }
        cActor[,] enemyActors = cActorManager.Instance.GetEnemyActorList();
        // The enemy actor array is a 2D grid that can hold empty cells, hence the null check.
        foreach(cActor actor in enemyActors)
        {
            if(actor != null)
            {
                actor.SetAlpha(0f, 0f);
            }
        }
    }

    /// <summary>
    /// Only run types 0 and 1 move heroes. For those, each living hero is tweened 15 units forward
    /// on z over 1.5 seconds while playing its run animation, and the tween follows the time scale.
    /// </summary>
    protected override void HeroRunForward()
    {
        int runType = GlobalData.Instance.GetHeroRunType();
        if(runType != 0 && runType != 1)
        {
            return;
        }
        List<cHeroInfo> heros = Core.UserTeam.GetHeroList();
        for(int i = 0; i < heros.Count; i++)
        {
            if(heros[i].IsDead)
            {
                continue;
            }
            cActor actor = cActorManager.Instance.GetActor(heros[i]);
            TweenPosition.Begin(actor.ActorObject, 1.5f, actor.transform.localPosition + new Vector3(0f, 0f, 15f)).ignoreTimeScale = false;
            actor.Run(true);
        }
    }

    public override void QueryBattleComplete(bool isWin)
    {
    }

    private void Result(LitJson.JsonData data)
    {
    }

    private void WinBattle(int damage, int totalDamage, int rankUp, int rank)
    {
        StartCoroutine(_WinBattle(damage, totalDamage, rankUp, rank));
    }

    /// <summary>
    /// Every living user hero plays its victory animation, the speed is locked at time scale 1, and
    /// the coroutine polls each frame until the battle-end text finishes. It then creates the guild
    /// raid result popup hidden inside the leader camera callback and shows it afterwards. Only
    /// damage reaches the popup; totalDamage, rankUp and rank are not read.
    /// </summary>
    private IEnumerator _WinBattle(int damage, int totalDamage, int rankUp, int rank)
    {
        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
        for(int i = 0; i < heros.Count; i++)
        {
            if(!heros[i].IsDead)
            {
                cActor actor = cActorManager.Instance.GetActor(heros[i]);
                actor.Victory(true);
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
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true, new cBattleControllerLoader.VoidDelegate(() =>
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Result_GuildRaid_New");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            uiObj.SetActive(false);
        }), false));
        uiObj.SetActive(true);
        cUIGuildRaidWinPopup ui = uiObj.GetComponent<cUIGuildRaidWinPopup>();
        ui.SetData(false, damage);
    }

    private void LoseBattle(int damage, int totalDamage, int rankUp, int rank)
    {
        StartCoroutine(_LoseBattle(damage, totalDamage, rankUp, rank));
    }

    /// <summary>
    /// Skips the victory animation and end text, but otherwise shows the same popup with the same
    /// SetData call as the win path.
    /// </summary>
    private IEnumerator _LoseBattle(int damage, int totalDamage, int rankUp, int rank)
    {
        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false, new cBattleControllerLoader.VoidDelegate(() =>
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Result_GuildRaid_New");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            uiObj.SetActive(false);
        }), false));
        uiObj.SetActive(true);
        cUIGuildRaidWinPopup ui = uiObj.GetComponent<cUIGuildRaidWinPopup>();
        ui.SetData(false, damage);
    }

    /// <summary>
    /// Both defeat coroutines pause the battle timer, wait a second and then call the empty
    /// QueryBattleComplete.
    /// </summary>
    public override IEnumerator UserTeamDefeat()
    {
        cBattleTimer.Pause();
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

    /// <summary>
    /// Sets the loading bar to full, runs LocalDefine.ieWaitFrameDrop, and waits as long as the
    /// fade-out reports. After one more end of frame it closes the loading view and starts the
    /// tutorial with a null argument.
    /// </summary>
    private IEnumerator _controllerWaveStart()
    {
        if(View != null)
        {
            View.updateLoadingProgress(1f);
        }
        yield return StartCoroutine(LocalDefine.ieWaitFrameDrop());
        yield return new WaitForSeconds(cFader.FadeOut(1f, false));
        yield return new WaitForEndOfFrame();
        if(View != null)
        {
            View.endLoadingProgress();
        }
        cTutorialManager.Instance.LoadTutorial(null, false);
    }

    protected override void ControllerWaveStart()
    {
        StartCoroutine(_controllerWaveStart());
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

    /// <summary>
    /// Hides the battle UI and sets normal speed (step 0) with the speed locked, so the
    /// boss intro plays before any fighting.
    /// </summary>
    public override IEnumerator PreActorposition()
    {
        // The whole battle UI root is hidden during the entrance, with auto mode switched on and
        // macro mode off.
        cBattleView.ViewInstance.BattleUI.UIRootObject.gameObject.SetActive(false);
        cBattleView.ViewInstance.BattleController.AutoMode = true;
        cBattleView.ViewInstance.BattleController.ShowAddtiveIcon = true;
        cBattleView.ViewInstance.BattleController.MacroMode = false;
        cBattleTimer.SetSpeedOnly(0);
        cBattleTimer.LockSpeed = true;
        // Grid cell (1, 1) of the enemy team is taken as the boss for the entrance.
        cHeroInfo hero = Core.EnemyTeam.GetHero(1, 1);
        cActor actor = cActorManager.Instance.GetActor(hero);
        actor.SetAlpha(1f, 0f);
        actor.SceneStart(true);
        // Shakes the battle camera while the boss plays its scene start, then waits 2.5 seconds
        // before animation 23 and the Appear action; the coroutine ends after the current
        // animation's length.
        StartCoroutine(ieShakeEx(makeShakeHash(0.25f, 0.25f, 0.25f, 0.05f, 6f), cBattleView.ViewInstance.BattleCamera.gameObject));
        yield return new WaitForSeconds(2.5f);
        View.AnimationManager.Play(23, false);
        actor.SetAlpha(1f, 0f);
        actor.Appear(true);
        yield return new WaitForSeconds(actor.GetCurrentAnimationTime());
    }

    /// <summary>
    /// No start text is shown; the callback, when given, runs at once.
    /// </summary>
    public override void StageStart(cBattleControllerLoader.StageStartDelegate callback)
    {
        if(callback != null)
        {
            callback();
        }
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

    /// <summary>
    /// After 3 seconds the camera shakes, and 2.5 seconds later the boss is shown. A boss at full
    /// HP plays its first appearance with the BossAppear camera action; any other plays its
    /// reappearance.
    /// </summary>
    private IEnumerator BossAppear()
    {
        cHeroInfo hero = Core.EnemyTeam.GetHero(1, 1);
        cActor actor = cActorManager.Instance.GetActor(hero);
        yield return new WaitForSeconds(3f);
        StartCoroutine(ieShakeEx(makeShakeHash(0.25f, 0.25f, 0.25f, 0.05f, 6f), cBattleView.ViewInstance.BattleCamera.gameObject));
        yield return new WaitForSeconds(2.5f);
        actor.ShowActor();
        if(hero.status.IsMaxHP)
        {
            actor.Appear(true);
            View.AnimationManager.PlayWithCamerAction(seltanex.BattleAnimation.cCameraAnimationData.EAnimationType.BossAppear);
        }
        else
        {
            actor.ReAppear(true);
            View.AnimationManager.PlayWithCamerAction(seltanex.BattleAnimation.cCameraAnimationData.EAnimationType.BossReAppear);
        }
        yield return new WaitForSeconds(actor.GetCurrentAnimationTime());
    }

    public override void PlayBGM()
    {
        DataFormBossBattleInfo bossBattleInfo = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(mBoss.hero_info_no);
        ESoundManager.Instance.Play(bossBattleInfo.sound_info_no, false);
    }

    /// <summary>
    /// Replaces the user team with a new one built from the tutorial mercenary list and clears the
    /// helper. Each hero takes its level from its entry and its slot from procedure - 1, so
    /// procedure 1 takes sequence position 0. Each hero's own IsLeader value is passed to SetHero.
    /// </summary>
    public override void SetUserHeroData()
    {
        Core.Helper = null;
        cTeamInfo team = new cTeamInfo(Core);
        team.init();
        List<DataFormTutorialOpening> mercenaries = GameData.Instance.mTutorialOpening.GetMercenary();
        for(int i = 0; i < mercenaries.Count; i++)
        {
            cHeroInfo hero = new cHeroInfo(-1, cDataUtil.GetDataFormHero(mercenaries[i].mercenary_info_no));
            hero.IsEnemy = false;
            hero.LevelInfo.Level = mercenaries[i].mercenary_level;
            hero.position = LocalDefine.GetHeroPositionBySequence(mercenaries[i].procedure - 1);
            hero.Init();
            hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero.hero_info_no));
            team.SetHero(hero, hero.IsLeader);
        }
        Core.UserTeam = team;
    }

    protected override void CustomControllerSetting()
    {
        base.CustomControllerSetting();
        // The tutorial battle starts at normal speed (step 0).
        cBattleTimer.SetSpeed(0, true);
    }
}

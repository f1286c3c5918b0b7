/*
 * Runs a battle set up for scenario testing, taking the map name, boss number, event time and
 * scenario number from the cScenarioTestController singleton. After the map loads, the first wave
 * loads global and custom resources. Once the battle UI is loaded, the stage event named by the
 * controller plays if it exists; otherwise the actors are positioned normally. Most battle hooks
 * are left empty and both defeat checks return false, so these overrides never end the battle.
 */
using System.Collections;
using UnityEngine;

public class cScenarioTestBCLoader : cBattleControllerLoader
{
    public override void Init()
    {
        base.Init();
    }

    protected override string GetUIScene()
    {
        return "BattleUINormal";
    }

    protected override bool GetBattleAutoMode()
    {
        // Auto mode is on only when the stored preference equals 1; a missing value defaults to 0,
        // which leaves it off.
        return cCustomPrefs.GetInt(PlayerPrefsString.GetBattleAutoMode(), 0) == 1;
    }

    public override void AllLoadGameResources()
    {
        // LoadMap is an iterator, so it is started as a coroutine to run its body.
        StartCoroutine(LoadMap());
    }

    public override IEnumerator LoadMap()
    {
        string mapName = cScenarioTestController.Instance.MapName;
        // The boss number is passed as the map's additional data, as GetLoadMapData also reports.
        int additionalData = cScenarioTestController.Instance.BossInfoNo;
        View.BattleMapManager = new cBattleMapManager(Controller);
        yield return View.BattleMapManager.LoadMap(mapName, additionalData);
    }

    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        mapName = cScenarioTestController.Instance.MapName;
        additionalData = cScenarioTestController.Instance.BossInfoNo;
    }

    protected override void LoadMapComplete()
    {
        if(GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }
    }

    protected override void MakeEnemyActorComplete()
    {
    }

    /// <summary>
    /// With a stage event for the controller's event time, the actors are positioned with type 3,
    /// the screen fades in over one second, the event plays, and its heroes are then restored.
    /// Without one, PreActorposition runs first and the positioning type comes from GetHeroRunType.
    /// </summary>
    private void LoadBattleUIComplete()
    {
        if(View != null)
        {
            View.endLoadingProgress();
        }
        LoadStageEvent();
        int event_no = cScenarioTestController.Instance.EventTime;
        if(IsStageEventExist(event_no))
        {
            StartCoroutine(CoroutineManager.CoroutineWithCallback(this, View.ActorPositioning(3), new CoroutineManager.CoroutineDelegate(() =>
            {
                StartCoroutine(CoroutineManager.CoroutineWithCallback(this, cFader.ieFadeIn(1f, false), new CoroutineManager.CoroutineDelegate(() =>
                {
                    PlayStageEvent(event_no, new cStageEventManager.FinishDelegte(() =>
                    {
                        StartCoroutine(RestoreStageEventHero(event_no, new cStageEventManager.FinishDelegte(() => { })));
                    }));
                })));
            })));
        }
        else
        {
            StartCoroutine(CoroutineManager.CoroutineWithCallback(this, PreActorposition(), new CoroutineManager.CoroutineDelegate(() =>
            {
                StartCoroutine(CoroutineManager.CoroutineWithCallback(this, View.ActorPositioning(GlobalData.Instance.GetHeroRunType()), new CoroutineManager.CoroutineDelegate(() => { })));
            })));
        }
    }

    protected override void SetMission()
    {
        base.SetMission();
    }

    public override void LoadStageEvent()
    {
        int scenarioNo = cScenarioTestController.Instance.ScenarioNo;
        cStageEventManager stageEventManager = new cStageEventManager();
        stageEventManager.SetCore(Core);
        // isShowScenario selects between loading the scenario itself and loading it as a mission;
        // PreLoad runs before the manager is stored in mStageEventManager.
        if(GlobalData.Instance.isShowScenario)
        {
            stageEventManager.Load(scenarioNo);
        }
        else
        {
            stageEventManager.LoadMission(scenarioNo);
        }
        stageEventManager.PreLoad();
        mStageEventManager = stageEventManager;
    }

    public override void PlayBGM()
    {
    }

    protected override void InitBattle()
    {
    }

    public override void QueryBattleComplete(bool isWin)
    {
    }

    protected override void SetCustomUI()
    {
    }

    public override IEnumerator UserTeamDefeat()
    {
        yield return 0;
    }

    public override IEnumerator EnemyTeamDefeat()
    {
        yield return 0;
    }

    /// <summary>
    /// Neither team is ever reported as defeated here.
    /// </summary>
    public override bool IsUserTeamDefeat()
    {
        return false;
    }

    public override bool IsEnemyTeamDefeat()
    {
        return false;
    }

    public override void UpdateHero(cHeroInfo hero)
    {
    }

    public override void UpdateHeroAP(cHeroInfo hero)
    {
    }

    public override void UpdateHeroSP(cHeroInfo hero)
    {
    }

    public override void UpdateHeroBP(cHeroInfo hero)
    {
    }

    public override void StageStart(cBattleControllerLoader.StageStartDelegate callback)
    {
    }

    public override void NextWave(cBattleControllerLoader.StageStartDelegate callback)
    {
    }
}

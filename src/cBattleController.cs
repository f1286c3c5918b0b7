// Runs one battle: makes the core and the loader for GlobalData.CoreType, keeps the battle's managers and
// modes (auto, macro, additive icons), drives the core and the battle clock each frame and starts each wave.
// Added to a hidden object while GlobalData.IsSimulateBattle is set, it plays the whole battle at once
// (cBattleCoreBase.MakeSimulateData) and calls SimulateFinishFunc.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using seltanex.BattleAnimation;

public class cBattleController : MonoBehaviour
{
	private cBattleCoreBase mCore;
	private cBattleView mView;
	private cBattleControllerLoader mBCLoader;
	private cCommandManager mCommandManager;
	private cSkillManager mSkillManager;
	private cBattleCommandHeroSelector mHeroSelector;
	private cBattleNetManager mBattleNetManager = new cBattleNetManager();
	private cSubject mNotifier = new cSubject();
	private bool mIsSimulate;

	private bool mAutoMode;
	private bool mMacroMode;
	private bool mShowAddtiveIcon;

	public SimulateFinish SimulateFinishFunc;

	/// <summary>
	/// Test toggle of the battle UI (critical button).
	/// </summary>
	public bool CriMode { get; set; }

	public cBattleCoreBase Core { get { return mCore; } }
	public cBattleView View { get { return mView; } }
	public cBattleControllerLoader BCLoader { get { return mBCLoader; } }
	public cCommandManager CommandManager { get { return mCommandManager; } }
	public cSkillManager SkillManager { get { return mSkillManager; } }
	public cBattleCommandHeroSelector HeroSelector { get { return mHeroSelector; } }
	public cBattleNetManager BattleNetManager { get { return mBattleNetManager; } }

	public bool AutoMode
	{
		get { return mAutoMode; }
		set
		{
			AutoModeWithoutSave = value;
			cCustomPrefs.SetInt(PlayerPrefsString.GetBattleAutoMode(), value ? 1 : 0, true);
		}
	}

	/// <summary>
	/// Sets the auto mode for this battle only (the mode's default), without keeping it as the player's choice.
	/// </summary>
	public bool AutoModeWithoutSave
	{
		set
		{
			mAutoMode = value;
			mNotifier.Notify(new cUIAutoModeChange(value));
		}
	}

	public bool MacroMode
	{
		get { return mMacroMode; }
		set
		{
			mMacroMode = value;
			mNotifier.Notify(new cUIShowMacroChange(value));
		}
	}

	public bool ShowAddtiveIcon
	{
		get { return mShowAddtiveIcon; }
		set
		{
			mShowAddtiveIcon = value;
			cCustomPrefs.SetInt(PlayerPrefsString.GetBattleShowAddtiveIcon(), value ? 1 : 0, true);
			mNotifier.Notify(new cUIShowAddtiveIconChange(value));
		}
	}

	public void AddObserver(IObserver observer)
	{
		mNotifier.Attach(observer);
	}

	void Awake()
	{
		mIsSimulate = GlobalData.Instance.IsSimulateBattle;
		ECoreType core_type = GlobalData.Instance.CoreType;
		// A battle on the screen: hits count their damage (raids, guild battles) and tell the battle of the dead.
		GameInfo.isBattleScene = !mIsSimulate;

		cBattleTimer.Init();

		// 숨은 전투도 영웅들이 GlobalData 의 컨트롤러로 코어를 찾는다.
		GlobalData.Instance.BattleController = this;
		if (!mIsSimulate)
		{
			mView = cBattleView.ViewInstance != null ? cBattleView.ViewInstance : (cBattleView)FindObjectOfType(typeof(cBattleView));
			if (mView != null)
				mView.BattleController = this;
		}

		mCore = MakeCore(core_type);
		mCore.Init();

		mCommandManager = new cCommandManager(mCore, this);
		mCommandManager.SetCommand(MakeUserCommandList(), true);
		mCommandManager.SetCommand(new cCommandDataLord[(int)cUserInfo.COMMAND_TYPE.MAX], false);
		mSkillManager = new cSkillManager(mCore, this);
		mHeroSelector = new cBattleCommandHeroSelector(this);

		mBCLoader = AddLoader(core_type);
		if (mBCLoader == null)
		{
			Debug.LogError("cBattleController: no battle loader for core type " + core_type);
			return;
		}
		mBCLoader.SetController(this);
		mBCLoader.Init();
	}

	void Start()
	{
		if (mBCLoader == null)
			return;

		if (mIsSimulate)
		{
			// 숨은 전투: 끝까지 한 번에 돌리고 SimulateFinishFunc를 부른다.
			mCore.MakeSimulateData();
			return;
		}

		mBCLoader.SetUserHeroData();
		mBCLoader.AllLoadGameResources();
	}

	void Update()
	{
		if (mIsSimulate || mBCLoader == null)
			return;

		cBattleTimer.Update();
		mCore.Update();
	}

	void OnDestroy()
	{
		// 숨은 전투의 로더는 다른 오브젝트에 붙어 있으므로 함께 지운다.
		if (mIsSimulate && mBCLoader != null)
			Destroy(mBCLoader);

		if (GlobalData.Instance.BattleController == this)
			GlobalData.Instance.BattleController = null;
		if (!mIsSimulate)
			GameInfo.isBattleScene = false;
	}

	private cBattleCoreBase MakeCore(ECoreType core_type)
	{
		switch (core_type)
		{
		case ECoreType.Colosseum:				return new cBattleCorePVP(this);
		case ECoreType.EventPVP:				return new cBattleCoreEventPVP(this);
		case ECoreType.Replay:					return new cBattleCoreReplay(this);
		case ECoreType.GuildStruggle:			return new cBattleCoreGuildStruggle(this);
		case ECoreType.GuildStruggleReplay:		return new cBattleCoreGuildStruggleReplay(this);
		case ECoreType.TutorialBattleRaid:		return new cBattleCoreTutorialRaid(this);
		case ECoreType.NewLand:
			if (cNewLandManager.Instance.BattleType == cNewLandManager.EBattleType.Reclaim)
				return new cBattleCoreNewLandReclaim(this);
			return new cBattleCoreNewLand(this);
		}
		return new cBattleCoreNormal(this);
	}

	private cBattleControllerLoader AddLoader(ECoreType core_type)
	{
		switch (core_type)
		{
		case ECoreType.Normal:					return gameObject.AddComponent<cNormalBCLoader>();
		case ECoreType.Colosseum:				return gameObject.AddComponent<cColosseumBCLoader>();
		case ECoreType.FriendRaid:				return gameObject.AddComponent<cFreindRaidBCLoader>();
		case ECoreType.GuildBattle:				return gameObject.AddComponent<cGuildBattleBCLoader>();
		case ECoreType.GuildRaid:				return gameObject.AddComponent<cGuildRaidBCLoader>();
		case ECoreType.GuildWar:				return gameObject.AddComponent<cGuildWarBCLoader>();
		case ECoreType.GlobalRaid:				return gameObject.AddComponent<cGlobalRaidBCLoader>();
		case ECoreType.FriendMatch:				return gameObject.AddComponent<cFriendMatchBCLoader>();
		case ECoreType.TutorialBattleRaid:		return gameObject.AddComponent<cTutorialRaidBCLoader>();
		case ECoreType.ScenarioTest:			return gameObject.AddComponent<cScenarioTestBCLoader>();
		case ECoreType.InfiniteOrdeal:			return gameObject.AddComponent<cInfiniteTowerOrdealBCLoader>();
		case ECoreType.InfiniteChallenge:		return gameObject.AddComponent<cInfiniteTowerChallengeBCLoader>();
		case ECoreType.EventPVP:				return gameObject.AddComponent<cEventPVPBCLoader>();
		case ECoreType.Replay:					return gameObject.AddComponent<cReplayBCLoader>();
		case ECoreType.GuildStruggle:			return gameObject.AddComponent<cGuildStruggleBCLoader>();
		case ECoreType.GuildStruggleReplay:		return gameObject.AddComponent<cGuildStruggleReplayBCLoader>();
		case ECoreType.NewLand:
			// The hidden run only needs the team wipe-out checks.
			if (mIsSimulate)
				return gameObject.AddComponent<cColosseumBCLoader>();
			return gameObject.AddComponent<cNewLandBCLoader>();
		}
		return null;
	}

	/// <summary>
	/// The lord commands of the player's current command set (attack, defence, utility slot).
	/// </summary>
	private cCommandDataLord[] MakeUserCommandList()
	{
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		int[] command_set = user_info.mCommandSkill[user_info.CommandSetNo];
		cCommandDataLord[] list = new cCommandDataLord[(int)cUserInfo.COMMAND_TYPE.MAX];
		for (int i = 0; i < list.Length; i++)
		{
			DataFormCommand form = cDataUtil.GetCommand(command_set[i]);
			if (form != null)
				list[i] = new cCommandDataLord(i, form, true);
		}
		return list;
	}

	//===================================================================================================
	// Wave
	//===================================================================================================
	/// <summary>
	/// Called by the loader once a wave's actors and additives are ready.
	/// </summary>
	public void WaveStart()
	{
		StartCoroutine(ieWaveStart());
	}

	private IEnumerator ieWaveStart()
	{
		bool is_first_wave = GlobalData.Instance.WaveNo == 0;
		if (is_first_wave)
		{
			if (View.isLoadingProgress())
				View.endLoadingProgress();
			mBCLoader.LoadStageEvent();
		}

		// 웨이브 시작 이벤트가 있으면 이벤트 배치로 서서 보여주고, 없으면 입장 연출.
		int event_time = (int)cStageEventManager.EEventTime.WaveStartPrefix + GlobalData.Instance.WaveNo;
		if (mBCLoader.IsStageEventExist(event_time))
		{
			yield return StartCoroutine(View.ActorPositioning(3));
			yield return new WaitForSeconds(cFader.FadeIn(0.5f, false));

			bool is_event_finished = false;
			mBCLoader.PlayStageEvent(event_time, delegate
			{
				StartCoroutine(mBCLoader.RestoreStageEventHero(event_time, delegate { is_event_finished = true; }));
			});
			while (!is_event_finished)
				yield return 0;
		}
		else
		{
			yield return StartCoroutine(mBCLoader.PreActorposition());
			yield return new WaitForSeconds(cFader.FadeIn(0.5f, false));
			if (is_first_wave)
				View.AnimationManager.PlayWithCamerAction(cCameraAnimationData.EAnimationType.BattleStart);
			yield return StartCoroutine(View.ActorPositioning(GlobalData.Instance.GetHeroRunType()));
		}

		if (is_first_wave)
		{
			mBCLoader.PlayBGM();
			Core.AdditiveManager.Run(cAdditiveManager.ECondition.StageStart);
		}
		Core.AdditiveManager.Run(cAdditiveManager.ECondition.WaveStart);

		// 콤보 스킬, 특성, 배치 연출
		yield return StartCoroutine(View.StageStart());

		bool is_started = false;
		if (is_first_wave)
			mBCLoader.StageStart(delegate { is_started = true; });
		else
			mBCLoader.NextWave(delegate { is_started = true; });
		while (!is_started)
			yield return 0;

		Core.SetState(cBattleCoreBase.EState.Normal);
		cBattleTimer.Start();
		// A tutorial whose condition is this wave's start (the wave, the battle's kind) starts now.
		cTutorialManager.Instance.LoadTutorial();
	}

	/// <summary>
	/// The loader's end check: true when a team lost (its win or lose flow has started).
	/// </summary>
	public bool FinishWaveCheck()
	{
		return mBCLoader.DefeatCheck();
	}

	/// <summary>
	/// Queues the extra behaviours (boss patterns) whose condition is met now.
	/// </summary>
	public void RunExtraTime()
	{
		List<cExtraTimeData> ready_list = new List<cExtraTimeData>();
		AddReadyExtraTime(Core.UserTeam, ready_list);
		AddReadyExtraTime(Core.EnemyTeam, ready_list);

		if (ready_list.Count > 0)
			Core.BattleCommandManager.Enqueue(new cBattleCommandExtraBehaviour(Core, ready_list));
	}

	private void AddReadyExtraTime(cTeamInfo team, List<cExtraTimeData> ready_list)
	{
		List<cHeroInfo> heroes = team.GetHeroListWithAlive();
		for (int i = 0; i < heroes.Count; i++)
			ready_list.AddRange(heroes[i].ExtraTimeManager.Update());
	}

	public bool IsMissionExist()
	{
		return mBCLoader.IsMissionExist();
	}

	public void RunMission(cHeroInfo hero, cBattleControllerLoader.VoidDelegate callback)
	{
		mBCLoader.RunMission(hero, callback);
	}

	public DataFormMission.EMissionType GetMissionType()
	{
		return mBCLoader.GetMissionType();
	}

	public void FriendDamage(cBattleControllerLoader.VoidDelegate callback)
	{
		mBCLoader.FriendDamage(callback);
	}

	/// <summary>
	/// Replay of a simulated battle, skipped: every hero the simulation left dead dies now, then the end check runs.
	/// </summary>
	public void BattleSkip()
	{
		Core.SetSimulateCoreBattleSkip(false);
		SkipTeam(Core.UserTeam, true);
		SkipTeam(Core.EnemyTeam, false);

		if (FinishWaveCheck())
		{
			HeroSelector.StopSelector();
			Core.SetState(cBattleCoreBase.EState.EndGame);
		}
		else
		{
			Core.SetState(cBattleCoreBase.EState.Normal);
		}
	}

	private void SkipTeam(cTeamInfo team, bool is_user)
	{
		List<cHeroInfo> heroes = team.GetHeroList();
		for (int i = 0; i < heroes.Count; i++)
		{
			cHeroInfo hero = heroes[i];
			if (hero.IsDead || !GlobalData.Instance.BattleSimulateDataManager.IsDead(is_user, hero.position))
				continue;

			hero.SetDead();
			cActor actor = cActorManager.Instance.GetActor(hero);
			if (actor != null)
				actor.Die(true, true, 0f);
		}
	}

	/// <summary>
	/// After every HP change: a hero that died loses its reserved skill.
	/// </summary>
	public void NotifyHeroDead(cHeroInfo hero)
	{
		if (hero.IsDead && SkillManager.IsReservedSkill(hero))
			SkillManager.CancelReserve(new cSkillReserveCancel(hero, false));
	}

	/// <summary>
	/// A fury object reached the gauge.
	/// </summary>
	public void GetFuryPoint(float point)
	{
		CommandManager.GetFuryPoint(point);
	}

	/// <summary>
	/// Item button: the item is used on the next free turn, once at a time.
	/// </summary>
	public void UseItem(cItemInfo item)
	{
		if (item.mIsUsed || item.mCount <= 0)
			return;

		item.mIsUsed = true;
		Core.BattleCommandManager.Enqueue(new cBattleCommandItem(Core, item));
	}

	public void PauseGame()
	{
		if (Core.BattleState == cBattleCoreBase.EState.EndGame || View.BattleUI == null)
			return;

		View.BattleUI.PauseGame();
	}

	/// <summary>
	/// The same battle again in this scene, from the new battle start data.
	/// </summary>
	public void Restart()
	{
		StopAllCoroutines();
		cBattleTimer.Init();
		cActorManager.Instance.ClearUserActor(true);
		cActorManager.Instance.ClearEnemyActor(true);

		Core.Restart();
		mBCLoader.Init();
		mBCLoader.SetUserHeroData();
		mBCLoader.AllLoadGameResources();
	}

	public void GotoLobby()
	{
		Core.SetState(cBattleCoreBase.EState.EndGame);
		Time.timeScale = 1f;
		SceneChanger.LoadLevel("Lobby");
	}
}

/// <summary>
/// The battle's messages to the server. No command of the protocol carries an item used in a battle (the battle start
/// sends no items, the battle end no uses), so the server is not told of one; the battle lowers the item's count itself.
/// </summary>
public class cBattleNetManager
{
	public void SendUseItem(cItemInfo item)
	{
	}
}

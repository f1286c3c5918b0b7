/*
 * Loads everything a battle needs and then starts the first wave, through subclass hooks for the
 * map, UI scene, stage events and defeat rules. LoadGameResources starts a coroutine that loads
 * user effects, the map, the battle UI, user combo skills and user actors, then calls InitBattle.
 * It then starts a second coroutine for enemy combos, enemy actors and effects, status modifiers,
 * missions and ControllerWaveStart. The mIsUserActorMake, mIsLoadUserEffectComplete and mIsLoadUI
 * flags let repeated calls reuse earlier work, and Init clears only mIsUserActorMake. The rest of
 * the class serves battle play: stage events, summon creation, friend damage, defeat checks and
 * the leader camera shot at the end.
 */
using seltanex.BattleAnimation;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public abstract class cBattleControllerLoader : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every loader; while false, _LoadEffectImmediately returns before
	/// asking the pool manager for anything, and every effect-loading path here goes through it.
	/// </summary>
	public static bool LoadEffect = true;
	/// <summary>
	/// Read only by TryLoad_N_PoolEffect; _LoadEffectImmediately and the other loaders ignore it.
	/// </summary>
	public static bool PoolObject = true;

	/// <summary>
	/// Set through SetController; Core and View both read through it, so calling them before
	/// SetController throws a NullReferenceException.
	/// </summary>
	protected cBattleController mController;

	public cBattleController Controller
	{
		get { return mController; }
	}

	public cBattleCoreBase Core
	{
		get
		{
			return Controller.Core;
		}
	}

	public cBattleView View
	{
		get
		{
			return Controller.View;
		}
	}

	/// <summary>
	/// No member here assigns it; while it is null, the stage-event methods below skip the event
	/// and finish at once.
	/// </summary>
	protected cStageEventManager mStageEventManager;
	public cStageEventManager StageEventManager { get { return mStageEventManager; } }

	public void SetController(cBattleController controller)
	{
		mController = controller;
	}

	public abstract void AllLoadGameResources();
	protected abstract void InitBattle();
	public abstract void QueryBattleComplete(bool isWin);

	/// <summary>
	/// Target hero for the friend damage display; ShowFriendDamageEffect does nothing while it is
	/// null, and no member here assigns it.
	/// </summary>
	protected cHeroInfo btt;

	/// <summary>
	/// Set by _LeaderCamera to the actor posed for the end shot, and destroyed by Init so that a
	/// new battle does not keep it.
	/// </summary>
	protected cActor mLeaderCameraActor;

	/// <summary>
	/// Resets per-battle globals; WaveNo 0 makes the next MakeEnemyActorImmediately preload every
	/// wave's monsters. Clearing mIsUserActorMake makes the next MakeUserActorImmediately build
	/// fresh actors, while mIsLoadUserEffectComplete and mIsLoadUI keep their values.
	/// </summary>
	public virtual void Init()
	{
		GlobalData.Instance.DamageInfo.Init(true);
		GlobalData.Instance.WaveNo = 0;
		GlobalData.Instance.MaxWave = 1;

		if (mLeaderCameraActor != null)
		{
			Destroy(mLeaderCameraActor.gameObject);
			mLeaderCameraActor = null;
		}

		InitFuryValues(1f);

		mIsUserActorMake = false;
	}

	/// <summary>
	/// Writes a static on cCommandManager, so the ratio applies to every battle until it is set
	/// again; Init puts it back to 1.
	/// </summary>
	public void InitFuryValues(float ratio)
	{
		cCommandManager.FURY_VALUE_USE_RATIO = ratio;
	}

	/// <summary>
	/// Recreated empty by each LoadGameResources call and used as a set of effect names by
	/// TryLoad_N_PoolEffect; every value it stores is 0.
	/// </summary>
	public Dictionary<string, byte> dict_EffectLoaded;

	protected abstract void MakeEnemyActorComplete();

	public abstract IEnumerator LoadMap();
	public abstract void GetLoadMapData(ref string mapName, ref int additionalData);
	protected abstract bool GetBattleAutoMode();
	public abstract void LoadStageEvent();
	protected abstract string GetUIScene();
	protected abstract void SetCustomUI();

	protected virtual void LoadMapComplete()
	{
	}

	/// <summary>
	/// Walks from the hero's character animation data to each action ID, then to that action's
	/// battle animation entries, and loads the clip named by every entry tagged as a keyframe
	/// animation. Actions with no battle animation entry are skipped, but the hero lookup result is
	/// used without a null check.
	/// </summary>
	protected void LoadBattleCameraAnimationClip(int hero_info_no)
	{
		var data = View.AnimationManager.CharacterAnimationData.GetDataWithHeroInfoNo(hero_info_no);		
		for (int i = 0; i < data.animations.Length; i++)
		{
			for (int j = 0; j < data.animations[i].actions.Length; j++)
			{
				var data_battle_animation = View.AnimationManager.BattleAnimationData.GetWithID(data.animations[i].actions[j]);
				if (data_battle_animation != null)
				{					
					for (int k = 0; k < data_battle_animation.list.Count; k++)
					{
						if (data_battle_animation.list[k].type == EAnimationType.KeyframeAnimation)
						{							
							var ani_data = data_battle_animation.list[k] as cBattleAnimationDataKeyframeAnimation;
							View.AnimationManager.LoadKeyframeAnimationClip(ani_data.animation_name);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns at once; the loading runs over later frames in LoadGameResourcesProcess.
	/// </summary>
	protected void LoadGameResources()
	{
		dict_EffectLoaded = new Dictionary<string,byte>();
		StartCoroutine(LoadGameResourcesProcess());
	}

	/// <summary>
	/// Fixed order: user effects, then the map, the LoadMapComplete hook, the battle UI, user combo
	/// skills and user actors with the helper, then InitBattle. Map-dependent steps come after the
	/// map coroutine has finished.
	/// </summary>
	private IEnumerator LoadGameResourcesProcess()
	{
		LoadUserEffect();
		// Yields one frame only while a loading screen is active, so the progress bar can redraw;
		// without one, these steps run in the same frame.
		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		// Waiting on the subclass coroutine keeps LoadMapComplete and the later steps from running
		// before the map is ready.
		yield return StartCoroutine(LoadMap());
		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		LoadMapComplete();

		LoadBattleUI();
		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		// User combos are built here from the non-NPC heroes; the enemy side waits until
		// LoadEnemyAndStartBattle.
		_MakeComboSkill(false);
		MakeUserActorImmediately(true);
		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		InitBattle();

		// Not awaited: this coroutine ends on the next frame while the enemy phase runs on its
		// own.
		StartCoroutine(LoadEnemyAndStartBattle());

		yield return null;	
	}

	/// <summary>
	/// Enemy combos, then enemy actors (preloading every wave on wave 0), then enemy effects and
	/// the MakeEnemyActorComplete hook. After that come weapons, custom UI, status modifiers and
	/// missions, and ControllerWaveStart is last, so the wave begins only after all of these are
	/// applied.
	/// </summary>
	protected IEnumerator LoadEnemyAndStartBattle()
	{
		_MakeComboSkill(true);
		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		MakeEnemyActorImmediately();
		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		LoadEnemyEffect();
		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		MakeEnemyActorComplete();

		SetWeapon();

		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		SetCustomUI();

		// Core modifiers are applied in this order: decrease status, talent, passive skill, leader
		// skill, then equipment additives.
		SetDecreaseStatusData();
		SetTalent();
		SetPassiveSkill();
		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		SetLeaderSkill();
		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		SetEquipAdditives();
		SetMission();

		if (View != null && View.isLoadingProgress())
		{
			View.updateLoadingProgress(0.1f);
			yield return null;
		}

		ControllerWaveStart();

		yield return null;	
	}

	/// <summary>
	/// Never cleared by any member here, Init included, so user effects load at most once per
	/// loader instance.
	/// </summary>
	private bool mIsLoadUserEffectComplete = false;
	/// <summary>
	/// Scans the battle grid row by row over BattlePositionSize and skips empty slots. It then adds
	/// the helper and the user summon, and finally loads animation-event effects and sounds for the
	/// whole user team.
	/// </summary>
	protected void LoadUserEffect()
	{
		if (mIsLoadUserEffectComplete) return;

		cHeroInfo hero;

		for (int y = 0; y < LocalDefine.BattlePositionSize.y; y++)
		{
			for (int x = 0; x < LocalDefine.BattlePositionSize.x; x++)
			{
				hero = Core.UserTeam.GetHero(x, y);
				if (hero == null)
				{
					continue;
				}

				LoadHeroEffect(hero, true, true);
			}
		}

		if (Core.Helper != null)
		{
			LoadHeroEffect(Core.Helper, true, true);
		}

		if (Core.UserTeam.SummonHero != null)
		{
			LoadHeroEffect(Core.UserTeam.SummonHero, true, true);
		}

		LoadAnimationObjectsAndEffects(Core.UserTeam);
		mIsLoadUserEffectComplete = true;
	}

	/// <summary>
	/// Same grid scan for the enemy team, with no helper and no completion flag, so each call
	/// requests the effects again.
	/// </summary>
	protected void LoadEnemyEffect()
	{
		cHeroInfo hero;

		for (int y = 0; y < LocalDefine.BattlePositionSize.y; y++)
		{
			for (int x = 0; x < LocalDefine.BattlePositionSize.x; x++)
			{
				hero = Core.EnemyTeam.GetHero(x, y);
				if (hero == null)
				{
					continue;
				}

				LoadHeroEffect(hero, true, true);
			}
		}

		if (Core.EnemyTeam.SummonHero != null)
		{
			LoadHeroEffect(Core.EnemyTeam.SummonHero, true, true);
		}

		if (GlobalData.Instance.CoreType == ECoreType.Normal && GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal)
		{
			return;
		}

		LoadAnimationObjectsAndEffects(Core.EnemyTeam);		
	}

	private void TryLoad_N_PoolEffect(string effectName, int count=1)
	{
		if(!dict_EffectLoaded.ContainsKey(effectName))
		{
			dict_EffectLoaded.Add(effectName, 0);

			if(PoolObject)
			{
				cObjectPoolManager.Instance.CreateEffectObject(effectName, count);
			}
		}
	}

	/// <summary>
	/// Null, empty and the string "0" all count as no effect and are skipped. There is no
	/// de-duplication here: an effect named by several heroes is requested from the pool manager
	/// once per call, with that call's count.
	/// </summary>
	public void _LoadEffectImmediately(string effect, int cnt = 1)
	{
		if (!LoadEffect) return;

		if (effect != "0" && !string.IsNullOrEmpty(effect))
		{
			cObjectPoolManager.Instance.CreateEffectObject(effect, cnt);
		}
	}

	/// <summary>
	/// Uses the same empty and "0" guard as effects, but is not gated by LoadEffect.
	/// </summary>
	protected void _LoadSoundImmediately(string sound)
	{
		if (sound != "0" && !string.IsNullOrEmpty(sound))
		{
			ESoundManager.Instance.LoadAudioClip(sound);
		}
	}

	/// <summary>
	/// Pools 5 copies of the combo animator of each passive combo skill, user list first and then
	/// enemy list.
	/// </summary>
	protected void _LoadComboSkillEffect()
	{
		cComboSkillList comboskill_list = Core.UserComboskillList;
		var passive_skill_list = comboskill_list.GetPassiveSkillList();
		comboskill_list = Core.EnemyComboskillList;
		var enemy_passive_skill_list = comboskill_list.GetPassiveSkillList();

		for (int i = 0; i < passive_skill_list.Count; ++i)
		{
			string animator_name = passive_skill_list[i].ComboAnimatorName;
			if (animator_name != "0" && !string.IsNullOrEmpty(animator_name))
			{
				cObjectPoolManager.Instance.CreateEffectObject(animator_name, 5);
			}
		}

		for (int i = 0; i < enemy_passive_skill_list.Count; ++i)
		{
			string animator_name = enemy_passive_skill_list[i].ComboAnimatorName;
			if (animator_name != "0" && !string.IsNullOrEmpty(animator_name))
			{
				cObjectPoolManager.Instance.CreateEffectObject(animator_name, 5);
			}
		}
	}

	protected void SetTalent()
	{
		Core.SetTalent();
	}

	protected void SetPassiveSkill()
	{
		Core.SetPassiveSkill();
	}

	protected void SetLeaderSkill()
	{
		Core.SetLeaderSkill();
	}

	protected void SetEquipAdditives()
	{
		Core.SetEquipAdditives();
	}

	/// <summary>
	/// Empty hook, called near the end of LoadEnemyAndStartBattle after the status modifiers.
	/// </summary>
	protected virtual void SetMission()
	{
	}

	protected virtual void SetDecreaseStatusData()
	{
		Core.SetDecreaseStatus();
	}

	/// <summary>
	/// The default only waits one frame.
	/// </summary>
	public virtual IEnumerator PreActorposition()
	{
		yield return 0;
	}

	/// <summary>
	/// If there is no event manager or no event at event_time, this re-shows the battle UI root
	/// (which PlayStageEvent hides) and invokes the callback right away. Otherwise it waits for the
	/// manager's hero restore before invoking the callback, and does not touch the UI itself.
	/// </summary>
	public IEnumerator RestoreStageEventHero(int event_time, cStageEventManager.FinishDelegte finish_callback)
	{
		if (mStageEventManager == null)
		{
            if (View.BattleUI != null)
                View.BattleUI.UIRootObject.SetActive(true);

			if (finish_callback != null)
				finish_callback.Invoke();
			yield break;
		}

		if (!mStageEventManager.IsStageEventExist(event_time))
		{
            if (View.BattleUI != null)
                View.BattleUI.UIRootObject.SetActive(true);

			if (finish_callback != null)
				finish_callback.Invoke();
			yield break;
		}

		yield return StartCoroutine(mStageEventManager.RestoreStageEventHero());
		if (finish_callback != null)
			finish_callback.Invoke();
	}

	public bool IsStageEventExist(int event_time)
	{
		if (mStageEventManager == null)
			return false;

		return mStageEventManager.IsStageEventExist(event_time);
	}

	public bool IsStageEventHeroChangeExist(int event_time)
	{
		if (mStageEventManager == null)
			return false;

		return mStageEventManager.IsStageEventHeroChangeExist(event_time);
	}

	/// <summary>
	/// With no event manager, the camera is restored and the callback runs at once. Otherwise the
	/// callback is wrapped and handed to the manager, so it runs only when the manager calls
	/// OnFinishCallback; when PlayEvent returns false, nothing here invokes it.
	/// </summary>
	public void PlayStageEvent(int event_time, cStageEventManager.FinishDelegte finish_callback)
	{
		if (mStageEventManager == null)
		{
			View.AnimationManager.RestoreCameraImmediately(true);
			if (finish_callback != null)
				finish_callback.Invoke();
			return;
		}

		// Captured by the closure, so the check after PlayEvent can tell whether the event already
		// finished during that call.
		bool is_finished = false;
		mStageEventManager.OnFinishCallback =
			delegate()
			{
				is_finished = true;
				if (finish_callback != null)
					finish_callback.Invoke();
			};

		if (mStageEventManager.PlayEvent(event_time))
		{
			ScreenLock.Instance.UnLock();

			// Hides the battle UI only when the event is still running; if it finished inside
			// PlayEvent, hiding the UI now would leave it hidden after the event.
			if (!is_finished && View.BattleUI != null)
				View.BattleUI.UIRootObject.SetActive(false);
		}
	}

	protected virtual void ControllerWaveStart()
	{
		Controller.WaveStart();
	}

	/// <summary>
	/// Pools the hero's attack, hit and critical-hit effects at 5 each. For each skill it pools the
	/// skill effect once, then checks three additive slots: target additives get 5 copies of their
	/// add and run effects, and self additives get 1. The skill1 and skill2 flags filter slots 1
	/// and 2 only; leader skills are always loaded.
	/// </summary>
	public void LoadHeroEffect(cHeroInfo hero, bool skill1 = true, bool skill2 = true)
	{
		_LoadEffectImmediately(hero.hero_data.attack_effect, 5);
		_LoadEffectImmediately(hero.hero_data.hit_effect, 5);
		_LoadEffectImmediately(hero.hero_data.hit_critical_effect, 5);			

		List<cHeroSkill> skills = hero.skillManager.GetSkills();
		for (int i = 0; i < skills.Count; ++i)
		{
			if (skills[i].SlotNo == 1 && !skill1) continue;
			if (skills[i].SlotNo == 2 && !skill2) continue;

			// The skill form is used without a null check, and both additive arrays are read at
			// indexes 0 to 2.
			DataFormSkill form_skill = cDataUtil.GetSkill(skills[i].SkillNo);
			_LoadEffectImmediately(form_skill.skill_effect, 1);

			for (int j = 0; j < 3; j++)
			{
				DataFormAdditiveInfo additive_info = GameData.Instance.mAdditiveInfo.Get(form_skill.additive_info_no[j]);
				if (additive_info != null)
				{
					_LoadEffectImmediately(additive_info.add_effect, 5);
					_LoadEffectImmediately(additive_info.run_effect, 5);
				}

				additive_info = GameData.Instance.mAdditiveInfo.Get(form_skill.my_additive_info_no[j]);
				if (additive_info != null)
				{
					_LoadEffectImmediately(additive_info.add_effect, 1);
					_LoadEffectImmediately(additive_info.run_effect, 1);
				}
			}
		}

		if (hero.IsLeader)
		{
			skills = hero.skillManager.GetLeaderSkills();
			for (int i = 0; i < skills.Count; ++i)
			{
				DataFormSkill form_skill = cDataUtil.GetSkill(skills[i].SkillNo);
				_LoadEffectImmediately(form_skill.skill_effect, 1);

				for (int j = 0; j < 3; j++)
				{
					DataFormAdditiveInfo additive_info = GameData.Instance.mAdditiveInfo.Get(form_skill.additive_info_no[j]);
					if (additive_info != null)
					{
						_LoadEffectImmediately(additive_info.add_effect, 5);
						_LoadEffectImmediately(additive_info.run_effect, 5);
					}

					additive_info = GameData.Instance.mAdditiveInfo.Get(form_skill.my_additive_info_no[j]);
					if (additive_info != null)
					{
						_LoadEffectImmediately(additive_info.add_effect, 1);
						_LoadEffectImmediately(additive_info.run_effect, 1);
					}
				}
			}
		}
	}

	/// <summary>
	/// False means the next MakeUserActorImmediately builds and registers new actors, and true
	/// means it fetches existing ones from cActorManager; it is set at the end of that method and
	/// cleared by Init.
	/// </summary>
	private bool mIsUserActorMake = false;

	/// <summary>
	/// Each user hero gets fresh random AP, SP and BP even when its actor is reused. The helper is
	/// placed visible at its base position only when make_helper is true. The user summon is always
	/// made transparent.
	/// </summary>
	public void MakeUserActorImmediately(bool make_helper = true)
	{
		cActor actor = null;
		int heroRunType = GlobalData.Instance.GetHeroRunType();
		cActorManager actor_manager = cActorManager.Instance;

		List<cHeroInfo> user_team = Core.UserTeam.GetHeroList();
		cHeroInfo hero = null;
		for (int i = 0; i < user_team.Count; ++i)
		{
			hero = user_team[i];
			SetInitStatus(hero, false);

			if (mIsUserActorMake)
			{
				actor = actor_manager.GetActor(hero);
			}
			else
			{
				actor = MakeActor(hero);
				actor_manager.SetUserActor(hero.position.x, hero.position.y, actor);
			}
			
			// Run types 0 and 1 start user actors invisible at their initial position, ready for
			// HeroRunForward; the enemy side uses 0 and 2. So 0 runs both sides in, 1 only the
			// user side, 2 only the enemy side, and any other value neither.
			if (heroRunType == 0 || heroRunType == 1)
			{
				actor.SetInitPosition();
				actor.SetAlpha(0.0f, 0.0f);
			}
			else
			{
				actor.SetBasePosition();
				actor.SetBaseLookAt();
				// In the standing layouts, dead heroes get alpha 0, so they stay hidden.
				actor.SetAlpha(hero.IsDead ? 0 : 1f, 0.0f);
			}
		}

		if (make_helper && Core.Helper != null)
		{
			hero = Core.Helper;
			if (mIsUserActorMake)
			{
				actor = actor_manager.GetActor(hero);
			}
			else
			{
				actor = MakeActor(hero);
				actor_manager.SetFriendActor(actor);				
			}
			actor.SetBasePosition();
			actor.SetBaseLookAt();
			actor.SetAlpha(1f, 0.0f);
		}

		if (Core.UserTeam.SummonHero != null)
		{
			hero = Core.UserTeam.SummonHero;
			if (mIsUserActorMake)
			{
				actor = actor_manager.GetActor(hero);
			}
			else
			{
				actor = MakeActor(hero);
				actor_manager.SetSummonActor(actor);
			}
			actor.SetAlpha(0f, 0f);
		}

		mIsUserActorMake = true;
	}

	/// <summary>
	/// Reads the "wave" array of BattleStartData and, for each monster entry, builds a temporary
	/// hero from monster_no and mercenary_info_no only to load its actor resources. No actor is
	/// created here. If the data is missing or has no "wave" key, nothing is preloaded.
	/// </summary>
	private void AllMakeBattleEnemyActor()
	{
		cActorManager actor_manager = cActorManager.Instance; 

		if (LocalDefine.BattleStartData == null)
			return;
		// LitJson's JsonData is checked for the key through its IDictionary interface.
		if (!((IDictionary)LocalDefine.BattleStartData).Contains("wave"))
			return;

		for (int wave = 0; wave < LocalDefine.BattleStartData["wave"].Count; wave++)
		{
			JsonData detail = LocalDefine.BattleStartData["wave"][wave];
			JsonData monsters = detail["monsters"];
			for (int monster = 0; monster < monsters.Count; monster++)
			{
				int hero_info_no = (int)monsters[monster]["monster_no"];
				int hero_data_no = (int)monsters[monster]["mercenary_info_no"];

				cHeroInfo hero_info = new cHeroInfo(hero_info_no, cDataUtil.GetDataFormHero(hero_data_no));
				hero_info.IsEnemy = true;

				actor_manager.LoadActorImmediately(hero_info.hero_data, hero_info.BossType, hero_info.CostumeInfo.costume_info_no);
			}
		}		
	}

	/// <summary>
	/// Returns null for a null hero or a missing actor manager, and uses costume 0 when the hero
	/// has no costume. It loads the actor's resources before making the actor. The new actor is
	/// then bound to the view and hero, gets its UI and shader, and has the camera clips of the
	/// hero's reference hero number loaded.
	/// </summary>
	public cActor MakeActor(cHeroInfo hero_info)
	{
		if (hero_info == null)
		{
			return null;
		}

		cActorManager manager = cActorManager.Instance;
		if (manager == null)
		{
			return null;
		}

		int costume_info_no = 0;
		if (hero_info.CostumeInfo != null)
		{
			costume_info_no = hero_info.CostumeInfo.costume_info_no;
		}

		manager.LoadActorImmediately(hero_info.hero_data, hero_info.BossType, costume_info_no);
		cActor actor = manager.MakeActor(hero_info.hero_data, hero_info.BossType, costume_info_no);

		if (actor != null)
		{
			actor.SetBattleView(View);
			actor.SetActorInfo(hero_info);
			actor.MakeUI();

			LoadBattleCameraAnimationClip(hero_info.ReferenceheroInfoNo);
			actor.SetHeroBattleShader();
		}
		return actor;
	}

	/// <summary>
	/// Set only after the UI prefab is instantiated, so an empty UI scene name leaves it false and
	/// later calls try again.
	/// </summary>
	private bool mIsLoadUI = false;

	/// <summary>
	/// Builds the prefab path from "UI/BattleUI/" and the subclass's scene name; for example, a
	/// scene named "Arena" loads "UI/BattleUI/Arena". The instance is renamed to the scene name.
	/// The additive icon setting counts as on only when the stored preference is 1 (default 0). The
	/// speed lock is cleared before the stored speed is applied, and CustomControllerSetting runs
	/// last.
	/// </summary>
	protected void LoadBattleUI()
	{
		if (mIsLoadUI) return;

		// Cleared before the new UI is created; this method does not assign it again.
		View.BattleUI = null;

		string ui_scene = GetUIScene();
		if (string.IsNullOrEmpty(ui_scene)) return;

		GameObject ui_res = LocalDefine.ResourceLoad("UI/BattleUI/" + ui_scene);
		GameObject ui_obj = (GameObject)Instantiate(ui_res);
		ui_obj.name = ui_scene;
		mIsLoadUI = true;

		Controller.AutoModeWithoutSave		= GetBattleAutoMode();
		Controller.ShowAddtiveIcon			= cCustomPrefs.GetInt(PlayerPrefsString.GetBattleShowAddtiveIcon(), 0) == 1;

		cBattleTimer.LockSpeed				= false;
		cBattleTimer.SetSpeed(cCustomPrefs.GetInt(PlayerPrefsString.GetBattleSpeed(), 0), true);

		CustomControllerSetting();
	}

	protected virtual void CustomControllerSetting()
	{
	}

	/// <summary>
	/// Combos are built only from non-NPC heroes, with the skill list taken from those same heroes.
	/// </summary>
	private void _MakeComboSkill(bool isEnemy)
	{
		if (isEnemy == true)
		{
			List<cHeroInfo> enemyTeamList = Core.EnemyTeam.GetHeroListWithoutNPC();
			Core.EnemyComboskillList.MakeComboSkill(enemyTeamList, cComboSkillList.GetSkillList(enemyTeamList));
		}
		else
		{
			List<cHeroInfo> userTeamList = Core.UserTeam.GetHeroListWithoutNPC();
			Core.UserComboskillList.MakeComboSkill(userTeamList, cComboSkillList.GetSkillList(userTeamList));
		}
	}

	protected virtual void SetWeapon()
	{
	}

	private IEnumerator _BattleStartCameraWait(float wait_time)
	{
		yield return new WaitForSeconds(wait_time);
	}

	public delegate void StageStartDelegate();

	/// <summary>
	/// Each of AP, SP and BP is a random percentage between two constants, scaled by 0.01. For
	/// example, a roll of 30 gives 0.3, so AP becomes 30% of the static cHeroStatus.MAX_AP, while
	/// SP and BP use the hero's own maximums. Each hero takes three draws from cBattleRandom in the
	/// order AP, SP, BP, so changing the order or count shifts every later draw.
	/// </summary>
	public virtual void SetInitStatus(cHeroInfo hero, bool is_enemy)
	{		
		if (is_enemy)
		{
			float init_ap = cBattleRandom.Range(cDataUtil.GetConstant("enemy_init_ap_min"), cDataUtil.GetConstant("enemy_init_ap_max")) * 0.01f;
			hero.status.AP = cHeroStatus.MAX_AP * init_ap;

			float init_sp = cBattleRandom.Range(cDataUtil.GetConstant("enemy_init_sp_min"), cDataUtil.GetConstant("enemy_init_sp_max")) * 0.01f;
			hero.status.SP = hero.status.MAX_SP * init_sp;

			float init_bp = cBattleRandom.Range(cDataUtil.GetConstant("enemy_init_bp_min"), cDataUtil.GetConstant("enemy_init_bp_max")) * 0.01f;
			hero.status.SetBP(hero.status.MAX_BP * init_bp);
		}
		else
		{
			float init_ap = cBattleRandom.Range(cDataUtil.GetConstant("user_init_ap_min"), cDataUtil.GetConstant("user_init_ap_max")) * 0.01f;
			hero.status.AP = cHeroStatus.MAX_AP * init_ap;

			float init_sp = cBattleRandom.Range(cDataUtil.GetConstant("user_init_sp_min"), cDataUtil.GetConstant("user_init_sp_max")) * 0.01f;
			hero.status.SP = hero.status.MAX_SP * init_sp;

			float init_bp = cBattleRandom.Range(cDataUtil.GetConstant("user_init_bp_min"), cDataUtil.GetConstant("user_init_bp_max")) * 0.01f;
			hero.status.SetBP(hero.status.MAX_BP * init_bp);
		}
	}

	/// <summary>
	/// On wave 0 every wave's monsters are preloaded first. Unlike the user side, there is no reuse
	/// flag, so each call makes and registers new enemy actors.
	/// </summary>
	protected void MakeEnemyActorImmediately()
	{
		if (GlobalData.Instance.WaveNo == 0)
		{
			AllMakeBattleEnemyActor();
		}

		int heroRunType = GlobalData.Instance.GetHeroRunType();
		cActorManager actor_manager = cActorManager.Instance;
		
		List<cHeroInfo> enemy_team = Core.EnemyTeam.GetHeroList();
		cHeroInfo hero = null;
		for (int i = 0; i < enemy_team.Count; ++i)
		{
			hero = enemy_team[i];
			SetInitStatus(hero, true);

			cActor actor = MakeActor(hero);
			actor_manager.SetEnemyActor(hero.position.x, hero.position.y, actor);
			// Run types 0 and 2 hide enemies at their initial position; other types stand them at
			// their base positions, visible unless dead.
			if (heroRunType == 0 || heroRunType == 2)
			{
				actor.SetInitPosition();
				actor.SetAlpha(0.0f, 0.0f);
			}
			else
			{
				actor.SetBasePosition();
				actor.SetBaseLookAt();
				actor.SetAlpha(hero.IsDead ? 0 : 1f, 0.0f);
			}
		}

		if (Core.EnemyTeam.SummonHero != null)
		{
			hero = Core.EnemyTeam.SummonHero;
			cActor actor = MakeActor(hero);
			actor_manager.SetSummonActor(actor);
			actor.SetAlpha(0f, 0f);
		}
	}

	/// <summary>
	/// Pools a fixed set of shared effects with set counts (for example, 10 step dust and 1 target
	/// select), plus 10 fury objects and the HUD pools.
	/// </summary>
	protected void LoadGlobalResource()
	{
		_LoadEffectImmediately("stepdust", 10);
		_LoadEffectImmediately("revival", 5);
		_LoadEffectImmediately("lvup", 5);
		_LoadEffectImmediately("target", 5);
		_LoadEffectImmediately("target_me", 5);
		_LoadEffectImmediately("target_select", 1);
		_LoadEffectImmediately("critical_hit", 10);

		_LoadFuryObjects();
		_LoadHudUI();
	}

	protected virtual void LoadCustomResource()
	{
	}

	/// <summary>
	/// For each non-null command on both sides, this pools the add and run effects of up to three
	/// additives, plus the command's team effect. Additive number 219 also pools
	/// "command_banishment". User commands with parent 101 add "command_focus", and parent 303, the
	/// value IsSummonCommand tests, adds "command_summon"; enemy commands get neither extra.
	/// </summary>
	private void _LoadCommandAdditiveEffect()
	{
		cCommandDataLord[] user_commandList = mController.CommandManager.UserCommandList;
		for (int i = 0; i < user_commandList.Length; ++i)
		{
			if (user_commandList[i] == null) continue;

			for (int j = 0; j < 3; j++)
			{
				DataFormAdditiveInfo additive_info = GameData.Instance.mAdditiveInfo.Get(user_commandList[i].form.additive_info_no[j]);
				if (additive_info == null) continue;

				_LoadEffectImmediately(additive_info.add_effect, 1);
				_LoadEffectImmediately(additive_info.run_effect, 1);
				if (additive_info.additive_no == 219)
				{
					_LoadEffectImmediately("command_banishment", 1);
				}
			}

			_LoadEffectImmediately(user_commandList[i].form.team_effect, 1);
			if (user_commandList[i].form.parent_info_no == 101)
			{
				_LoadEffectImmediately("command_focus", 1);
			}
			else if (user_commandList[i].form.parent_info_no == 303)
			{
				_LoadEffectImmediately("command_summon", 1);
			}
		}

		cCommandDataLord[] enemy_commandList = mController.CommandManager.EnemyCommandList;
		for (int i = 0; i < enemy_commandList.Length; ++i)
		{
			if (enemy_commandList[i] == null) continue;

			for (int j = 0; j < 3; j++)
			{
				DataFormAdditiveInfo additive_info = GameData.Instance.mAdditiveInfo.Get(enemy_commandList[i].form.additive_info_no[j]);
				if (additive_info == null) continue;

				_LoadEffectImmediately(additive_info.add_effect, 1);
				_LoadEffectImmediately(additive_info.run_effect, 1);
				if (additive_info.additive_no == 219)
				{
					_LoadEffectImmediately("command_banishment", 1);
				}
			}

			_LoadEffectImmediately(enemy_commandList[i].form.team_effect, 1);
		}
	}

	/// <summary>
	/// Adds the summon to the list returned by GetHeroList, and the helper too for the user team,
	/// before loading each hero's animation effects and sounds.
	/// </summary>
	public void LoadAnimationObjectsAndEffects(cTeamInfo team)
	{
		List<cHeroInfo> hero_list = team.GetHeroList();
		if (team.SummonHero != null)
		{
			hero_list.Add(team.SummonHero);
		}

		if (team.IsUserTeam && Core.Helper != null)
		{
			hero_list.Add(Core.Helper);
		}

		for (int i = 0; i < hero_list.Count; ++i)
		{
			ieLoadAnimationObjectsAndEffectsHero(hero_list[i]);
		}
	}

	/// <summary>
	/// Returns when the hero has no animation event data. Keys containing "skill1" or "skill2" are
	/// skipped when the matching flag is false. Effects are pooled only for keys exactly equal to
	/// "skill1" or "skill2", while sounds are loaded for every key's events.
	/// </summary>
	public void ieLoadAnimationObjectsAndEffectsHero(cHeroInfo hero, bool skill1=true, bool skill2=true)
	{
		cDataAnimation data_animation = GameData.Instance.mAnimationEvent.Get(hero.hero_data.animation_info_no);
		if (data_animation == null)
		{
			if (hero.hero_data.tribeType == 7)
            {
				return;
            }
			return;
		}
		string[] animation_keys = data_animation.GetAnimationKeys();
		for (int i = 0; i < animation_keys.Length; i++)
		{
			if (animation_keys[i].Contains("skill1") && skill1 == false)
			{
				continue;
			}
			if (animation_keys[i].Contains("skill2") && skill2 == false)
			{
				continue;
			}

			DataFormAnimationEvent[] animations = data_animation.Get(animation_keys[i]);
			for (int j = 0; j < animations.Length; j++)
			{
				if (animations[j].param.Contains("effect"))
				{
					if(animation_keys[i] == "skill1" ||
						animation_keys[i] == "skill2")
					{
						string effect_name = (string)animations[j].param["effect"];
						bool is_hit = animations[j].param.Contains("hit");

						// The count is 5 unless the event also has a "hit" parameter and the hero
						// is a HugeBoss, in which case it is 25; for example, a boss skill1 hit
						// effect pools 25 copies.
						int effect_count = 5;
						if (is_hit)
						{
							if (hero.BossType == cHeroInfo.EBossType.HugeBoss)
							{
								effect_count = 25;
							}
							else
							{
								effect_count = 5;
							}
						}
						_LoadEffectImmediately(effect_name, effect_count);
					}
                }
				// Up to five sound parameters per event are checked, sound through sound5, with
				// hit_sound checked after them.
				string[] sounds = { "sound", "sound2", "sound3", "sound4", "sound5" };
				for (int k = 0; k < sounds.Length; ++k)
				{
					if (animations[j].param.Contains(sounds[k]))
					{
						string sound_name = (string)animations[j].param[sounds[k]];
						_LoadSoundImmediately(sound_name);
					}
				}
				if (animations[j].param.Contains("hit_sound"))
				{
					string sound_name = (string)animations[j].param["hit_sound"];
					_LoadSoundImmediately(sound_name);
				}
			}
		}
	}

	/// <summary>
	/// Pools 10 copies of the fury object prefab under the key "FuryObject".
	/// </summary>
	private void _LoadFuryObjects()
	{
		GameObject res = LocalDefine.ResourceLoad("Effect/FuryObject");
		cObjectPoolManager.Instance.Make("FuryObject", res, 10);
	}

	/// <summary>
	/// Pools HUD prefabs under their own names: 30 HUD roots, 10 over-kill popups and 15 additive
	/// roots.
	/// </summary>
	private void _LoadHudUI()
	{
		GameObject hud = LocalDefine.ResourceLoad("UI/NewHUDRoot");
		cObjectPoolManager.Instance.Make("NewHUDRoot", hud, 30);

		GameObject overKillHud = LocalDefine.ResourceLoad("UI/Over_Kill");
		cObjectPoolManager.Instance.Make("Over_Kill", overKillHud, 10);

		GameObject additiveRootHud = LocalDefine.ResourceLoad("UI/AdditiveRoot");
		cObjectPoolManager.Instance.Make("AdditiveRoot", additiveRootHud, 15);
	}

	/// <summary>
	/// In a replay, the attacking user's team counts as the user side when the current user was the
	/// attacker; otherwise the sides come from team.IsUserTeam. Every actor on both sides is
	/// hidden. An explicit leader is preferred and re-initialised; if there is none, the
	/// highest-level actor is used. The chosen actor is shown at BattlePosition, turned 90 degrees
	/// about Y and set idle.
	/// </summary>
	protected virtual cActor GetLeaderActor(cTeamInfo team, bool _replay = false)
	{
		cActor leader_actor					= null;
		cTeamInfo user_team					= null;
		cTeamInfo enemy_team				= null;
		if (_replay)
		{
			user_team						= GlobalData.Instance.CurrentHistory.attack_user_no == GlobalData.Instance.UserInfo.mUserNo ? Controller.Core.UserTeam : Controller.Core.EnemyTeam;
			enemy_team						= GlobalData.Instance.CurrentHistory.attack_user_no == GlobalData.Instance.UserInfo.mUserNo ? Controller.Core.EnemyTeam : Controller.Core.UserTeam;
		}
		else
		{
			user_team						= team.IsUserTeam ? Controller.Core.UserTeam : Controller.Core.EnemyTeam;
			enemy_team						= team.IsUserTeam ? Controller.Core.EnemyTeam : Controller.Core.UserTeam;
		}

		cActor user_leader_actor			= null;
		List<cHeroInfo> user_list			= user_team.GetHeroList();

		if (user_team.IsUserTeam && Core.Helper != null)
		{
			user_list.Add(Core.Helper);
		}

		for (int i = 0; i < user_list.Count; ++i)
		{
			cActor actor					= cActorManager.Instance.GetActor(user_list[i]);

			if (user_list[i].IsLeader)
			{
				user_list[i].Init();
				user_leader_actor			= actor;
			}
			actor.SetAlpha(0f, 0f);

			// The strict comparison keeps the first actor among equal levels.
			if (leader_actor == null ||
				(leader_actor.HeroInfo.LevelInfo.Level < actor.HeroInfo.LevelInfo.Level))
			{
				leader_actor				= actor;
			}
		}

		List<cHeroInfo> enemy_list			= enemy_team.GetHeroList();
		for (int i = 0; i < enemy_list.Count; ++i)
		{
			cActor actor					= cActorManager.Instance.GetActor(enemy_list[i]);
			actor.SetAlpha(0f, 0f);
		}

		if (user_leader_actor == null)
		{
			user_leader_actor				= leader_actor;
		}
		user_leader_actor.SetAlpha(1f, 0f);
		user_leader_actor.transform.position			= View.BattlePosition.transform.position;
		user_leader_actor.transform.localEulerAngles	= new Vector3(0, 90f, 0);
		user_leader_actor.Idle(false);

		return user_leader_actor;
	}

	/// <summary>
	/// Hides tagged objects and waits for the fade-out to finish before the callback. It then
	/// clears team effects, picks and stores the leader actor, and completes the leader's pooled
	/// child objects. Finally it hides the battle UI, fades in, plays a victory or tired pose and
	/// waits out the camera shot.
	/// </summary>
	protected virtual IEnumerator _LeaderCamera(cTeamInfo team, bool is_win, VoidDelegate fade_callback, bool _replay = false)
	{
		GameObject[] hide_objects							= GameObject.FindGameObjectsWithTag("BattleResult_hide");
		for (int i = 0; i < hide_objects.Length; ++i)
		{
			hide_objects[i].SetActive(false);
		}
		
		yield return new WaitForSeconds(cFader.FadeOut(0.5f, false));
		yield return new WaitForEndOfFrame();

		if (fade_callback != null)
			fade_callback.Invoke();
		
		Core.UserTeam.ClearEffect();
		Core.EnemyTeam.ClearEffect();
		
		View.InitFocusActor();
		// Played and paused so the camera holds the win or lose shot's start while the screen is
		// dark; it is played again after the fade-in.
		View.AnimationManager.PlayWithCamerAction(is_win ?
			cCameraAnimationData.EAnimationType.BattleWin :
			cCameraAnimationData.EAnimationType.BattleLose);
		View.AnimationManager.Pause();
		
		cActor leaderActor								= GetLeaderActor(team, _replay);
		// Stored so the next Init can destroy this actor.
		mLeaderCameraActor								= leaderActor;
		if (leaderActor.HeroInfo != null)
		{
			leaderActor.HeroInfo.HeroAdditiveManager.Clear();
		}
		
		cPoolObject[] timers							= leaderActor.gameObject.GetComponentsInChildren<cPoolObject>();
		for (int i = 0; i < timers.Length; ++i)
		{
			timers[i].Complete();
		}
		
		View.BattleUI.UIRootObject.SetActive(false);
		yield return new WaitForSeconds(cFader.FadeIn(0.5f, false));
		
		if (is_win)
			leaderActor.Victory(true);
		else
			leaderActor.Tired(true);
		
		leaderActor.ShowUI(false);
		leaderActor.PopShaderSetNo();
		
		View.AnimationManager.PlayWithCamerAction(is_win ?
			cCameraAnimationData.EAnimationType.BattleWin :
			cCameraAnimationData.EAnimationType.BattleLose);

		// The wait is capped at 1.5 seconds; for example, a 3-second clip waits 1.5 and a
		// 0.8-second clip waits 0.8.
		float wait_time = Mathf.Min(1.5f, View.AnimationManager.GetLength());
		yield return new WaitForSeconds(wait_time);
	}

	/// <summary>
	/// Reads the string values that makeShakeHash writes; both sides use the current culture, so
	/// the round trip matches. The delay is optional, and time defaults to 0.15 seconds. The shake
	/// ignores time scale, so it runs at normal speed whatever the battle speed.
	/// </summary>
	protected IEnumerator ieShakeEx(Hashtable table, GameObject camera_obj)
	{
		if (table.Contains("delay"))
		{
			float delay = float.Parse((string)table["delay"]);
			yield return new WaitForSeconds(delay);
		}

		float vx = float.Parse((string)table["value_x"]);
		float vy = float.Parse((string)table["value_y"]);
		float vz = float.Parse((string)table["value_z"]);

		float t = 0.15f;

		if (table.Contains("time")) t = float.Parse((string)table["time"]);

		GameObject shake_obj = camera_obj;

		iTween.ShakePosition(shake_obj,
												iTween.Hash("amount", new Vector3(vx, vy, vz),
															"time", t,
															"ignoretimescale", true));
	}

	/// <summary>
	/// Builds a table in the format ieShakeEx parses, with every number stored as a string.
	/// </summary>
	protected Hashtable makeShakeHash(float vx, float vy,float vz, float delay, float shake_time)
	{
		Hashtable hash = new Hashtable();

		hash.Add("value_x", vx.ToString());
		hash.Add("value_y", vy.ToString());
		hash.Add("value_z", vz.ToString());
		hash.Add("delay", delay.ToString());
		hash.Add("time", shake_time.ToString());

		return hash;
	}

	/// <summary>
	/// Runs only for run types 0 and 1, the same types that start user actors hidden at their
	/// initial position. Each living user actor moves 15 units along local Z over 0.75 seconds
	/// while playing its run animation, and the tween follows time scale.
	/// </summary>
	protected virtual void HeroRunForward()
	{
		int hero_run_type = GlobalData.Instance.GetHeroRunType();
		if (hero_run_type != 0 && hero_run_type != 1)
		{
			return;
		}

		List<cHeroInfo> user_team = Core.UserTeam.GetHeroList();
		for (int i = 0; i < user_team.Count; ++i)
		{
			if (user_team[i].IsDead)
			{
				continue;
			}

			cActor actor = cActorManager.Instance.GetActor(user_team[i]);
			TweenPosition tween = TweenPosition.Begin(actor.ActorObject, 0.75f, actor.transform.localPosition + new Vector3(0f, 0f, 15f));
			tween.ignoreTimeScale = false;
			actor.Run(true);
		}
	}

	/// <summary>
	/// Each side gets a summon only if it has none yet and its command in slot index 2 is a summon
	/// command; a null result from MakeSummonHero leaves the side without one.
	/// </summary>
	public void CreateSummonHero()
	{
		if (Controller.Core.UserTeam.SummonHero == null)
		{
			cCommandDataLord command_data = Controller.CommandManager.UserCommandList[2];
			if (IsSummonCommand(command_data))
			{
				Controller.Core.UserTeam.SummonHero = MakeSummonHero(command_data);
			}
		}

		if (Controller.Core.EnemyTeam.SummonHero == null)
		{
			cCommandDataLord command_data = Controller.CommandManager.EnemyCommandList[2];
			if (IsSummonCommand(command_data))
			{
				Controller.Core.EnemyTeam.SummonHero = MakeSummonHero(command_data);
			}
		}	
	}

	private bool IsSummonCommand(cCommandDataLord command_data)
	{
		if (command_data == null || command_data.form == null || command_data.form.parent_info_no != 303)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// The hero number -1 marks a hero not taken from any team slot. The level is set before Init,
	/// and skills are loaded by the chosen hero's own hero_info_no.
	/// </summary>
	private cHeroInfo MakeSummonHero(cCommandDataLord command_data)
	{
		DataFormHero data_form_hero = GetSummonData(command_data);
		if (data_form_hero == null)
		{
			return null;
		}

		cHeroInfo hero = new cHeroInfo(-1, data_form_hero);
		hero.HeroType = cHeroInfo.EHeroType.SummonHero;
		hero.IsEnemy = command_data.is_user_team ? false : true;
		hero.LevelInfo.Level = GetSummonHeroLevel(hero);
		hero.Init();
		hero.SetDefaultSkillLevel();
		hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero.hero_info_no));
		return hero;
	}

	private DataFormHero GetSummonData(cCommandDataLord command_data)
	{
		// The summon table is keyed by the command's first additive number, and one of its
		// mercenary entries is chosen by a random index.
		DataFormSummonHeroInfo sheroData = GameData.Instance.mSummonHeroInfo.Get(command_data.form.additive_info_no[0]);
		int count = cBattleRandom.Range(0, sheroData.mercenary_info_no.Length);
		return cDataUtil.GetDataFormHero(sheroData.mercenary_info_no[count]);
	}

	private int GetSummonHeroLevel(cHeroInfo hero)
	{
		cTeamInfo user_hero_list = hero.IsEnemy ? Core.EnemyTeam : Core.UserTeam;
		int total_lv = 0;
		List<cHeroInfo> user_hero_info_list = user_hero_list.GetHeroList();
		for (int i = 0; i < user_hero_info_list.Count; ++i)
		{
			total_lv += user_hero_info_list[i].LevelInfo.Level;
		}
		// Integer division truncates; for example, levels 10, 11 and 12 sum to 33 and give 11,
		// which is then capped by the hero's maximum level.
		int average_level = total_lv / user_hero_info_list.Count;
		return Mathf.Min(average_level, LocalDefine.GetHeroMaxLevel(hero));
	}

	public virtual void SetUserHeroData()
	{
		Core.SetUserHeroData();
	}

	/// <summary>
	/// The base passes 0 damage, so the callback runs at once with no effect shown.
	/// </summary>
	public virtual void FriendDamage(VoidDelegate callback)
	{
		MakeFriendAttackDamage(0, callback);
	}

	/// <summary>
	/// Positive damage runs the display coroutine and invokes the callback only after it ends; zero
	/// or negative damage invokes the callback synchronously.
	/// </summary>
	protected void MakeFriendAttackDamage(long dmg, VoidDelegate callback)
	{
		if (dmg > 0)
		{
			StartCoroutine(CoroutineManager.CoroutineWithCallback(this, ShowFriendDamageEffect(dmg),
				delegate()
				{
					if (callback != null)
						callback.Invoke();
				}));
		}
		else
		{
			if (callback != null)
				callback.Invoke();
		}
	}

	/// <summary>
	/// Places a pooled "friend_damage" object at the target's FreezeSpine and shows two floating
	/// labels: the number at scale 2.5 starting at offset 50, and the caption at scale 1.5 starting
	/// at 90. After one second the object goes back to the pool.
	/// </summary>
	private IEnumerator ShowFriendDamageEffect(long dmg)
	{
		if (btt == null)
		{
			yield break;
		}

		cActor boss = cActorManager.Instance.GetActor(btt);
		GameObject obj = cObjectPoolManager.Instance.Get("friend_damage", 1);
		obj.transform.position = boss.FreezeSpine.position;

		obj.SetActive(true);

		cUIAdditiveUI additive_ui = cUIAdditiveUI.Make();
		additive_ui.SetData(btt, dmg.ToString());
		additive_ui.SetFirstPos(50f);
		additive_ui.SetAddPos(100f);
		additive_ui.SetScale(2.5f);
		additive_ui.Run();

		additive_ui = cUIAdditiveUI.Make();
		additive_ui.SetData(btt, DataString.Get("UI_TEXT_FRIEND_DAMAGE"), 1);
		additive_ui.SetFirstPos(90f);
		additive_ui.SetAddPos(100f);
		additive_ui.SetScale(1.5f);
		additive_ui.Run();

		yield return new WaitForSeconds(1f);
		obj.GetComponent<cPoolObject>().Complete();
	}

	/// <summary>
	/// In InfiniteChallenge, running out of time counts as a user defeat; for example, a 180 limit
	/// and 180.2 elapsed gives -0.2. Enemy defeat is checked before user defeat, so when both sides
	/// fall on the same check the enemy-defeat path runs. Returns true whenever a defeat coroutine
	/// was started.
	/// </summary>
	public virtual bool DefeatCheck()
	{
		if (GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge)
		{
			if (cDataUtil.GetConstant("challengebattle_limit_time") - cBattleTimer.ElapseTime <= 0f)
			{
				StartCoroutine(UserTeamDefeat());
				return true;
			}
		}

		if (IsEnemyTeamDefeat())
		{
			// Popups are cleared only in real battles; simulated battles leave them open.
			if (!GlobalData.Instance.IsSimulateBattle)
				PopupBase.ClearAllPopup();

			StartCoroutine(EnemyTeamDefeat());
			return true;
		}
		if (IsUserTeamDefeat())
		{
			if (!GlobalData.Instance.IsSimulateBattle)
				PopupBase.ClearAllPopup();

			StartCoroutine(UserTeamDefeat());
			return true;
		}
		return false;
	}

	public abstract IEnumerator UserTeamDefeat();
	public abstract IEnumerator EnemyTeamDefeat();

	public abstract bool IsUserTeamDefeat();
	public abstract bool IsEnemyTeamDefeat();

	public abstract void UpdateHero(cHeroInfo hero);
	public abstract void UpdateHeroSP(cHeroInfo hero);
	public abstract void UpdateHeroAP(cHeroInfo hero);
	public abstract void UpdateHeroBP(cHeroInfo hero);

	public abstract void StageStart(StageStartDelegate callback);
	public abstract void NextWave(StageStartDelegate callback);

	public abstract void PlayBGM();

	public virtual bool IsMissionExist()
	{
		return false;
	}

	/// <summary>
	/// The base has no mission, so the callback runs at once.
	/// </summary>
	public virtual void RunMission(cHeroInfo hero, VoidDelegate callback)
	{
		if (callback != null)
			callback.Invoke();
	}

	public virtual DataFormMission.EMissionType GetMissionType()
	{
		return DataFormMission.EMissionType.Normal;
	}

	/// <summary>
	/// Only living heroes are checked; each loses any cAdditive75, cAdditive81 and cAdditive82.
	/// </summary>
	protected void RemoveFrozenStunParalyzeAdditive(cTeamInfo team)
	{
		List<cHeroInfo> teams = team.GetHeroListWithAlive();
		for (int i = 0; i < teams.Count; ++i)
		{
			LocalDefine.RemoveAdditive<cAdditive75>(teams[i]);
			LocalDefine.RemoveAdditive<cAdditive81>(teams[i]);
			LocalDefine.RemoveAdditive<cAdditive82>(teams[i]);
		}
	}

	public delegate void VoidDelegate();

	/// <summary>
	/// Gives every enemy actor a selection collider, passing "OnActorSelect" to MakeCollider.
	/// </summary>
	protected void MakeEnemySelectCollider()
	{
		List<cHeroInfo> enemy_team = Core.EnemyTeam.GetHeroList();
		for (int i = 0; i < enemy_team.Count; ++i)
		{
			cActor actor = cActorManager.Instance.GetActor(enemy_team[i]);
			actor.MakeCollider("OnActorSelect");
		}
	}
}

/*
 * Plays one scripted stage-battle event from a DataFormStageBattleEvent record as a coroutine that
 * yields until the event's visuals finish. Run dispatches on the record's function code to Attack,
 * Motion or Rotate. Each of these finds the acting hero through GetCommander from the attacker
 * code, and quits without effect if that hero is missing or inactive. Attack writes the record's
 * damage values onto the targets, then runs the usual attack pipeline of cut scene, effect, move,
 * attack and return. Motion and Rotate drive the hero's cActor directly and wait play_time
 * milliseconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using seltanex.BattleAnimation;

public class cBattleCommandStageBattleEvent : cFakeMonoBehaviour {
	/// <summary>
	/// Function codes compared against mData.function; the data matches the numeric values, so
	/// renumbering changes which records run which branch.
	/// </summary>
	public enum EFunction {
		NormalAttack = 1,
		CriticalAttack = 2,
		Skill1 = 3,
		Skill2 = 4,
		Motion = 5,
		RotateAbsolute = 6,
		RotateRelative = 7,
	}

	/// <summary>
	/// Motion codes compared against mData.function_param when the function is Motion; the numeric
	/// values, not the declaration order, are what the data matches.
	/// </summary>
	public enum EMotion {
		Idle = 1,
		IdleSpecial = 2,
		NormalAttack = 3,
		CriticalAttack = 4,
		Evade = 5,
		Dead = 6,
		Hit = 7,
		Run = 8,
		Skill1 = 9,
		Skill2 = 10,
		Tired = 11,
		Victory = 12,
		Burst = 13,
		SkillCast = 14,
		DeadWithRemain = 22,
		DeadAlready = 29,
		Hide = 27,
		Show = 28,
		StunHit = 15,
		StunIdle = 16,
		Fear = 17,
		Appear = 23,
		Reappear = 24,
		SceneStart = 25,
		Joy = 18,
		Scare = 19,
		Sorrow = 20,
		TalkNormal = 21,
		CustomMotion = 30,
	}

	public cBattleView View;

	private DataFormStageBattleEvent mData;

	public cBattleCommandStageBattleEvent(cBattleView view, DataFormStageBattleEvent data) : base(view) {
		View = view;
		mData = data;
	}

	/// <summary>
	/// Codes 1 to 4 share Attack, 5 is Motion, and 6 and 7 share Rotate; any other function code
	/// ends the coroutine at once with nothing played.
	/// </summary>
	public IEnumerator Run() {
		if (mData.function >= (int)EFunction.NormalAttack &&
		    mData.function <= (int)EFunction.Skill2) {
			yield return StartCoroutine(Attack());
		} else if (mData.function == (int)EFunction.Motion) {
			yield return StartCoroutine(Motion());
		} else if (mData.function == (int)EFunction.RotateAbsolute ||
		           mData.function == (int)EFunction.RotateRelative) {
			yield return StartCoroutine(Rotate());
		}
	}

	private IEnumerator Attack() {
		cHeroInfo commander = GetCommander(mData.attacker);

		if (commander == null ||
		    !commander.Active) {
			yield break;
		}

		cCharacterAnimationData anim_data = View.AnimationManager.CharacterAnimationData.GetDataWithHeroInfoNo(commander.ReferenceheroInfoNo);

		int[] action_data = null;
		bool isCri = false;
		cBattleSkill skill = null;
		cHeroSkill heroSkill = null;
		bool is_skill_camera = false;
		// Each case picks the skill, the hero state and the animation track: animations[0] to [3]
		// hold normal, critical, skill 1 and skill 2, and only the two skill cases request the
		// skill camera.
		switch (mData.function) {
		case (int)EFunction.NormalAttack:
			heroSkill = new cHeroSkill(0, 0, 1, 0, cHeroSkill.EType.Normal);			
			commander.SetState(cHeroInfo.EHeroState.NormalAction);
			action_data = anim_data.animations[0].actions;
			break;
		case (int)EFunction.CriticalAttack:
			heroSkill = new cHeroSkill(0, 0, 1, 0, cHeroSkill.EType.Normal);
			commander.SetState(cHeroInfo.EHeroState.NormalAction);
			action_data = anim_data.animations[1].actions;
			isCri = true;
			break;
		case (int)EFunction.Skill1:
			heroSkill = commander.skillManager.GetActiveSkill(1);
			commander.SetState(cHeroInfo.EHeroState.SkillAction);
			action_data = anim_data.animations[2].actions;
			is_skill_camera = true;
			break;
		case (int)EFunction.Skill2:
			heroSkill = commander.skillManager.GetActiveSkill(2);
			commander.SetState(cHeroInfo.EHeroState.SkillAction);
			action_data = anim_data.animations[3].actions;
			is_skill_camera = true;
			break;
		}
		View.AnimationManager.SetAction(commander, action_data, is_skill_camera);
		skill = new cBattleSkill(commander, heroSkill);

		// function_param names the target with the same codes as the attacker, plus 0 and 100 for
		// the whole user or enemy team.
		cBattleTarget battle_target = GetTarget(mData.function_param);
		if (battle_target == null ||
		    battle_target.MainTarget == null ||
		    !battle_target.MainTarget.Active) {
			yield break;
		}
		battle_target.Commander = commander;
	
		// Damage is preset on each target so the hit shows scripted numbers: damage -1 marks it
		// evaded, CriticalAttack marks it critical, and the damage type is set to Fake.
		for (int i = 0; i < battle_target.TargetCount; i++) {
			cHeroInfo target = battle_target.GetTarget(i);
			target.status.TempStatus.InitDamage();
			target.status.TempStatus.SetEva(commander, mData.damage == -1);
			target.status.TempStatus.SetCri(commander, isCri);
			target.status.TempStatus.SetDamage(commander, mData.damage);
			target.status.TempStatus.SetDamageType(commander, cDamageInfo.EType.Fake);
		}

		cActionCutScene actionCutScene = new cActionCutScene(View, commander, skill);
		if(actionCutScene.HasCutScene()) {
			yield return StartCoroutine(actionCutScene.Run());
		}

		cActionAttackEffect actionAttackEffect = new cActionAttackEffect(View, commander, skill);
		if(actionAttackEffect.HasEffect()) {
			yield return StartCoroutine(actionAttackEffect.Run());
		}

		View.ShowAimEffect(commander, battle_target.Targets);

		// Any nonzero camera_animation plays the Run camera action here and Return after the hit;
		// only 1 adds the Attack action, and only 2 passes false as cActionAttack's last argument.
		if(mData.camera_animation != 0) {
			View.AnimationManager.PlayWithActionType(cActionData.EActionType.Run);
		}

		cActionMove move_action = new cActionMove(View, commander, battle_target, skill);
		// play_time sets the move speed toward the target.
		move_action.SetCustomSpeed(mData.play_time);
		yield return StartCoroutine(move_action.Run());

		if(mData.camera_animation == 1) {
			View.AnimationManager.PlayWithActionType(cActionData.EActionType.Attack);
		}

		yield return StartCoroutine(new cActionAttack(View, commander, battle_target, skill, mData.camera_animation != 2).Run());

		View.RemoveAimEffect(battle_target.Targets);

		if(mData.camera_animation != 0) {
			View.AnimationManager.PlayWithActionType(cActionData.EActionType.Return);
		}
		// custom_return 0 sends the hero back through cActionReturn; any other value moves it to
		// (return_x, return_y, return_z) instead.
		if(mData.custom_return == 0) {
			yield return StartCoroutine(new cActionReturn(View, commander, battle_target, skill).Run());
		} else {
			yield return StartCoroutine(new cActionCustomMove(View, commander, new Vector3(mData.return_x, mData.return_y, mData.return_z)).Run());
		}

		// Resets the animation manager once the hero is back; SetAction above had loaded this
		// attack's action data into it.
		View.AnimationManager.Init();

		yield return 0;
	}

	/// <summary>
	/// Maps an actor code to a hero: 1 to 5 are user formation slots in sequence order, 10 is the
	/// current leader, 20 is the user hero at grid (1, 0), 101 to 105 are enemy slots, and anything
	/// else gives null. User lookups fall back to the leader when the slot is empty; enemy lookups
	/// do not. Example: code 103 gives target_position 102, enemy sequence 2.
	/// </summary>
	private cHeroInfo GetCommander(int target) {
		int target_position = target-1;
		if (target_position >= 0 &&
		    target_position <= 4) {
			Point2D grid_position = LocalDefine.GetHeroPositionBySequence(target_position);
			cTeamInfo user_team = View.BattleController.Core.UserTeam;
			cHeroInfo hero = user_team.GetHero(grid_position.x, grid_position.y);
			if (hero == null) {
				hero = GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());	
			}
			return hero;
		} else if (target == 10) {
			return GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());
		} else if (target == 20) {
			cTeamInfo user_team = View.BattleController.Core.UserTeam;
			cHeroInfo hero = user_team.GetHero(1, 0);
			if (hero == null) {
				hero = GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());	
			}
			return hero;
		} else if(target_position >= 100 &&
		          target_position <= 104) {
			Point2D grid_position = LocalDefine.GetHeroPositionBySequence(target_position-100);
			cTeamInfo enemy_team = View.BattleController.Core.EnemyTeam;
			cHeroInfo hero = enemy_team.GetHero(grid_position.x, grid_position.y);
			return hero;
		}
		return null;
	}

	/// <summary>
	/// Codes 0 and 100 target a whole team with the middle list entry as main target: five heroes
	/// give index 5/2 = 2, and four also give index 2. An empty team yields a target built from
	/// null alone; other codes target one hero from GetCommander.
	/// </summary>
	private cBattleTarget GetTarget(int target) {
		int target_position = target-1;
		if (target == 0) {
			cTeamInfo user_team = View.BattleController.Core.UserTeam;
			List<cHeroInfo> hollow = user_team.GetHeroList();
			if (hollow.Count <= 0) return new cBattleTarget(null);
			
			return (new cBattleTarget(null, hollow[hollow.Count/2]) {Targets = hollow});
		} else if (target == 100) {
			cTeamInfo enemy_team = View.BattleController.Core.EnemyTeam;
			List<cHeroInfo> hollow = enemy_team.GetHeroList();
			if (hollow.Count <= 0) return new cBattleTarget(null);
			
			return (new cBattleTarget(null, hollow[hollow.Count/2]) {Targets = hollow});
		} else {
			return new cBattleTarget(null, GetCommander(target));
		}
	}

	private IEnumerator Motion() {
		cHeroInfo actor_info = GetCommander(mData.attacker);
		if (actor_info == null ||
		    !actor_info.Active) {
			yield break;
		}

		cActor actor = cActorManager.Instance.GetActor(actor_info);
		if (actor == null) {
			yield break;
		}

		// A hidden actor is shown first so the motion is visible, except when the motion itself is
		// Hide.
		if(actor.gameObject.activeSelf == false && mData.function_param != (int)EMotion.Hide)
			actor.ShowActor();

		switch (mData.function_param) {
		case (int)EMotion.Idle:
			actor.Idle();
			break;
		case (int)EMotion.IdleSpecial:
			actor.IdleSpecial();
			break;
		case (int)EMotion.NormalAttack:
			actor.Attack(false);
			break;
		case (int)EMotion.CriticalAttack:
			actor.Attack(true);
			break;
		case (int)EMotion.Evade:
			actor.Evade();
			break;
		case (int)EMotion.Dead:
			actor.Die();
			break;
		case (int)EMotion.Hit:
			actor.Damaged();
			break;
		case (int)EMotion.Run:
			actor.Run();
			break;
		case (int)EMotion.Skill1:
			actor.Skill1();
			break;
		case (int)EMotion.Skill2:
			actor.Skill2();
			break;
		case (int)EMotion.Tired:
			actor.Tired();
			break;
		case (int)EMotion.Victory:
			actor.Victory();
			break;
		case (int)EMotion.Burst:
			break;
		case (int)EMotion.SkillCast:
			break;
		case (int)EMotion.StunHit:
			actor.StunHit();
			break;
		case (int)EMotion.StunIdle:
			actor.StunToIdle();
			break;
		case (int)EMotion.Fear:
			actor.Fear();
			break;
		case (int)EMotion.Joy:
			actor.Joy();
			break;
		case (int)EMotion.Scare:
			actor.Scare();
			break;
		case (int)EMotion.Sorrow:
			actor.Sorrow();
			break;
		case (int)EMotion.TalkNormal:
			actor.TalkNormal();
			break;
		case (int)EMotion.DeadWithRemain:
			actor.Die(false, false);
			break;
		case (int)EMotion.Appear:
			actor.Appear();
			break;
		case (int)EMotion.Reappear:
			actor.ReAppear();
			break;
		case (int)EMotion.SceneStart:
			actor.SceneStart();
			break;
		case (int)EMotion.Hide:
			actor.HideActor(false);
			break;
		case (int)EMotion.Show:
			actor.ShowActor();
			break;
		case (int)EMotion.DeadAlready:
			actor.Die(false, false, 1f);
			break;
		case (int)EMotion.CustomMotion:
			// CustomMotion reuses the damage field as the animation parameter.
			actor.CustomAnimation(mData.damage);
			break;
		}

		// play_time is in milliseconds, so 1500 waits 1.5 seconds; zero or less returns at once
		// while the motion keeps playing.
		if(mData.play_time > 0) {
			yield return new WaitForSeconds(mData.play_time/1000.0f);
		}
	}

	private IEnumerator Rotate() {
		cHeroInfo actor_info = GetCommander(mData.attacker);
		if (actor_info == null ||
		    !actor_info.Active) {
			yield break;
		}
		
		cActor actor = cActorManager.Instance.GetActor(actor_info);
		if (actor == null) {
			yield break;
		}
		
		// function_param is the y angle in degrees: RotateTo turns to that heading, RotateAdd
		// turns by that much from the current one. Example: play_time 500 tweens over 0.5 seconds.
		float time = mData.play_time/1000.0f;
		switch (mData.function) {
		case (int)EFunction.RotateAbsolute:
			iTween.RotateTo(actor.gameObject, iTween.Hash("y", mData.function_param, "time", time));
			break;
		case (int)EFunction.RotateRelative:
			iTween.RotateAdd(actor.gameObject, iTween.Hash("y", mData.function_param, "time", time));
			break;
		}

		// Waiting the tween's duration makes the coroutine end when the rotation does; with time 0
		// it returns at once.
		if(time > 0) {
			yield return new WaitForSeconds(time);
		}
	}
}

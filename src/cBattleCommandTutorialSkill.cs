/*
 * Plays a scripted tutorial skill whose damage is a fixed number given at construction rather than
 * a stat-based result. Run picks one of two coroutines by skill slot. Slot 1 sets the SP global
 * cooldown, clears AP and SP, and highlights the actors through focus layers. Other slots set the
 * general global cooldown, clear BP, and dim the scene unless the commander is a huge boss. Both
 * follow the same order: target lookup with early cancel, per-target damage staging, skill name
 * and animation, cut scene and effect, move, attack at speed step 0, return, then OnFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cBattleCommandTutorialSkill : cBattleCommandBase
{
	/// <summary>
	/// Damage written unchanged to every target's TempStatus; for example 50 gives each target 50
	/// whatever its stats.
	/// </summary>
	int mCustomDamage;
	public cBattleCommandTutorialSkill(cBattleCoreBase core, cHeroInfo commander, cHeroSkill skill, int damage) : base(core, commander, skill)
	{ 
		mCustomDamage = damage;
	}

	public override int Priority { get { return 999; } }

	public override IEnumerator Run ()
	{
		// Slot 1 goes to RunActive1 and any other slot number to RunActive2; Run waits for the
		// chosen coroutine to finish.
		if(mSkill.SlotNo == 1)
		{
			yield return StartCoroutine(RunActive1());
		}
		else
		{
			yield return StartCoroutine(RunActive2());
		}
	}

	protected virtual IEnumerator RunActive1()
	{
		// The cooldown is set first, so it applies even when the skill is cancelled for lack of
		// targets.
		mCommander.Team.SetSPGlobalCooltime();
		mCommander.SetState(cHeroInfo.EHeroState.SkillAction);
		mCommander.SetCastState(cHeroInfo.ECastState.None);
		
		// 임시 호출. culling 처리 바쿨.
		initTempStatus(true);
		
		// 스킬 생성
		cBattleSkill skill = null;
		skill = new cBattleSkill(mCommander, mSkill);
		
		cActor commandActor = cActorManager.Instance.GetActor(mCommander);
		// Cast UI is hidden before targeting, so it stays hidden even when the skill is cancelled
		// below.
		commandActor.ShowCastUI(false);
		
		// 타겟 구하기
		cBattleTarget battleTarget = null;
		battleTarget = getTargets(skill);
		// When no main target exists the command ends before the gauges are cleared, so AP and SP
		// are kept.
		if(battleTarget == null || battleTarget.MainTarget == null)
		{
			// 타겟이 없으면 스킴 캔슬.
			mCommander.SetFirstCommandState();
			if(OnFinished != null)
				OnFinished.Invoke();
			yield break;
		}
		
		// CP 초기화
		mCommander.status.AP = 0;
		mCommander.status.SP = 0;
		
		// 4. 얻은 타겟들을 스킬에 세팅 ( 스킬이 누굴 공격할지 정한다 )
		// 4-0. 크리티컬 계산
		// 4-1. 회피 계산
		// 4-2. 대미지 계산
		
		// 5.1. 데미지 처리
		cHeroInfo target = null;
		for(int i=0;i<battleTarget.TargetCount;i++)
		{
			target = battleTarget.GetTarget(i);
			// Same defender redirection as the summon command: damage moves to a defender only
			// when that defender is not itself in the target list.
			if( battleTarget.IsContainHero(target.DefencedHero) == false )
			{
				target = target.DefencedHero != null? target.DefencedHero : target;
			}


			target.status.TempStatus.InitDamage();
			// calcEvaCri still runs for each target, while the damage passed next is mCustomDamage
			// whatever calcEvaCri produced.
			calcEvaCri(mCommander, target, skill, 0);
			
			// 임시 대미지 계산.
			target.status.TempStatus.SetDamage(mCommander, mCustomDamage);
		}
		

		// Puts the commander and targets on the focus layer; the same call with false after the
		// attack reverses it.
		SetFocusLayer(mCommander, battleTarget, true);
		mCommander.Notify(new cHeroUseSkillParam(skill.Skill));
		
		yield return new WaitForSeconds(0.5f);
		View.BattleUI.ShowSkillName(skill.GetSkillData().name, mCommander.IsEnemy);
		seltanex.BattleAnimation.cCharacterAnimationData anim_data = View.AnimationManager.CharacterAnimationData.GetDataWithHeroInfoNo(mCommander.ReferenceheroInfoNo);
		seltanex.BattleAnimation.cCharacterAnimationData.EAnimationType skill_type = seltanex.BattleAnimation.cCharacterAnimationData.EAnimationType.Skill1;
		// Slot 1 always plays the Skill1 animation entry.
		int[] action_data = anim_data.animations[(int)skill_type].actions;
		
		View.AnimationManager.SetAction(mCommander, action_data, true);
		cActionCutScene actionCutScene = new cActionCutScene(View, mCommander, skill);
		if(actionCutScene.HasCutScene() == true)
		{
			yield return StartCoroutine(actionCutScene.Run());
		}
		
		cActionAttackEffect actionAttackEffect = new cActionAttackEffect(View, mCommander, skill);
		if(actionAttackEffect.HasEffect() == true)
		{
			yield return StartCoroutine(actionAttackEffect.Run());
		}
		
		
		View.ShowAimEffect(mCommander, battleTarget.Targets);
		
		View.AnimationManager.PlayWithActionType(seltanex.BattleAnimation.cActionData.EActionType.Run);
		yield return StartCoroutine(new cActionMove(View, mCommander, battleTarget, skill).Run());
		
		// 시간 멈추기
		int speedIndex = cBattleTimer.Speed;
		// The attack plays at normal speed (step 0); the chosen speed is restored after HideSkillName.
		cBattleTimer.SetSpeedOnly(0);
		
		View.AnimationManager.PlayWithActionType(seltanex.BattleAnimation.cActionData.EActionType.Attack);
		yield return StartCoroutine(new cActionAttack(View, mCommander, battleTarget, skill, false).Run());

		DeadCheck();
		
		SetFocusLayer(mCommander, battleTarget, false);
		View.BattleUI.HideSkillName(mCommander.IsEnemy);
		
		// 시간 재생
		cBattleTimer.SetSpeedOnly( cBattleTimer.Speed );
		
		View.RemoveAimEffect(battleTarget.Targets);
		
		
		
		View.AnimationManager.PlayWithActionType(seltanex.BattleAnimation.cActionData.EActionType.Return);
		// The return move plays without any check of whether the commander is alive.
		yield return StartCoroutine(new cActionReturn(View, mCommander, battleTarget, skill).Run());
		
		mCommander.SetFirstCommandState();
		View.AnimationManager.Init();
		
		
		if(OnFinished != null)
			OnFinished.Invoke();
	}

	protected virtual IEnumerator RunActive2()
	{
		// Uses the general global cooldown rather than the SP one set for slot 1.
		mCommander.Team.SetGlobalCooltime();
		mCommander.SetState(cHeroInfo.EHeroState.SkillAction);
		mCommander.SetCastState(cHeroInfo.ECastState.None);
		
		// 임시 호출. culling 처리 바쿨.
		initTempStatus(true);
		
		// 스킬 생성
		cBattleSkill skill = null;
		skill = new cBattleSkill(mCommander, mSkill);
		
		cActor commandActor = cActorManager.Instance.GetActor(mCommander);
		commandActor.ShowCastUI(false);
		
		// 타겟 구하기
		cBattleTarget battleTarget = null;
		
		battleTarget = getTargets(skill);
		// Unlike slot 1, a target-less cancel here also notifies the commander that the skill
		// could not be used; BP is left as it was.
		if(battleTarget == null || battleTarget.MainTarget == null)
		{
			// 타겟이 없으면 스킴 캔슬.
			mCommander.Notify( new cHeroCanNotUseSkillParam() );
			mCommander.SetFirstCommandState();
			if(OnFinished != null)
				OnFinished.Invoke();
			yield break;
		}
		

		// CP 초기화
		mCommander.status.BP = 0;
		
		// 4. 얻은 타겟들을 스킬에 세팅 ( 스킬이 누굴 공격할지 정한다 )
		// 4-0. 크리티컬 계산
		// 4-1. 회피 계산
		// 4-2. 대미지 계산
		
		// 5.1. 데미지 처리
		cHeroInfo target = null;
		for(int i=0;i<battleTarget.TargetCount;i++)
		{
			target = battleTarget.GetTarget(i);
			if( battleTarget.IsContainHero(target.DefencedHero) == false )
			{
				target = target.DefencedHero != null? target.DefencedHero : target;
			}
			
			
			target.status.TempStatus.InitDamage();
			calcEvaCri(mCommander, target, skill, 0);
			
			// 임시 대미지 계산.
			target.status.TempStatus.SetDamage(mCommander, mCustomDamage);
		}
		

		// Huge bosses skip the black dimming; ShowObject is still called after the attack either
		// way.
		if(mCommander.BossType != cHeroInfo.EBossType.HugeBoss)
		{
			View.HideObject(new cHeroInfo[]{mCommander}, battleTarget.Targets, Color.black);
		}
		mCommander.Notify(new cHeroUseSkillParam(skill.Skill));
		
		yield return new WaitForSeconds(0.5f);

		View.BattleUI.ShowSkillName(skill.GetSkillData().name, mCommander.IsEnemy);
		seltanex.BattleAnimation.cCharacterAnimationData anim_data = View.AnimationManager.CharacterAnimationData.GetDataWithHeroInfoNo(mCommander.ReferenceheroInfoNo);
		seltanex.BattleAnimation.cCharacterAnimationData.EAnimationType skill_type;
		// Run sends only slots other than 1 here, so Skill2 is chosen unless a subclass calls this
		// coroutine directly for slot 1.
		if(mSkill.SlotNo == 1)
		{
			skill_type = seltanex.BattleAnimation.cCharacterAnimationData.EAnimationType.Skill1;
		}
		else
		{
			skill_type = seltanex.BattleAnimation.cCharacterAnimationData.EAnimationType.Skill2;
			
		}
		
		int anim_index = (int)skill_type;
		// For hero 900004 using Skill2, the animation index is offset by the value from
		// cExtraTimeBehaviour900004_1.GetSkillIndex().
		if (mCommander.hero_info_no == 900004 && skill_type == seltanex.BattleAnimation.cCharacterAnimationData.EAnimationType.Skill2)
		{
			anim_index += cExtraTimeBehaviour900004_1.GetSkillIndex();
		}
		
		int[] action_data = anim_data.animations[anim_index].actions;
		
		View.AnimationManager.SetAction(mCommander, action_data, true);
		cActionCutScene actionCutScene = new cActionCutScene(View, mCommander, skill);
		if(actionCutScene.HasCutScene() == true)
		{
			yield return StartCoroutine(actionCutScene.Run());
		}
		
		cActionAttackEffect actionAttackEffect = new cActionAttackEffect(View, mCommander, skill);
		if(actionAttackEffect.HasEffect() == true)
		{
			yield return StartCoroutine(actionAttackEffect.Run());
		}
		
		
		View.ShowAimEffect(mCommander, battleTarget.Targets);
		
		View.AnimationManager.PlayWithActionType(seltanex.BattleAnimation.cActionData.EActionType.Run);
		yield return StartCoroutine(new cActionMove(View, mCommander, battleTarget, skill).Run());
		
		// 시간 멈추기
		int speedIndex = cBattleTimer.Speed;
		cBattleTimer.SetSpeedOnly(0);
		
		View.AnimationManager.PlayWithActionType(seltanex.BattleAnimation.cActionData.EActionType.Attack);
		yield return StartCoroutine(new cActionAttack(View, mCommander, battleTarget, skill, false).Run());
		// Runs after the attack coroutine finishes and before the scene is restored and the skill
		// name hidden.
		DeadCheck();
		
		
		View.ShowObject();

		View.BattleUI.HideSkillName(mCommander.IsEnemy);
		
		// 시간 재생
		cBattleTimer.SetSpeedOnly( cBattleTimer.Speed );
		
		View.RemoveAimEffect(battleTarget.Targets);
		
		View.AnimationManager.PlayWithActionType(seltanex.BattleAnimation.cActionData.EActionType.Return);
		yield return StartCoroutine(new cActionReturn(View, mCommander, battleTarget, skill).Run());

		
		mCommander.SetFirstCommandState();
		View.AnimationManager.Init();
		
		
		if(OnFinished != null)
			OnFinished.Invoke();
	}
}

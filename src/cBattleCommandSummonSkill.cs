/*
 * Runs a summon's skill as a coroutine command. The command moves through a fixed series of
 * additive-effect hooks, empties the slot gauge, and stages damage for every target in TempStatus
 * before any animation plays. It then runs the view sequence: dimming, cut scene, effect, move,
 * attack, and return. The battle timer is held at speed step 0 during the attack. Each exit path,
 * early or normal, invokes OnFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cBattleCommandSummonSkill : cBattleCommandSkill
{
	/// <summary>
	/// Damage multiplier as a percentage; Run multiplies it by 0.01, so 100 leaves base damage
	/// unchanged and 150 scales it by 1.5.
	/// </summary>
	private int mSkillPower;
	public cBattleCommandSummonSkill(cBattleCoreBase core, cHeroInfo commander, cHeroSkill skill, int skill_power, cBattleCommandSkill.ECastType cast_type)
		:base(core, commander, skill, ECastType.None, false)	 
	{
		mSkillPower = skill_power;
	}

	public override System.Collections.IEnumerator Run()
	{
		mCommander.SetState(cHeroInfo.EHeroState.SkillAction);
		mCommander.SetCastState(cHeroInfo.ECastState.None);

		// 임시 호출. culling 처리 바쿨.
		initTempStatus(true);

		// TimeLeft hooks run before the skill is built and may kill the commander, which is why
		// DeadCheck and the IsDead test come right after.
		mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TimeLeft, new object[]{mCommander});
		DeadCheck();
		if( mCommander.IsDead == true)
		{
			mCommander.SetState(cHeroInfo.EHeroState.Dead);
			if(OnFinished != null)
				OnFinished.Invoke();

			yield break;
		}

		// 스킬 생성
		cBattleSkill skill = null;
		skill = new cBattleSkillCustom(mCommander, mSkill);

		// 커맨드 영웅 CP가 부족한 상태에 사용 하려 할 때.
		if(IsCanNotAction(mSkill) == true)
		{
			// When the commander cannot act, the ActionBefore hooks still fire, then the slot's
			// gauge is emptied and the command ends with no targeting or animation: slot 1 drains
			// SP, any other slot drains BP.
			mCore.AdditiveManager.Run(cAdditiveManager.ECondition.ActionBefore, new object[]{mCommander, skill});
			DeadCheck();
			mCommander.SetFirstCommandState();
			if(mSkill.SlotNo == 1)
			{
				mCommander.status.SP = 0;
			}
			else
			{
				mCommander.status.BP = 0;
			}
			if(OnFinished != null)
				OnFinished.Invoke();
			yield break;
		}

		mCore.AdditiveManager.Run(cAdditiveManager.ECondition.ActionBefore, new object[]{mCommander, skill});
		DeadCheck();
		// The actor may be missing; the wait loop below treats a null actor as a reason to end the
		// command.
		cActor commandActor = cActorManager.Instance.GetActor(mCommander);

		{	
			// Polls once per frame until the actor is within 0.1 of its battle position, so the
			// skill does not start while the actor is still away from its place.
			Vector3 original_pos = View.BattlePosition.GetPosition( mCommander );
			
			// 위치 복귀 대기.
			while( commandActor == null || commandActor.IsContainPosition( original_pos, 0.1f) == false )
			{
				if( commandActor == null )
				{
					if(OnFinished != null)
						OnFinished.Invoke();
					yield break;
				}
				yield return 0;
			}
		}
		
		
		// The commander can die while waiting, so death is rechecked; unlike the target-less
		// cancel further down, the gauge is emptied on this path.
		if( mCommander.IsDead == true)
		{
			mCommander.SetState(cHeroInfo.EHeroState.Dead);
			// CP 초기화
			if(mSkill.SlotNo == 1)
			{
				mCommander.status.SP = 0;
			}
			else
			{
				mCommander.status.BP = 0;
			}

			if(OnFinished != null)
				OnFinished.Invoke();
			
			yield break;
		}
		
		if( mCommander.IsDead == true)
		{
			mCommander.SetState(cHeroInfo.EHeroState.Dead);
			// CP 초기화
			if(mSkill.SlotNo == 1)
			{
				mCommander.status.SP = 0;
			}
			else
			{
				mCommander.status.BP = 0;
			}
			
			if(OnFinished != null)
				OnFinished.Invoke();
			yield break;
		}

		// 타겟 구하기
		cBattleTarget battleTarget = null;
		
		// With no main target the skill is cancelled before the gauge reset below, so the
		// commander keeps its SP or BP.
		battleTarget = getTargets(skill);
		if(battleTarget == null || battleTarget.MainTarget == null)
		{
			// 타겟이 없으면 스킴 캔슬.
			mCommander.SetFirstCommandState();
			if(OnFinished != null)
				OnFinished.Invoke();
			yield break;
		}


		// CP 초기화
		if(mSkill.SlotNo == 1)
		{
			mCommander.status.SP = 0;
		}
		else
		{
			mCommander.status.BP = 0;
		}

		// 3. 방어력 관련 계산
		CalcDefence(mCommander, battleTarget, skill);
		// TargettingAfter hooks see the final target list after the defence calculation and before
		// any damage is staged.
		mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TargettingAfter, new object[]{mCommander, battleTarget, skill});
		DeadCheck();

		// 4. 얻은 타겟들을 스킬에 세팅 ( 스킬이 누굴 공격할지 정한다 )
		// 4-0. 크리티컬 계산
		// 4-1. 회피 계산
		// 4-2. 대미지 계산
		float skill_power = mSkillPower*0.01f;
		// 5.1. 데미지 처리
		cHeroInfo target = null;
		// Worked example: mSkillPower 150 gives skill_power 1.5, so a base damage of 200 from
		// cBattleDamage.GetDamage is stored as RoundToInt(300.0) = 300.
		for(int i=0;i<battleTarget.TargetCount;i++)
		{
			target = battleTarget.GetTarget(i);
			// A target guarded by a defender outside the target list has its damage staged on the
			// defender instead; if the defender is already a target, or there is none, the listed
			// hero takes it.
			if( battleTarget.IsContainHero(target.DefencedHero) == false )
			{
				target = target.DefencedHero != null? target.DefencedHero : target;
			}
			
			// InitDamage runs before the DamageCalcBefore hooks, so anything those hooks set is
			// not reset by it.
			target.status.TempStatus.InitDamage();
			
			mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcBefore, new object[]{mCommander, target, skill});
			
			target.status.TempStatus.SetEva(mCommander, false);	// 회피
			target.status.TempStatus.SetCri(mCommander, true);	// 크리
			
			// Evasion is passed false and critical true for every target; the base damage is
			// scaled by skill_power and rounded to an int.
			target.status.TempStatus.SetDamage(mCommander, Mathf.RoundToInt(cBattleDamage.GetDamage(mCommander, target, skill)*skill_power));
			
			mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcAfter, new object[]{mCommander, target, skill});
		}

		// Runs once after damage for all targets is staged and before any animation starts.
		WillDeadCheck();
		// 6. 애니메이션 출력
		bool isCri = true;
		
		// Dims everything except the commander and its targets with black; View.ShowObject after
		// the kill hooks reverses it.
		View.HideObject(new cHeroInfo[]{mCommander}, battleTarget.Targets, Color.black);
		mCommander.Notify(new cHeroUseSkillParam(skill.Skill));

		yield return new WaitForSeconds(0.5f);
		seltanex.BattleAnimation.cCharacterAnimationData anim_data = View.AnimationManager.CharacterAnimationData.GetDataWithHeroInfoNo(mCommander.ReferenceheroInfoNo);
		// isCri is set true above, so animation entry 1 is the one played.
		int index = (isCri == true?1:0);
		int[] action_data = anim_data.animations[index].actions;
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
		// The attack plays at speed step 0 (normal speed), whatever speed the player chose.
		cBattleTimer.SetSpeedOnly(0);
		
		View.AnimationManager.PlayWithActionType(seltanex.BattleAnimation.cActionData.EActionType.Attack);
		yield return StartCoroutine(new cActionAttack(View, mCommander, battleTarget, skill, false).Run());

		cHeroInfo targetHero = null;
		// These loops read the listed targets, not the defenders damage may have been redirected
		// to, so Evasion, Critical, AttackAfter and Kill hooks fire for the heroes originally
		// picked.
		for(int i=0;i<battleTarget.TargetCount;i++)
		{
			targetHero = battleTarget.GetTarget(i);
			if(targetHero.status.TempStatus.IsEva(mCommander) == true)
			{
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Evasion, new object[]{mCommander, targetHero});
			}
			
			if(targetHero.status.TempStatus.IsCri(mCommander) == true)
			{
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Critical, new object[]{mCommander, targetHero});
			}
			
			mCore.AdditiveManager.Run(cAdditiveManager.ECondition.AttackAfter, new object[]{mCommander, targetHero, skill});
		}
		DeadCheck();
		
		for(int i=0;i<battleTarget.TargetCount;i++)
		{
			targetHero = battleTarget.GetTarget(i);
			if(targetHero.IsDead == true)
			{
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Kill, new object[]{mCommander, targetHero});
			}
		}


		View.ShowObject();
		
		// 시간 재생
		cBattleTimer.SetSpeedOnly( cBattleTimer.Speed );
		
		View.RemoveAimEffect(battleTarget.Targets);
		// A commander that died during the exchange skips the return move but still reaches the
		// final hooks and OnFinished.
		if( mCommander.IsDead == false )
		{			
			View.AnimationManager.PlayWithActionType(seltanex.BattleAnimation.cActionData.EActionType.Return);
			
			yield return StartCoroutine(new cActionReturn(View, mCommander, battleTarget, skill).Run());
		}
		
		// The None-condition hooks run last, after the return move and before the commander is
		// reset to its first command state.
		mCore.AdditiveManager.Run(cAdditiveManager.ECondition.None, new object[]{mCommander});
		mCommander.SetFirstCommandState();
		View.AnimationManager.Init();
		
		
		if(OnFinished != null)
			OnFinished.Invoke();
	}
}

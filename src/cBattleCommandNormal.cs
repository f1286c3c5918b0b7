/*
 * Runs one hero's normal attack as a coroutine. It checks that the commander is alive and able to
 * act, waits for its actor to reach its battle position, and picks targets. It then works out
 * evasion, critical and damage for each target, plays or simulates the move and attack, may add a
 * second hit, lets each target counterattack, and finally returns the commander. At each stage it
 * calls AdditiveManager.Run with an ECondition so effects can react, followed by DeadCheck or
 * WillDeadCheck. In simulated battles, animations and waits are replaced by
 * UpdateHeroStatusForSimulate calls and cBattleTimer updates, and EnqueueSimulateData records the
 * outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using seltanex;
using seltanex.BattleAnimation;

/// <summary>
/// Normal-attack command with a fixed priority of 999; every exit from Run calls OnFinished before
/// stopping.
/// </summary>
public class cBattleCommandNormal : cBattleCommandBase
{
	/// <summary>
	/// When true, Run skips waiting for the commander's actor to stand at its battle position.
	/// </summary>
	bool mIsNoOriginalPos = false;
	/// <summary>
	/// Passed to calcEvaCri for the commander's first and second hits only; the counterattack call
	/// uses calcEvaCri's default.
	/// </summary>
	int mCriMode = 0;
	
	public cBattleCommandNormal( cBattleCoreBase core, cHeroInfo commander, cHeroSkill skill = null, bool is_no_original_pos = false) : base(core, commander, skill)
	{
		mIsNoOriginalPos = is_no_original_pos;
	}
	
	public override int Priority
	{
		get{ return 999; }
	}

	/// <summary>
	/// Only takes effect if called before Run reaches the damage loops.
	/// </summary>
	public void SetCriMode(int mode)
	{
		mCriMode = mode;
	}

	public override IEnumerator Run()
	{
		// Run calls initTempStatus(true) once at the start, and initTempStatus(false) twice later,
		// after the first hit and after the second-hit stage.
		initTempStatus(true);

		cBattleSkill battleSkill = null;
		// TimeLeft effects run before the first death check, so they can kill the commander before
		// it acts.
		mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TimeLeft, mCommander);
		DeadCheck();
		if (mCommander.IsDead)
		{
			mCommander.SetState(cHeroInfo.EHeroState.Dead);
			EnqueueSimulateData(cBattleSimulateData.AttackType.Normal);
			if (OnFinished != null) OnFinished();
			yield break;
		}

		bool isCanNotAction = false;
		battleSkill = new cBattleSkill(mCommander, mSkill);
		
		mCommander.SetState(cHeroInfo.EHeroState.NormalAction);
		// A commander that cannot act still goes through the return action and the ActionBefore
		// effects, then loses its AP and is reset to its first command state.
		isCanNotAction = IsCanNotAction(mSkill);
		if (isCanNotAction==true)
		{
			// In live play the return animation is awaited; in simulation the same action only
			// updates hero status.
			if(GlobalData.Instance.IsSimulateBattle == false)
				yield return StartCoroutine(new cActionReturn(View, mCommander, null, battleSkill).Run());
			else
				mCore.UpdateHeroStatusForSimulate(new cActionReturn(View, mCommander, null, battleSkill));
	
			mCore.AdditiveManager.Run(cAdditiveManager.ECondition.ActionBefore, mCommander, battleSkill);
			DeadCheck();
			mCommander.status.AP = 0f;
			mCommander.SetFirstCommandState();
			EnqueueSimulateData(cBattleSimulateData.AttackType.Normal);
			if (OnFinished != null) OnFinished();
			yield break;
		}
		
		mCore.AdditiveManager.Run(cAdditiveManager.ECondition.ActionBefore, mCommander, battleSkill);
		DeadCheck();
		if (mCommander.IsDead)
		{
			mCommander.SetState(cHeroInfo.EHeroState.Dead);
			EnqueueSimulateData(cBattleSimulateData.AttackType.Normal);
			if (OnFinished != null) OnFinished();
			yield break;
		}

		cActor commandActor=null;
		// IsSimulateCore is a separate flag from IsSimulateBattle; when it is set, commandActor
		// stays null and no position wait happens.
		if(GlobalData.Instance.IsSimulateCore()==false)
		{
			commandActor = cActorManager.Instance.GetActor(mCommander);
			// 원래 포지션에 오기 까질 대기
			if (mIsNoOriginalPos == false && View.BattleMapManager.BossMap == null)
			{
				Vector3 original_pos = View.BattlePosition.GetPosition(mCommander);
				// Polls once per frame. If the actor is missing, the command ends with OnFinished
				// only, and no simulate data is enqueued.
				while ( commandActor == null || !commandActor.IsContainPosition(original_pos) )
				{
					if (commandActor == null)
					{
						if (OnFinished != null) OnFinished();
						yield break;
					}

					// 한 프레임 대기
					yield return 0;
				}
			}
		}

		// AP is cleared only after the position wait, so a command abandoned during the wait keeps
		// its AP.
		mCommander.status.AP = 0f;
		
		if (mCommander.IsDead)
		{
			mCommander.SetState(cHeroInfo.EHeroState.Dead);
			EnqueueSimulateData(cBattleSimulateData.AttackType.Normal);
			if (OnFinished != null) OnFinished();
			yield break;
		}
		
		if (mCommander.IsDead)
		{
			cMalManager.Instance.battleEva(commandActor);
			if(GlobalData.Instance.IsSimulateBattle==true)
			{
				cBattleTimer.UpdateForSimul(0.5f);
				mCore.UpdateHeroStatusForSimulate(0.5f, 0f);
			}
			else
				yield return new WaitForSeconds(0.5f);

			mCommander.SetState(cHeroInfo.EHeroState.Dead);
			EnqueueSimulateData(cBattleSimulateData.AttackType.Normal);
			if (OnFinished != null) OnFinished();
			yield break;
		}
		
		// 50% 확률로 말풍선
		if (cBattleRandom.CommandRange(0, 100) < 50)
		{
			// The attack bubble does not set bShowMal. In simulation the 0.2s pause is advanced
			// through cBattleTimer and a status update instead of a real wait.
			cMalManager.Instance.battleAttack(commandActor);
			if(GlobalData.Instance.IsSimulateBattle==true)
			{
				cBattleTimer.UpdateForSimul(0.2f);
				mCore.UpdateHeroStatusForSimulate(0.2f, 0f);
			}
			else
				yield return new WaitForSeconds(0.2f);
		}

		cBattleTarget battleTarget = null;
		
		// With no target or no main target, the command ends without any attack effects; AP has
		// already been zeroed.
		battleTarget = getTargets(battleSkill);

		if ( battleTarget == null || battleTarget.MainTarget == null )
		{
			mCommander.SetFirstCommandState();
			EnqueueSimulateData(cBattleSimulateData.AttackType.Normal);
			if (OnFinished != null) OnFinished();
			yield break;
		}
			
		cActor.setLog ("DO IT !!=> attaker : " + cActor.WhoisMe (mCommander) + ", deffender" + cActor.WhoisMe(battleTarget.MainTarget) + " =============================>>>");
		 
		// CalcDefence runs before TargettingAfter and the damage loop, which read each target's
		// DefencedHero.
		CalcDefence(mCommander, battleTarget, battleSkill);

		mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TargettingAfter, mCommander, battleTarget, battleSkill);
		DeadCheck();
		
		// 방어당한 대상이 있을 경우 데미지 계산
		bool bShowMal = false;
		cHeroInfo target = null;

		// A target is redirected to its DefencedHero only when that defender is not itself in the
		// target list. For example, if A is targeted and defended by B and B is not listed, the
		// damage is computed on B; if B is listed, A keeps its own damage. A null DefencedHero
		// leaves the target unchanged.
		for ( int i = 0; i < battleTarget.TargetCount; ++i )
		{
			target = battleTarget.GetTarget(i);
			
			// 서브 방해자가 클레임을 걸었을 때. 데미지 계산은 실제 타격자(서브 방해자가 계산)
			if (!battleTarget.IsContainHero(target.DefencedHero))
				target = target.DefencedHero!=null ? target.DefencedHero : target;

			// Damage is cleared before DamageCalcBefore effects run, so those effects start from
			// zero.
			target.status.TempStatus.InitDamage();

			mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcBefore, mCommander, target, battleSkill);
			
			// Sets the evasion and critical flags before GetDamage. IsEva and IsCri later read
			// these flags for this commander.
			calcEvaCri(mCommander, target, battleSkill, mCriMode);
			long damage = cBattleDamage.GetDamage(mCommander, target, battleSkill);
			
			if (target.status.TempStatus.IsEva(mCommander)) {
				cActor.setLog(i + " Evade!!");
			}
			else if (target.status.TempStatus.IsCri(mCommander)) {
				// For a critical hit the log shows twice the base value, while SetBaseDamage below
				// stores the base value itself.
				cActor.setLog(i + " Critical!! damage : " + (damage*2));
			}
			else {
				cActor.setLog(i + " damage : " + damage);
			}
			
			// The first hit stores damage with SetBaseDamage; the second hit and the counter use
			// SetDamage.
			target.status.TempStatus.SetBaseDamage(mCommander, damage);
			
			mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcAfter, mCommander, target, battleSkill);
		}

		// The main target's IsDead is read next, after WillDeadCheck has run on the computed
		// damage and before any animation plays.
		WillDeadCheck();
		
		// 메인 대상이 죽을 경우 사망 말풍선
		if ( !bShowMal && cBattleRandom.CommandRange(0, 100) < 20 && battleTarget.MainTarget.IsDead )
		{
			bShowMal = true;
			cMalManager.Instance.battleDie(cActorManager.Instance.GetActor(battleTarget.MainTarget));
			if(GlobalData.Instance.IsSimulateBattle==true)
			{
				cBattleTimer.UpdateForSimul(0.1f);
				mCore.UpdateHeroStatusForSimulate(0.1f, 0f);
			}
			else
				yield return new WaitForSeconds(0.1f);
		}

		// Picks animation set 1 when the main target took a critical hit and set 0 otherwise.
		if ( !GlobalData.Instance.IsSimulateBattle && View.AnimationManager.UseBattleAnimation )
		{
			cCharacterAnimationData anim_data = View.AnimationManager.CharacterAnimationData.GetDataWithHeroInfoNo(mCommander.ReferenceheroInfoNo);
			
			bool isCri = battleTarget.MainTarget.status.TempStatus.IsCri(mCommander);
			
			int index = isCri ? 1 : 0;
			
			int[] action_data = anim_data.animations[index].actions;
			
			View.AnimationManager.SetAction(mCommander, action_data);
		}

		// Cut scenes play only in live battles; simulation has no counterpart step for them.
		cActionCutScene actionCutScene = new cActionCutScene(View, mCommander, battleSkill);
		if(actionCutScene.HasCutScene() && GlobalData.Instance.IsSimulateBattle==false)
			yield return StartCoroutine(actionCutScene.Run());

		cActionAttackEffect actionAttackEffect = new cActionAttackEffect(View, mCommander, battleSkill);
		if (actionAttackEffect.HasEffect())
		{
			if(GlobalData.Instance.IsSimulateBattle==false)
				yield return StartCoroutine(actionAttackEffect.Run());
			else
				mCore.UpdateHeroStatusForSimulate(actionAttackEffect);
		}

		// Live play shows aim markers, then awaits the run and attack animations in order.
		// Simulation applies the move and attack to status and then records each target's damage.
		if(GlobalData.Instance.IsSimulateBattle==false)
		{
			View.ShowAimEffect(mCommander, battleTarget.Targets);

			View.AnimationManager.PlayWithActionType(cActionData.EActionType.Run);
			yield return StartCoroutine(new cActionMove(View, mCommander, battleTarget, battleSkill).Run());

			View.AnimationManager.PlayWithActionType(cActionData.EActionType.Attack);
	
			yield return StartCoroutine(new cActionAttack(View, mCommander, battleTarget, battleSkill).Run());
		
			View.RemoveAimEffect(battleTarget.Targets);
		}
		else
		{
			mCore.UpdateHeroStatusForSimulate(new cActionMove(View, mCommander, battleTarget, battleSkill));
			mCore.UpdateHeroStatusForSimulate(new cActionAttack(View, mCommander, battleTarget, battleSkill));
			SimulateTargetDamageData(mCommander, battleTarget, battleSkill);
		}
		
		if (LocalDefine.IsDamageMeterBattle())
		{
			mCommander.DamageMeter.AddNormalAttackCount();
		}
		
		// Run Attack after
		cHeroInfo targetHero = null;		
		// Uses the same defender redirection as the damage loop, so the Evasion, Critical and
		// AttackAfter effects see the hero that actually took the damage.
		for ( int i = 0; i < battleTarget.TargetCount; ++i )
		{
			targetHero = battleTarget.GetTarget(i);
			
			if (!battleTarget.IsContainHero(targetHero.DefencedHero))
				targetHero = targetHero.DefencedHero!=null ? targetHero.DefencedHero : targetHero;
			
			bool bEva = targetHero.status.TempStatus.IsEva(mCommander);
			
			if ( bEva )
			{
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Evasion, mCommander, targetHero);
				if (LocalDefine.IsDamageMeterBattle())
				{
					targetHero.DamageMeter.AddEvasionCount();
				}
			}
			
			if ( targetHero.status.TempStatus.IsCri(mCommander) )
			{
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Critical, mCommander, targetHero);
			}
			
			mCore.AdditiveManager.Run(cAdditiveManager.ECondition.AttackAfter, mCommander, targetHero, battleSkill);
			
			// 메인 대상에 대한 말풍선
			if ( !bShowMal && cBattleRandom.CommandRange(0, 100) < 20 && targetHero == battleTarget.MainTarget )
			{
				bShowMal = true;
				// In simulation no bubble is shown, but the 0.1s is still advanced, keeping the
				// timeline equal to live play.
				if(GlobalData.Instance.IsSimulateBattle==true)
				{
					cBattleTimer.UpdateForSimul(0.1f);
					mCore.UpdateHeroStatusForSimulate(0.1f, 0f);
				}
				else
				{
					cMalManager.Instance.battleDamage(cActorManager.Instance.GetActor(battleTarget.MainTarget));
					yield return new WaitForSeconds(0.1f);
				}
			}
		}

		// 메인 대상이 죽을 경우 사망 말풍선
		DeadCheck();
		if ( !bShowMal && cBattleRandom.CommandRange(0, 100) < 20 && battleTarget.MainTarget.IsDead)
		{
			bShowMal = true;
			cMalManager.Instance.battleDie(cActorManager.Instance.GetActor(battleTarget.MainTarget));
			if(GlobalData.Instance.IsSimulateBattle==true)
			{
				cBattleTimer.UpdateForSimul(0.1f);
				mCore.UpdateHeroStatusForSimulate(0.1f, 0f);
			}
			else
				yield return new WaitForSeconds(0.1f);
		}

		// Read before initTempStatus(false) and passed to isDoubleAttack, so the double-attack
		// decision uses the main target's first-hit critical state.
		bool isTargetCri = battleTarget.MainTarget.status.TempStatus.IsCri(mCommander);
		 
		initTempStatus(false);
		
		// Runs once per command after the first hit, whether or not a double attack follows.
		mCore.AdditiveManager.Run(cAdditiveManager.ECondition.NormalFirstAtkAfter, mCommander, battleTarget);
		
		// 더블 어택, 크리티컬로 없어질 일반 기술 막혀있으면 발동 안함
		if(isDoubleAttack(mCommander, battleSkill, battleTarget, isTargetCri))
		{
			if (LocalDefine.IsDamageMeterBattle())
			{
				mCommander.DamageMeter.AddDoubleAttackCount();
			}
			if(GlobalData.Instance.IsSimulateBattle==false)
				View.ShowAimEffect(mCommander, battleTarget.Targets);

			// 두번째 타격 만큼 데미지 계산
			for ( int i = 0; i < battleTarget.TargetCount; ++i )
			{
				target = battleTarget.GetTarget(i);
				
				if (!battleTarget.IsContainHero(target.DefencedHero))
					target = target.DefencedHero!=null ? target.DefencedHero : target;
				
				target.status.TempStatus.InitDamage();

				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcBefore, mCommander, target, battleSkill);
				
				calcEvaCri(mCommander, target, battleSkill, mCriMode);
				
				// The second hit recalculates evasion and critical and stores its result with
				// SetDamage; it is not logged.
				target.status.TempStatus.SetDamage(mCommander, cBattleDamage.GetDamage(mCommander, target, battleSkill));
				
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcAfter, mCommander, target, battleSkill);
			}
			
			// 더블 어택
			if(GlobalData.Instance.IsSimulateBattle==false)
			{
				yield return StartCoroutine(new cActionDoubleAttack( View, mCommander, battleTarget, battleSkill).Run());
				View.RemoveAimEffect(battleTarget.Targets);
			}
			else
			{
				mCore.UpdateHeroStatusForSimulate(new cActionDoubleAttack( View, mCommander, battleTarget, battleSkill));
				SimulateTargetDamageData(mCommander, battleTarget, battleSkill);
			}

			// Run Attack after
			for ( int i = 0; i < battleTarget.TargetCount; ++i )
			{
				targetHero = battleTarget.GetTarget(i);
				
				if (!battleTarget.IsContainHero(targetHero.DefencedHero))
					targetHero = targetHero.DefencedHero!=null ? targetHero.DefencedHero : targetHero;
				
				if ( targetHero.status.TempStatus.IsEva(mCommander) )
				{
					mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Evasion, mCommander, targetHero);
					if (LocalDefine.IsDamageMeterBattle())
					{
						targetHero.DamageMeter.AddEvasionCount();
					}
				}
				if ( targetHero.status.TempStatus.IsCri(mCommander) )
				{
					mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Critical, mCommander, targetHero);
				}
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.AttackAfter, mCommander, targetHero, battleSkill);
			}
		}
		
		DeadCheck();
		
		// 메인 대상이 죽을 경우 사망 말풍선
		if ( !GlobalData.Instance.IsSimulateBattle && !GlobalData.Instance.IsUseSimulateData() && !bShowMal && cBattleRandom.CommandRange(0, 100) < 20 && battleTarget.MainTarget.IsDead )
		{
			bShowMal = true;
			cMalManager.Instance.battleDie(cActorManager.Instance.GetActor(battleTarget.MainTarget));
			
			yield return new WaitForSeconds(0.1f);
		}

		initTempStatus(false);
		
		cHeroInfo finaltarget = null;

		// Kill effects fire for every listed target that is now dead. These are the listed heroes,
		// not redirected defenders, so a defender outside the list that died does not trigger Kill
		// here.
		for ( int i = 0; i < battleTarget.TargetCount; ++i )
		{
			finaltarget = battleTarget.GetTarget(i);
			
			if (finaltarget.IsDead)
			{
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Kill, mCommander, finaltarget);
			}
		}


		// 반격
		for ( int i = 0; i < battleTarget.TargetCount; ++i )
		{
			targetHero = battleTarget.GetTarget(i);
			bool wasCommanderDead = mCommander.IsDead;
			// Each counter uses a fresh normal-type skill with id -1 that belongs to the
			// counterattacking target.
			cBattleSkill counterSkill = new cBattleSkill(targetHero, new cHeroSkill(-1, 0, 0, 0, cHeroSkill.EType.Normal));

			if ( isCounterAttack(targetHero, counterSkill, mCommander, battleSkill) )
			{
				if (LocalDefine.IsDamageMeterBattle())
				{
					targetHero.DamageMeter.AddCounterAttackCount();
				}
				
				// 디펜더 데미지(반격) 계산
				mCommander.status.TempStatus.InitDamage();

				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcBefore, targetHero, mCommander, counterSkill);
				
				calcEvaCri(targetHero, mCommander, counterSkill);
				
				mCommander.status.TempStatus.SetDamage(targetHero, cBattleDamage.GetDamage(targetHero, mCommander, counterSkill));
				
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcAfter, targetHero, mCommander, counterSkill);

				long damage = cBattleDamage.GetDamage(targetHero, mCommander, battleSkill);
				if (mCommander.status.TempStatus.IsEva(targetHero)) {
					cActor.setLog(i + " Counter!! Evade!!");
				}
				else if (mCommander.status.TempStatus.IsCri(targetHero)) {
					cActor.setLog(i + " Counter!! Critical!! damage : " + (damage*2));
				}
				else {
					cActor.setLog(i + " Counter!! damage : " + damage);
				}

				WillDeadCheck();
				
				// 타격자 반격 타이밍 체크, 반격의 결과로 타격자가 크리티컬인가
				bool isCri_TargetCounter = mCommander.status.TempStatus.IsCri(targetHero);

				// 반격자 액션
				if(GlobalData.Instance.IsSimulateBattle==false)
				{
					View.ShowAimEffect(targetHero, new List<cHeroInfo>{mCommander});
		
					yield return StartCoroutine(new cActionCounterAttack(View, targetHero, new cBattleTarget(targetHero, mCommander), counterSkill).Run());
				}
				else
				{
					mCore.UpdateHeroStatusForSimulate(new cActionCounterAttack(View, targetHero, new cBattleTarget(targetHero, mCommander), counterSkill));
					SimulateTargetDamageData(targetHero, new cBattleTarget(targetHero, mCommander), counterSkill);
				}
				// 회피 리액션
				if (mCommander.status.TempStatus.IsEva(targetHero))
				{
					// isCounter is true only while the Evasion effects for this counter run, so
					// those effects can tell a counter apart from a normal attack.
					targetHero.status.TempStatus.isCounter = true;
					mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Evasion, targetHero, mCommander);
					targetHero.status.TempStatus.isCounter = false;
					
					if (LocalDefine.IsDamageMeterBattle())
					{
						mCommander.DamageMeter.AddEvasionCount();
					}
				}
				
				// Uses the critical flag captured before the counter action ran.
				if (isCri_TargetCounter)
				{
 					mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Critical, targetHero, mCommander);
				}
				
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.AttackAfter, targetHero, mCommander, battleSkill);
			}
			
			DeadCheck();
			// Re-reads the target after DeadCheck before passing it to the Kill effects.
			targetHero = battleTarget.GetTarget(i);
			if (mCommander.IsDead && !wasCommanderDead)
			{
				mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Kill, targetHero, mCommander);
			}
		}
		

		// 원위치
		if(GlobalData.Instance.IsSimulateBattle==false)
		{
			View.RemoveAimEffect(new List<cHeroInfo>{mCommander});
	
			// A dead commander returns with no hero passed to cActionReturn and skips the None
			// effects and SetFirstCommandState; in live play only the animation manager is reset.
			if (mCommander.IsDead)
			{
				View.AnimationManager.PlayWithActionType(cActionData.EActionType.Return);
				yield return StartCoroutine(new cActionReturn(View, null, battleTarget, battleSkill).Run());
				View.AnimationManager.Init();
	
				if (OnFinished != null) OnFinished();
	
				yield break;
			}
	
	
			View.AnimationManager.PlayWithActionType(cActionData.EActionType.Return);
			yield return StartCoroutine(new cActionReturn(View, mCommander, battleTarget, battleSkill).Run());
		}
		else
		{
			// In simulation the return always updates the commander's status; a dead commander
			// then records its data together with the targets and stops.
			mCore.UpdateHeroStatusForSimulate(new cActionReturn(View, mCommander, null, battleSkill));
			if (mCommander.IsDead)
			{
				EnqueueSimulateData(cBattleSimulateData.AttackType.Normal, battleTarget);
				if (OnFinished != null) OnFinished();
	
				yield break;
			}
		}

		// A surviving commander runs the None-condition effects and is reset to its first command
		// state before finishing.
		mCore.AdditiveManager.Run(cAdditiveManager.ECondition.None, mCommander);		
		
		mCommander.SetFirstCommandState();
		
		
		// Simulation records the attack with its targets; live play resets the animation manager
		// instead.
		if(GlobalData.Instance.IsSimulateBattle==true)
			EnqueueSimulateData(cBattleSimulateData.AttackType.Normal, battleTarget);
		else
			View.AnimationManager.Init();

		if (OnFinished != null) OnFinished();
	}	// Run
}

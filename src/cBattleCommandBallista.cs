/*
 * Runs a hero's ballista command for one battle turn as a Unity coroutine, either firing or
 * counting down a cooldown. Run is the entry point: it reads the current stage's mission settings
 * and hands them to RunArrow, which performs the whole attack. RunArrow moves through target
 * selection, per-target damage setup, animation and effects, and then the post-attack triggers.
 * The turn counter on the commander (BallistaCount) is the state shared between turns: RunArrow
 * refills it after a completed shot, and Run decrements it on later turns.
 */
using UnityEngine;
using System;
using System.Collections;

using seltanex.BattleAnimation;

/// <summary>
/// Differs from the normal command only in Run: the action is gated by a per-hero cooldown, and
/// damage comes from mission data instead of a skill.
/// </summary>
public class cBattleCommandBallista : cBattleCommandNormal
{
    public cBattleCommandBallista(cBattleCoreBase core, cHeroInfo commander) : base(core, commander)
    {
    }

    public override IEnumerator Run()
    {
        initTempStatus(true);
        // Yielding 0 pauses the coroutine until the next frame before the command state changes.
        yield return 0;

        // 사기시스템 해지
        mCommander.status.AP = 0;
        // ===========================================================
        // 포격 스킬이라면 한턴 쉬어야 한다.
        if (mCommander.BallistaCount <= 0)
        {
            // The damage_type, damage and turn values come from this chain of lookups: stage, then
            // mission, then mission-type row. It runs only on turns that fire.
            DataFormStage stage_form = GlobalStageSetting.Instance().GetStage();
            DataFormMission mission_form = GameData.Instance.mMission.Get(stage_form.mission_info_no);
            DataFormMissionType10 type_form = GameData.Instance.mMissionType10.Get<DataFormMissionType10>(mission_form.mission_type_info_no);
            // Run waits for the whole attack sequence before it hands off the command.
            yield return StartCoroutine(RunArrow(type_form));

            mCommander.SetFirstCommandState();
            if (OnFinished != null)
            {
                OnFinished();
            }
        }
        else
        {
            // Cooldown turn: no attack happens. Example with turn = 2: after firing the count is
            // 2. The next two turns lower it to 1 and then 0. The turn after that fires again.
            mCommander.BallistaCount--;
            mCommander.SetFirstCommandState();
            if (OnFinished != null)
            {
                OnFinished();
            }
        }
    }

    /// <summary>
    /// The attack coroutine. It returns early if the commander dies during a trigger or if no
    /// target is found. In those cases BallistaCount is not refilled, so the next turn tries to
    /// fire again.
    /// </summary>
    private IEnumerator RunArrow(DataFormMissionType10 type_form)
    {
        initTempStatus(true);
        cBattleSkill skill = null;

        // Triggers run first, then DeadCheck, then the death test. A trigger can kill the
        // commander before it acts.
        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TimeLeft, mCommander);
        DeadCheck();
        if (mCommander.IsDead)
        {
            mCommander.SetState(cHeroInfo.EHeroState.Dead);
            yield break;
        }

        // A placeholder skill object. Additive triggers, targeting and the animation helpers all
        // need one to receive.
        skill = new cBattleSkill(mCommander, new cHeroSkill(-1, 0, 0, 0, cHeroSkill.EType.Normal));
        mCommander.SetState(cHeroInfo.EHeroState.NormalAction);

        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.ActionBefore, mCommander, skill);
        DeadCheck();
        if (mCommander.IsDead)
        {
            mCommander.SetState(cHeroInfo.EHeroState.Dead);
            yield break;
        }

        cActor commandActor = null;
        commandActor = cActorManager.Instance.GetActor(mCommander);

        if (mCommander.IsDead)
        {
            mCommander.SetState(cHeroInfo.EHeroState.Dead);
            yield break;
        }

        if (mCommander.IsDead)
        {
            cMalManager.Instance.battleEva(commandActor);
            yield return new WaitForSeconds(0.5f);
            mCommander.SetState(cHeroInfo.EHeroState.Dead);
            yield break;
        }

        // A random roll below 50 on a 0–100 range decides this call. The call is not counted
        // against bShowMal.
        if (cBattleRandom.Range(0, 100) < 50)
        {
            cMalManager.Instance.battleAttack(commandActor);
            yield return new WaitForSeconds(0.2f);
        }

        // 타겟 리스트를 구한다.
        cBattleTarget battleTarget = null;

        // 타겟팅 스킬의 경우는 타겟이 없을 수 있기 때문에 null 체크
        battleTarget = getTargets(skill);
        // Without a main target, control is handed on straight away and no animation plays.
        if (battleTarget == null || battleTarget.MainTarget == null)
        {
            mCommander.SetFirstCommandState();
            yield break;
        }

        cActor.setLog("DO IT !!=> attaker : " + cActor.WhoisMe(mCommander) + ", deffender" + cActor.WhoisMe(battleTarget.MainTarget) + " =============================>>>");
        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.TargettingAfter, mCommander, battleTarget, skill);
        DeadCheck();

        bool bShowMal = false;

        cHeroInfo target = null;
        // The first pass only prepares each target's temporary state: evasion, critical and
        // damage. The later loops read that state back.
        for (int i = 0; i < battleTarget.TargetCount; i++)
        {
            target = battleTarget.GetTarget(i);

            // 타겟이 방어하는 중인지 체크
            if (!battleTarget.IsContainHero(target.DefencedHero))
            {
                // 방어하는 중이라면, 방패군주 체크
                target = (target.DefencedHero != null) ? target.DefencedHero : target;
            }

            // 공격 대상의 임시 상태 초기화
            target.status.TempStatus.InitDamage();

            // 대미지 계산 전 적용될 추가 기능
            // target => 방어 군주는 방패 군주가 되어 있다
            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcBefore, mCommander, target, skill);

            // 회피 여부를 결정
            target.status.TempStatus.SetEva(mCommander, false);

            // 대미지 계산 중에만 치명타가 적용되므로 대미지 계산 전에 결정
            target.status.TempStatus.SetCri(mCommander, false);

            int damage;
            if (type_form.damage_type == 0)
            {
                // A percentage of the target's maximum HP, truncated to int. Example: MAX_HP 2000
                // and damage 15 give 2000 × 0.01 × 15 = 300.
                damage = (int)(target.status.MAX_HP * 0.01f * type_form.damage);
            }
            else
            {
                // Any damage_type other than 0 means damage is a flat amount.
                damage = type_form.damage;
            }
            target.status.TempStatus.SetDamage(mCommander, damage);

            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.DamageCalcAfter, mCommander, target, skill);
        }

        // The death-effect roll below reads MainTarget.IsDead after this check, before the attack
        // animation plays.
        WillDeadCheck();

        // Eva/Cri/대미지 계산이 끝났으므로 실제 대미지 반영하기 전에 애니메이션효과
        if (false == bShowMal && cBattleRandom.Range(0, 100) < 20 && battleTarget.MainTarget.IsDead == true)
        {
            // bShowMal allows at most one of the random calls after this point (here and at 203,
            // 212 and 242) per attack.
            bShowMal = true;
            cMalManager.Instance.battleDie(cActorManager.Instance.GetActor(battleTarget.MainTarget));
            yield return new WaitForSeconds(0.1f);
        }

        if (View.AnimationManager.UseBattleAnimation)
        {
            cCharacterAnimationData anim_data = View.AnimationManager.CharacterAnimationData.GetDataWithHeroInfoNo(mCommander.ReferenceheroInfoNo);

            bool isCri = battleTarget.MainTarget.status.TempStatus.IsCri(mCommander);
            // Index 1 holds the critical-hit action sequence and index 0 the normal one. A
            // critical therefore needs at least two entries in animations.
            int index = isCri ? 1 : 0;

            int[] action_data = anim_data.animations[index].actions;

            View.AnimationManager.SetAction(mCommander, action_data, false);
        }

        // 대미지가 들어가기 전, 액션 스킬시 사용될 컷 씬이 있다면 먼저 보여준다
        cActionCutScene actionCutScene = new cActionCutScene(View, mCommander, skill);
        if (actionCutScene.HasCutScene())
        {
            // The cut scene and the attack effect each finish before the aim marker and movement
            // start.
            yield return StartCoroutine(actionCutScene.Run());
        }

        cActionAttackEffect actionAttackEffect = new cActionAttackEffect(View, mCommander, skill);
        if (actionAttackEffect.HasEffect())
        {
            yield return StartCoroutine(actionAttackEffect.Run());
        }

        View.ShowAimEffect(mCommander, battleTarget.Targets);

        View.AnimationManager.PlayWithActionType(cActionData.EActionType.Run);
        // The move animation runs to completion before the attack animation is started.
        yield return StartCoroutine(new cActionMove(View, mCommander, battleTarget, skill).Run());

        View.AnimationManager.PlayWithActionType(cActionData.EActionType.Attack);
        yield return StartCoroutine(new cActionAttack(View, mCommander, battleTarget, skill).Run());

        View.RemoveAimEffect(battleTarget.Targets);

        // 대미지 반영
        cHeroInfo targetHero;
        for (int i = 0; i < battleTarget.TargetCount; i++)
        {
            targetHero = battleTarget.GetTarget(i);

            // This loop only gives the main target a 20-roll chance to trigger the damage
            // reaction. Other targets get no call here.
            if (false == bShowMal && cBattleRandom.Range(0, 100) < 20 && targetHero == battleTarget.MainTarget)
            {
                bShowMal = true;
                cMalManager.Instance.battleDamage(cActorManager.Instance.GetActor(battleTarget.MainTarget));
                yield return new WaitForSeconds(0.1f);
            }
        }

        // Deaths are checked again here, so the death roll sees the state after the attack
        // animation.
        DeadCheck();
        if (false == bShowMal && cBattleRandom.Range(0, 100) < 20 && battleTarget.MainTarget.IsDead == true)
        {
            bShowMal = true;
            cMalManager.Instance.battleDie(cActorManager.Instance.GetActor(battleTarget.MainTarget));
            yield return new WaitForSeconds(0.1f);
        }

        initTempStatus(false);

        for (int i = 0; i < battleTarget.TargetCount; i++)
        {
            targetHero = battleTarget.GetTarget(i);

            // 회피 체크
            if (targetHero.status.TempStatus.IsEva(mCommander))
            {
                // Evasion, critical and AttackAfter triggers fire once per target, in that order.
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Evasion, mCommander, targetHero);
            }

            // 치명타 체크
            if (targetHero.status.TempStatus.IsCri(mCommander))
            {
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Critical, mCommander, targetHero);
            }

            // 공격 다음 실행되는 추가 기능
            mCore.AdditiveManager.Run(cAdditiveManager.ECondition.AttackAfter, mCommander, targetHero, skill);
        }

        DeadCheck();
        if (false == bShowMal && cBattleRandom.Range(0, 100) < 20 && battleTarget.MainTarget.IsDead == true)
        {
            bShowMal = true;
            cMalManager.Instance.battleDie(cActorManager.Instance.GetActor(battleTarget.MainTarget));
            yield return new WaitForSeconds(0.1f);
        }

        // 타겟 처리가 끝났으므로 임시 상태 초기화
        initTempStatus(false);

        // 대미지를 입은 대상의 hp 체크를 통해 죽은 영웅 체크
        for (int i = 0; i < battleTarget.TargetCount; i++)
        {
            targetHero = battleTarget.GetTarget(i);
            if (targetHero.IsDead == true)
            {
                // Kill triggers run only for targets that are dead once all earlier triggers have
                // finished.
                mCore.AdditiveManager.Run(cAdditiveManager.ECondition.Kill, mCommander, targetHero);
            }
        }

        // 포격 스킬 사용 한 것을 갱신
        mCommander.BallistaCount = type_form.turn;

        // 지속 효과 체크 시점
        mCore.AdditiveManager.Run(cAdditiveManager.ECondition.None, mCommander);

        // 다음 영웅에게 명령권 넘김
        mCommander.SetFirstCommandState();

        // Animation state is reset last, after the command has been handed on.
        View.AnimationManager.Init();
    }
}

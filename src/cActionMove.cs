/*
 * Moves the attacker to the spot where its skill is performed. v3_GetMovePos chooses that spot
 * from the skill's pattern. For close patterns, GetCloseMovePos works from the skill range and the
 * main target's cell and facing. Run starts the run animation, gives the movement to the shared
 * linear move updater and polls each frame until the actor arrives. Huge bosses return at once
 * without moving.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using static Protocol;

public class cActionMove : cActionBase
{
    private cHeroInfo mAttacker;
    private cBattleTarget mTargets;
    private cBattleSkill mSkill;

    /// <summary>
    /// The custom speed is in thousandths of the base speed, and 0 means the default.
    /// </summary>
    private int mSpeed;

    public cActionMove(cBattleView view, cHeroInfo attacker, cBattleTarget target, cBattleSkill skill) : base(view)
    {
        this.mAttacker = attacker;
        this.mTargets = target;
        this.mSkill = skill;
    }

    public void SetCustomSpeed(int speed)
    {
        mSpeed = speed;
    }

    /// <summary>
    /// A fixed estimate of 0.2 s, whatever the distance.
    /// </summary>
    public override float GetSimulateTime()
    {
        return 0.2f;
    }

	public override IEnumerator Run()
	{
        // 보스가 움직일 경우 문제가 큼
        if (mAttacker.BossType == cHeroInfo.EBossType.HugeBoss)
        {
            yield break;
        }

        cBattleSkill.ESkillPatternMK2 skillPattern = mSkill.SkillPatternMK2;
        cActor actor = mActorManager.GetActor(mAttacker);
        Vector3 movePos = v3_GetMovePos(skillPattern);

        actor.LookAt(movePos);

        actor.Run(true);

        // The base speed is the battle_move_speed constant. Friendly attackers move twice as fast,
        // and then the custom factor applies. For example, base 10, a friend and mSpeed 500 give
        // 10 × 2 × 0.5 = 10.
        float moveSpeed = cDataUtil.GetConstant("battle_move_speed");
        if(mAttacker.IsFriend)
        {
            moveSpeed *= 2f;
        }

        if (mSpeed == 0)
        {
            mSpeed = 1000;
        }

        float custom_speed = mSpeed / 1000f;

        moveSpeed *= custom_speed;

        cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataSpeed(actor.transform, movePos, moveSpeed));

        // Arrival is a distance test with a tolerance of 0.1. If the updater no longer holds an
        // entry for this transform before arrival, the move is queued again with the same target
        // and speed so that the actor keeps going.
        while (!actor.IsContainPosition(movePos, 0.1f))
        {
            if(cGameObjectLinearMoveUpdater.Instance.Get(actor.transform) == null)
            {
                cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataSpeed(actor.transform, movePos, moveSpeed));
            }
            yield return 0;
        }
	}

    /// <summary>
    /// Maps the skill pattern to a world position. The patterns come in groups of four (Melee,
    /// Range, Buff, Debuff) that share one position rule, and a pattern not listed leaves
    /// Vector3.zero.
    /// </summary>
    private Vector3 v3_GetMovePos(cBattleSkill.ESkillPatternMK2 skillPattern)
    {
        Vector3 targetPos = Vector3.zero;
        cHeroInfo mainTarget = mTargets.MainTarget;
        cActor actor = mActorManager.GetActor(mAttacker);

        switch (skillPattern)
        {
            // Close patterns stand in front of the cell picked by the skill range.
            case cBattleSkill.ESkillPatternMK2.CloseMelee:
            case cBattleSkill.ESkillPatternMK2.CloseRange:
            case cBattleSkill.ESkillPatternMK2.CloseBuff:
            case cBattleSkill.ESkillPatternMK2.CloseDebuff:
                targetPos = GetCloseMovePos(actor, mTargets, mSkill);
                break;
            // Front patterns use middle position 1, passing the negation of the main target's
            // IsEnemy flag.
            case cBattleSkill.ESkillPatternMK2.FrontMelee:
            case cBattleSkill.ESkillPatternMK2.FrontRange:
            case cBattleSkill.ESkillPatternMK2.FrontBuff:
            case cBattleSkill.ESkillPatternMK2.FrontDebuff:
                targetPos = mBattleView.BattlePosition.GetMiddlePosition(1, !mainTarget.IsEnemy);
                break;
            case cBattleSkill.ESkillPatternMK2.HoldMelee:
            case cBattleSkill.ESkillPatternMK2.HoldRange:
            case cBattleSkill.ESkillPatternMK2.HoldBuff:
            case cBattleSkill.ESkillPatternMK2.HoldDebuff:
                // Only slot 2 skills that do not target allies and have All range move here. They
                // stand before front cell (1,1), shifted back by the attacker's attack offset and
                // by range2_distance/1000, and shifted forward by the target's defence offset and
                // skill_pattern_distance. Every other skill in these patterns stays at the
                // attacker's own slot.
                if (mSkill.Skill.SlotNo == 2 && !mSkill.IsTargetAllie && mSkill.SkillRange == cBattleSkill.ESkillRange.All)
                {
                    cActor targetActor = cActorManager.Instance.GetActor(mainTarget);
                    targetPos = mBattleView.BattlePosition.GetFrontPosition(1, 1, mainTarget.IsEnemy, mainTarget.GetFormationType());
                    Vector3 forward = targetActor.transform.forward * actor.AtackPositionDT;
                    Vector3 defencePos = targetActor.transform.forward * mainTarget.hero_data.defence_position_dt;
                    targetPos = targetPos - forward + defencePos;
                    targetPos -= actor.transform.forward * (cDataUtil.GetConstant("range2_distance") / 1000f);
                    targetPos += targetActor.transform.forward * mainTarget.hero_data.skill_pattern_distance;
                }
                else
                {
					targetPos = mBattleView.BattlePosition.GetPosition(mAttacker);
                }
                break;
            // Enemy-front patterns start from the close position. They then step back by
            // range2_distance/1000 along the attacker's forward and on by skill_pattern_distance
            // along the target's forward.
            case cBattleSkill.ESkillPatternMK2.EnemyFrontMelee:
            case cBattleSkill.ESkillPatternMK2.EnemyFrontRange:
            case cBattleSkill.ESkillPatternMK2.EnemyFrontBuff:
            case cBattleSkill.ESkillPatternMK2.EnemyFrontDebuff:
                cActor targetActorE = cActorManager.Instance.GetActor(mainTarget);
                targetPos = GetCloseMovePos(actor, mTargets, mSkill);
                targetPos -= actor.transform.forward * (cDataUtil.GetConstant("range2_distance") / 1000f);
                targetPos += targetActorE.transform.forward * mainTarget.hero_data.skill_pattern_distance;
                break;
            case cBattleSkill.ESkillPatternMK2.EnemyCenterMelee:
            case cBattleSkill.ESkillPatternMK2.EnemyCenterRange:
            case cBattleSkill.ESkillPatternMK2.EnemyCenterBuff:
            case cBattleSkill.ESkillPatternMK2.EnemyCenterDebuff:
                // Enemy-center patterns use the battle position root itself.
                targetPos = mBattleView.BattlePosition.transform.position;
                break;
            case cBattleSkill.ESkillPatternMK2.AllieCenterMelee:
            case cBattleSkill.ESkillPatternMK2.AllieCenterRange:
            case cBattleSkill.ESkillPatternMK2.AllieCenterBuff:
            case cBattleSkill.ESkillPatternMK2.AllieCenterDebuff:
                // Ally-center patterns use the center marker of the attacker's own side, or the
                // battle position root when that marker is missing.
                if(mAttacker.IsEnemy)
                {
                    if (mBattleView.BattlePosition.EnemyOurCenter != null)
                    {
                        targetPos = mBattleView.BattlePosition.EnemyOurCenter.transform.position;
                    }
                    else
                    {
                        targetPos = mBattleView.BattlePosition.transform.position;
                    }
                }
                else
                {
                    if (mBattleView.BattlePosition.AllyOurCenter != null)
                    {
                        targetPos = mBattleView.BattlePosition.AllyOurCenter.transform.position;
                    }
                    else
                    {
                        targetPos = mBattleView.BattlePosition.transform.position;
                    }
                }
                break;
        }

        return targetPos;
    }

    /// <summary>
    /// Picks the front cell for the skill range, then offsets along the main target's forward: it
    /// subtracts the attacker's AtackPositionDT and adds the target's defence_position_dt. For
    /// example, with forward (0,0,-1) and offsets 2 and 0.5, the result is cell + (0,0,2) +
    /// (0,0,-0.5) = cell + (0,0,1.5).
    /// </summary>
    private Vector3 GetCloseMovePos(cActor actor, cBattleTarget target, cBattleSkill skill)
    {
        cHeroInfo mainTarget = target.MainTarget;
        Vector3 targetPos = Vector3.zero;

        cBattleSkill.ESkillRange skillRange = skill.SkillRange;

        // A range set on the main target's temporary status takes precedence over the skill's own
        // range.
        if (mainTarget.status.TempStatus.RANGE != cBattleSkill.ESkillRange.NONE)
        {
            skillRange = mainTarget.status.TempStatus.RANGE;
        }

        switch (skillRange)
        {
            case cBattleSkill.ESkillRange.Single:
                targetPos = mBattleView.BattlePosition.GetFrontPosition(mainTarget.position.x, mainTarget.position.y, mainTarget.IsEnemy, mainTarget.GetFormationType());
                break;
            case cBattleSkill.ESkillRange.Vertical:
                targetPos = mBattleView.BattlePosition.GetFrontPosition(mainTarget.position.x, mainTarget.position.y, mainTarget.IsEnemy, mainTarget.GetFormationType());
                break;
            // Horizontal skills stand before the lowest y among the targets that share the main
            // target's x. For example, a main target at (2,3) and another target at (2,1) give
            // (2,1).
            case cBattleSkill.ESkillRange.Horizontal:
                int targetY = mainTarget.position.y;
                for(int i = 0; i < target.Targets.Count; i++)
                {
                    if(target.Targets[i].position.x == mainTarget.position.x &&
                       target.Targets[i].position.y < targetY)
                    {
                        targetY = target.Targets[i].position.y;
                    }
                }
                targetPos = mBattleView.BattlePosition.GetFrontPosition(mainTarget.position.x, targetY, mainTarget.IsEnemy, mainTarget.GetFormationType());
                break;
            // All and HighSTR3 use the fixed cell (1,1). A range not listed leaves zero before the
            // offsets are added.
            case cBattleSkill.ESkillRange.All:
                targetPos = mBattleView.BattlePosition.GetFrontPosition(1, 1, mainTarget.IsEnemy, mainTarget.GetFormationType());
                break;
			case cBattleSkill.ESkillRange.HighSTR3:
				targetPos = mBattleView.BattlePosition.GetFrontPosition(1, 1, mainTarget.IsEnemy, mainTarget.GetFormationType());
				break;
		}
        
        cActor targetActor = cActorManager.Instance.GetActor(mainTarget);
        Vector3 forward = targetActor.transform.forward * actor.AtackPositionDT;
        Vector3 defencePos = targetActor.transform.forward * mainTarget.hero_data.defence_position_dt;
        targetPos = targetPos - forward + defencePos;

        return targetPos;
    }

    /// <summary>
    /// Always starts from cell (1,1), then applies the same forward offsets as GetCloseMovePos.
    /// </summary>
    private Vector3 GetCloseCenterMovePos(cActor actor, cBattleTarget target, cBattleSkill skill)
    {
        cHeroInfo mainTarget = target.MainTarget;
        Vector3 targetPos = Vector3.zero;

        cBattleSkill.ESkillRange skillRange = skill.SkillRange;

        if (mainTarget.status.TempStatus.RANGE != cBattleSkill.ESkillRange.NONE)
        {
            skillRange = mainTarget.status.TempStatus.RANGE;
        }

        targetPos = mBattleView.BattlePosition.GetFrontPosition(1, 1, mainTarget.IsEnemy, mainTarget.GetFormationType());

        cActor targetActor = cActorManager.Instance.GetActor(mainTarget);
        Vector3 forward = targetActor.transform.forward * actor.AtackPositionDT;
        Vector3 defencePos = targetActor.transform.forward * mainTarget.hero_data.defence_position_dt;
        targetPos = targetPos - forward + defencePos;

        return targetPos;
    }
}

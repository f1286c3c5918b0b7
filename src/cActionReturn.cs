/*
 * Sends a hero back to its formation slot after it acts. First, if the main target was being
 * guarded, the target and its guard each move back to their slots in 0.1 s. Then the hero, unless
 * it is null, a huge boss or has no actor, runs home at battle_return_speed scaled by the custom
 * speed. Meanwhile a separate SetBase coroutine sets it to idle and restores its facing when it
 * arrives. The return_wait_time constant decides whether Run waits for arrival or for a fixed
 * time.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using static Protocol;

public class cActionReturn : cActionBase
{
    private cHeroInfo mHero;
    private cBattleTarget mBattleTarget;
    private cBattleSkill mSkill;
    private int mSpeed;

	public cActionReturn(cBattleView view, cHeroInfo hero, cBattleTarget battle_target, cBattleSkill skill) : base(view)
	{
        this.mHero = hero;
        this.mSkill = skill;
        this.mBattleTarget = battle_target;
    }

    public void SetCustomSpeed(int speed)
    {
        mSpeed = speed;
    }

    public override IEnumerator Run()
    {
        // 피격자가 아군의 보호를 받고 있을 경우
        if (mBattleTarget != null)
        {
            returnDefenced(mBattleTarget.MainTarget);
        }

        if (mHero == null)
            yield break;

        // 보스가 움직일 경우 문제가 큼
        if (mHero.BossType == cHeroInfo.EBossType.HugeBoss)
        {
            yield break;
        }

		cActor actor = mActorManager.GetActor(mHero);

		if (actor == null)
			yield break;

        float speed = cDataUtil.GetConstant("battle_return_speed");
        Vector3 movePos = mBattleView.BattlePosition.GetPosition(mHero);

        actor.LookAt(movePos);

        // Zero means unset. The custom speed is in thousandths, so 1000 keeps battle_return_speed
        // and 500 halves it.
        if (mSpeed == 0)
        {
            mSpeed = 1000;
        }

        float custom_speed = mSpeed / 1000f;

        speed *= custom_speed;

        cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataSpeed(actor.transform, movePos, speed));

        actor.Run(true);
        // Started as its own coroutine, so the arrival handling keeps going even when Run ends
        // early through the timed wait below.
        StartCoroutine(SetBase(actor, movePos));

        // A negative value means wait until the actor arrives. Otherwise Run waits that many
        // milliseconds, for example 300 gives 0.3 s.
        int return_wait_time = cDataUtil.GetConstant("return_wait_time");

        if (return_wait_time < 0)
        {
            while (!actor.IsContainPosition(movePos, 0.1f))
            {
                if (actor == null)
                    yield break;
                if (cGameObjectLinearMoveUpdater.Instance.Get(actor.transform) == null)
                {
                    cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataSpeed(actor.transform, movePos, speed));
                }
                yield return 0;
            }
        }
        else
        {
            yield return new WaitForSeconds(return_wait_time / 1000f);
        }
	}

    /// <summary>
    /// Uses the same return_wait_time constant converted to seconds, so a negative value gives a
    /// negative estimate.
    /// </summary>
    public override float GetSimulateTime()
    {
        int time = cDataUtil.GetConstant("return_wait_time");
        return time / 1000f;
    }

    /// <summary>
    /// Polls each frame until the actor is within 0.1 of its slot, queueing the move again whenever
    /// the updater has dropped it. On arrival it restores base facing and sets the actor to idle.
    /// </summary>
    private IEnumerator SetBase(cActor actor, Vector3 movePos)
    {
        while (!actor.IsContainPosition(movePos, 0.1f))
        {
            if (actor == null)
                yield break;
            if (cGameObjectLinearMoveUpdater.Instance.Get(actor.transform) == null)
            {
                cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataSpeed(actor.transform, movePos, mSpeed));
            }
            yield return 0;
        }
        actor.SetBaseLookAt();
        actor.Idle(true);
    }

    /// <summary>
    /// Acts only when the target has a DefencedHero. Each of the two units moves to the slot given
    /// by its own grid position, side and formation type.
    /// </summary>
    protected void returnDefenced(cHeroInfo mainTarget)
    {
        if (mainTarget.DefencedHero != null)
        {
            cActor mainActor = cActorManager.Instance.GetActor(mainTarget);
            cActor defenceTarget = cActorManager.Instance.GetActor(mainTarget.DefencedHero);

            // 구출 유닛도 있으면 제위치로 되돌린다.
            Vector3 mainPos = mBattleView.BattlePosition.GetPosition(mainTarget.position.x, mainTarget.position.y, mainTarget.IsEnemy, mainTarget.GetFormationType());
            cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataTime(mainActor.transform, mainPos, 0.1f));

            Vector3 targetPos = mBattleView.BattlePosition.GetPosition(mainTarget.DefencedHero.position.x, mainTarget.DefencedHero.position.y, mainTarget.DefencedHero.IsEnemy, mainTarget.DefencedHero.GetFormationType());
            defenceTarget.transform.LookAt(defenceTarget.transform.position - targetPos);
            cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataTime(defenceTarget.transform, targetPos, 0.1f));
        }
    }
}

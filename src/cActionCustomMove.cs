/*
 * Runs the attacker toward a fixed world position at battle_move_speed, scaled by an optional
 * custom speed. It yields each frame until the actor is within 0.1 of the position, then switches
 * it to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Protocol;

public class cActionCustomMove : cActionBase
{
    private cHeroInfo mAttacker;
    private Vector3 mTargetPos;

    private int mSpeed;

    public cActionCustomMove(cBattleView view, cHeroInfo attacker, Vector3 target_pos)
        : base(view)
    {
        mAttacker = attacker;
        mTargetPos = target_pos;
    }

    public void SetCustomSpeed(int speed)
    {
        mSpeed = speed;
    }

    public override IEnumerator Run()
    {
        cActor actor = mActorManager.GetActor(mAttacker);
        float moveSpeed = cDataUtil.GetConstant("battle_move_speed");

        actor.LookAt(mTargetPos);

		// 이동
		actor.Run(true);

		// The speed is in thousandths, and zero means unset, which becomes 1000, a factor of 1.0.
		// For example, 1500 gives 1.5 times the base speed.
		if (mSpeed == 0)
		{
			mSpeed = 1000;
		}

		float custom_speed = mSpeed / 1000f;

		moveSpeed *= custom_speed;

		cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataSpeed(actor.transform, mTargetPos, moveSpeed));

		while (!actor.IsContainPosition(mTargetPos, 0.1f))
		{
			yield return 0;
		}

        actor.Idle(true);
    }
}

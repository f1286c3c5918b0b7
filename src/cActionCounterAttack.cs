/*
 * Plays a counter-attack. It marks the attacker's HUD as a counter, turns the attacker toward the
 * main target and starts the attack with that target's crit result. After the animation's wait,
 * each target's additive manager runs its removal check with that target's evade and crit results
 * against the attacker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cActionCounterAttack : cActionAttack
{
    public cActionCounterAttack(cBattleView view, cHeroInfo attacker, cBattleTarget targets, cBattleSkill skill) :
        base(view, attacker, targets, skill, false)
    {
    }

    public override IEnumerator Run()
    {
        Attacker.status.MakeHudForCounter(true);

        cActor actor = mActorManager.GetActor(Attacker);
        cHeroInfo mainTarget = Target.MainTarget;

        cActor targetActor = mActorManager.GetActor(mainTarget);
        actor.LookAt(targetActor.transform.position);

        actor.AttackAction = this;
        actor.Attack(mainTarget.status.TempStatus.IsCri(Attacker));

        float totalAnimationTime = actor.GetCurrentAnimationTime() * 1.0f;
        cDataAnimation animData = GameData.Instance.mAnimationEvent.Get(mAttacker.hero_data.animation_info_no);
        // Dividing the finish frame by the clip's frame rate gives seconds, clamped between 0 and
        // the animation length. For example, frame 30 at 30 fps is 1 s. With no animation data the
        // finish time is 0, and the wait takes the larger of the two times.
        float finishTime = animData == null ? 0f :
            Mathf.Clamp(animData.GetFinishFrame(actor.CurrentAnimName) / actor.GetComponent<Animation>().clip.frameRate, 0f, actor.GetCurrentAnimationTime());
        float waitTime = Mathf.Max(totalAnimationTime, finishTime);

        yield return new WaitForSeconds(waitTime);

        // Cleared after the wait so that the actor no longer points at this action.
        actor.AttackAction = null;

        for (int i = 0; i < mTargets.TargetCount; i++)
        {
            cHeroInfo target = mTargets.GetTarget(i);
            target.HeroAdditiveManager.AttackRemoveCheck(mAttacker, target.status.TempStatus.IsEva(mAttacker), target.status.TempStatus.IsCri(mAttacker));
        }
    }
}

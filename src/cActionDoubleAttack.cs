/*
 * Plays the extra hit of a double attack. It shows the DoubleAttack popup over the attacker, turns
 * toward the main target, starts the attack with the crit result and waits out the animation. Then
 * it runs each target's removal check with that target's evade and crit results.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cActionDoubleAttack : cActionAttack
{
    public cActionDoubleAttack(cBattleView view, cHeroInfo attacker, cBattleTarget target, cBattleSkill skill) :
        base(view, attacker, target, skill, false)
    {
    }

    public override IEnumerator Run()
    {
        // The popup starts before the attack animation, so it appears as the hit begins.
        cUIAdditiveUI.Make().SetData(Attacker, cDamageInfo.EType.DoubleAttack).Run();

        cActor actor = mActorManager.GetActor(Attacker);
        cHeroInfo mainTarget = Target.MainTarget;

        cActor targetActor = mActorManager.GetActor(mainTarget);
        actor.LookAt(targetActor.transform.position);

        actor.AttackAction = this;
        actor.Attack(mainTarget.status.TempStatus.IsCri(Attacker));

        float totalAnimationTime = actor.GetCurrentAnimationTime() * 1.0f;
        cDataAnimation animData = GameData.Instance.mAnimationEvent.Get(mAttacker.hero_data.animation_info_no);
        // The finish frame divided by the clip frame rate gives seconds, kept between 0 and the
        // animation length. It is 0 when the hero has no animation data.
        float finishTime = animData == null ? 0f :
            Mathf.Clamp(animData.GetFinishFrame(actor.CurrentAnimName) / actor.GetComponent<Animation>().clip.frameRate, 0f, actor.GetCurrentAnimationTime());
        float waitTime = Mathf.Max(totalAnimationTime, finishTime);

        yield return new WaitForSeconds(waitTime);

        actor.AttackAction = null;

        for (int i = 0; i < mTargets.TargetCount; i++)
        {
            cHeroInfo target = mTargets.GetTarget(i);
            target.HeroAdditiveManager.AttackRemoveCheck(mAttacker, target.status.TempStatus.IsEva(mAttacker), target.status.TempStatus.IsCri(mAttacker));
        }
    }
}

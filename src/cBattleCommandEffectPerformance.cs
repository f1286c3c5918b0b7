/*
 * Stages one attack from a commander onto a target. Run turns the requested performance type into
 * a battle skill and sets up the target so the skill has something to act on. It stores crit flags
 * and precomputed damage on each affected target. It then plays the cutscene, attack effect, move,
 * attack and return actions as coroutines, one after another. The constructor takes the battle
 * view from the controller, and HideObject and ShowObject forward to that view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cBattleCommandEffectPerformance : cFakeMonoBehaviour
{
    public cBattleView View;
    public cHeroInfo mCommander;
    public cHeroInfo Target;
    public cEffectPerformanceSkill Skill;

    static CameraClearFlags mPrevCameraFlag;
    List<GameObject> mHideObjectList = new List<GameObject>();

    public cBattleCommandEffectPerformance(cEffectPerformanceController controller, cHeroInfo commander, cHeroInfo target, cEffectPerformanceSkill skill)
        : base(controller)
    {
        View = controller.View;
        mCommander = commander;
        Target = target;
        Skill = skill;
    }

    public IEnumerator Run()
    {
        mCommander.status.TempStatus.Init();
        Target.status.TempStatus.Init();

        cBattleSkill skill = null;
        cHeroSkill heroSkill = null;

        // Normal and Critical both use a plain normal skill and the normal action state; Skill1
        // and Skill2 take active skill slots 1 and 2 with the skill action state. Any other type
        // leaves heroSkill null.
        switch (Skill.Type)
        {
            case cEffectPerformanceSkill.EType.Normal:
                heroSkill = new cHeroSkill(0, 0, 1, 0, cHeroSkill.EType.Normal);
                mCommander.SetState(cHeroInfo.EHeroState.NormalAction);
                break;

            case cEffectPerformanceSkill.EType.Critical:
                heroSkill = new cHeroSkill(0, 0, 1, 0, cHeroSkill.EType.Normal);
                mCommander.SetState(cHeroInfo.EHeroState.NormalAction);
                break;

            case cEffectPerformanceSkill.EType.Skill1:
                heroSkill = mCommander.skillManager.GetActiveSkill(1);
                mCommander.SetState(cHeroInfo.EHeroState.SkillAction);
                break;

            case cEffectPerformanceSkill.EType.Skill2:
                heroSkill = mCommander.skillManager.GetActiveSkill(2);
                mCommander.SetState(cHeroInfo.EHeroState.SkillAction);
                break;
        }

        skill = new cBattleSkill(mCommander, heroSkill);

        // The target is always revived first; a Revive-type skill then kills it again so there is
        // a dead hero to revive, and a Heal-type skill drops HP to 1 so there is HP to restore.
        cHeroInfo.Revive(Target, 1, 1, false, true);

        cHeroInfo target = null;
        if (skill.AIType == cBattleSkill.EAIType.Revive)
        {
            Target.SetDead();
            cActorManager.Instance.GetActor(Target).Die(true, true);
        }
        else if (skill.AIType == cBattleSkill.EAIType.Heal)
        {
            Target.status.SetHP(1, false);
        }


        target = Target;

        cBattleTarget battleTarget = new cBattleTarget(mCommander, target);
        // Each affected target's damage is reset and then stored before any action runs.
        for (int i = 0; i < battleTarget.TargetCount; ++i)
        {
            target = battleTarget.GetTarget(i);

            target.status.TempStatus.InitDamage();

            bool isCri = false;
            // Every type except Normal, including Skill1 and Skill2, is marked critical.
            if (Skill.Type != cEffectPerformanceSkill.EType.Normal)
            {
                isCri = true;
            }
            Target.status.TempStatus.SetCri(mCommander, isCri);
            target.status.TempStatus.SetDamage(mCommander, cBattleDamage.GetDamage(mCommander, target, skill));
        }


        cActionCutScene cutscene = new cActionCutScene(View, mCommander, skill);
        if (cutscene.HasCutScene())
        {
            // Each yield waits for that action's coroutine to finish, so the steps never overlap.
            yield return StartCoroutine(cutscene.Run());
        }

        cActionAttackEffect attackEffect = new cActionAttackEffect(View, mCommander, skill);
        if (attackEffect.HasEffect())
        {
            yield return StartCoroutine(attackEffect.Run());
        }

        yield return StartCoroutine(new cActionMove(View, mCommander, battleTarget, skill).Run());
        yield return StartCoroutine(new cActionAttack(View, mCommander, battleTarget, skill, false).Run());
        yield return StartCoroutine(new cActionReturn(View, mCommander, battleTarget, skill).Run());


        ((cUIEffectPerformanceUI)View.BattleUI).SetActiveSkillButton(true);

        // The commander goes back to the Normal state only after the return action has completed.
        mCommander.SetState(cHeroInfo.EHeroState.Normal);
    }

    /// <summary>
    /// Passes black as the color, together with the commander and this target.
    /// </summary>
    public void HideObject(cHeroInfo target)
    {
        View.HideObject(new cHeroInfo[] { mCommander }, new List<cHeroInfo>() { target }, Color.black);
    }

    public void ShowObject()
    {
        View.ShowObject();
    }
}

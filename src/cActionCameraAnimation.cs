/*
 * A battle action that tells the battle camera object to hide its configured objects and then
 * waits _dTIME_START_RUN, which is 0.5 seconds. The attacker, target and skill are only stored and
 * read back through the properties.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using static Protocol;

public class cActionCameraAnimation : cActionBase
{
    private cHeroInfo mAttacker;
    private cBattleTarget mTargets;
    private cBattleSkill mSkill;

    public cActionCameraAnimation(cBattleView view, cHeroInfo attacker, cBattleTarget target, cBattleSkill skill) :
        base(view)
    {
        this.mAttacker = attacker;
        this.mTargets = target;
        this.mSkill = skill;
    }

    public cHeroInfo Attacker
    {
        get
        {
            return mAttacker;
        }
    }

    public cBattleTarget Target
    {
        get
        {
            return mTargets;
        }
    }

    public cBattleSkill Skill
    {
        get
        {
            return mSkill;
        }
    }

    public override IEnumerator Run()
    {
        // SendMessage calls any component method named HideObject on the camera object, such as
        // the one in cCameraActionEventReceiver.
        mBattleView.BattleCamera.SendMessage("HideObject");
        yield return new WaitForSeconds(_dTIME_START_RUN);
    }
}

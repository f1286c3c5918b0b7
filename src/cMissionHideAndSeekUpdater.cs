/*
 * Runs the hide-and-seek mission by counting enemy turns. After every type_form.turn of them, it
 * moves the target flag to a randomly chosen enemy hero. Run is called once per turn and always
 * invokes its callback, whether or not it counted the turn. Change clears the old target, resets
 * the count and flags the new target. It also moves one reused marker effect onto the new target's
 * actor. The mission manager also calls Change directly at the start of each wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class cMissionHideAndSeekUpdater : cMissionUpdater
{
    private DataFormMissionType11 mTypeForm;
    private int mNextCount;
    private int mCurrentCount;

    private GameObject mTargetEffect;

    public cMissionHideAndSeekUpdater(cBattleCoreBase core, DataFormMission mission_form, DataFormMissionType11 type_form) : base(core, mission_form)
    {
        mTypeForm = type_form;

        mNextCount = type_form.turn;
        mCurrentCount = 0;
    }

    public override bool IsTime()
    {
        return true;
    }

    public override void Run(cHeroInfo hero, cBattleControllerLoader.VoidDelegate callback)
    {
        // Null heroes and non-enemy heroes don't advance the count.
        if (hero == null || hero.IsEnemy == false)
        {
            if (callback != null)
            {
                callback.Invoke();
            }

            return;
        }

        mCurrentCount++;
        // With turn 3, the third counted enemy turn calls Change, which sets the count back to 0.
        if (mNextCount <= mCurrentCount)
        {
            Change();
        }

        if (callback != null)
        {
            callback.Invoke();
        }
    }

    public void Change()
    {
        List<cHeroInfo> heroes = Core.EnemyTeam.GetHeroList();
        for (int i = 0; i < heroes.Count; i++)
        {
            if (heroes[i].IsHideAndSeekTarget == true)
            {
                heroes[i].IsHideAndSeekTarget = false;
                // Dropping the old target from the returned list keeps it out of the random pick,
                // unless it is the only hero.
                if (heroes.Count > 1)
                {
                    heroes.Remove(heroes[i]);
                }
                break;
            }
        }

        mCurrentCount = 0;
        int randomIndex = cBattleRandom.Range(0, heroes.Count);
        cHeroInfo heroinfo = heroes[randomIndex];
        heroinfo.IsHideAndSeekTarget = true;

        if (mTargetEffect != null)
        {
            mTargetEffect.SetActive(false);
        }
        if (heroinfo != null)
        {
            cActor actor = cActorManager.Instance.GetActor(heroinfo);
            // The marker is created only once; later changes hide it, then re-show it and
            // re-parent it.
            if (mTargetEffect == null)
            {
                mTargetEffect = cEffectManager.InstantiateEffect("mission_target_B", true);
                NGUITools.SetLayer(mTargetEffect, LayerMask.NameToLayer("Default"));
            }
            mTargetEffect.SetActive(true);
            mTargetEffect.transform.parent = actor.FreezeBottom.transform;
            mTargetEffect.transform.localPosition = Vector3.zero;
            mTargetEffect.transform.localEulerAngles = Vector3.zero;
            mTargetEffect.transform.localScale = Vector3.one;
            cEffectManager.SetEffectScale(mTargetEffect);
        }
    }
    
}

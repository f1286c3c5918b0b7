/*
 * Triggers a special idle once an actor has stayed in its idle clip for a random delay:
 * animation-change notifications arriving through UpdateSubject restart the timer, and Update
 * compares it with the battle clock.
 */
using UnityEngine;

public class cActorSpecialIdleManager : IObserver
{
    private cActor mActor;

    private float mIdleStartTime = 0f;
    private float mSpecialIdleTime = 0f;

    public cActorSpecialIdleManager(cActor actor)
    {
        mActor = actor;
    }

    public void UpdateSubject(cSubjectParam param)
    {
        if (param is cActorAnimationChange)
        {
            UpdateAnimationChange(param as cActorAnimationChange);
        }
    }

    public void Update()
    {
        if (mActor.CurrentClipName == "idle" && (mIdleStartTime + mSpecialIdleTime) < cBattleTimer.ElapseTime)
        {
            mActor.IdleSpecial(true);
        }
    }

    void UpdateAnimationChange(cActorAnimationChange param)
    {
        if (param.AnimName != "idle")
        {
            return;
        }

        mIdleStartTime = cBattleTimer.ElapseTime;
        // The int overload of Random.Range excludes its upper bound, so the delay is a whole
        // number from 5 to 14; idle entered at 20 with delay 8 fires at 28.
        mSpecialIdleTime = Random.Range(5, 15);
    }
}

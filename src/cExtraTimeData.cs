/*
 * Pairs one hero with one extra-behaviour form and the trigger the condition factory builds for
 * it, passing Init, Update and AddDamage on to that trigger. Without a trigger those calls do
 * nothing, IsExtraTime is false and IsRemove is true. MakeCommand counts each run and gets the
 * command from the behaviour factory.
 */
using UnityEngine;

public class cExtraTimeData
{
    private cExtraTimeCondition mCondition;
    private cHeroInfo mHeroInfo;
    private DataFormExtraBehaviour mForm;
    private int mRunCount;

    public cExtraTimeData(cHeroInfo hero, DataFormExtraBehaviour form)
    {
        mHeroInfo = hero;
        mForm = form;
        mRunCount = 0;
        // Set last because trigger constructors call Init, which reads Form and HeroInfo through
        // this object.
        mCondition = cExtraTimeConditionFactory.Instance(this);
    }

    public cHeroInfo HeroInfo { get { return mHeroInfo; } }

    public DataFormExtraBehaviour Form { get { return mForm; } }

    public bool IsExtraTime { get { return mCondition != null && mCondition.IsExtraTime; } }

    public int RunCount { get { return mRunCount; } }

    public void Init()
    {
        if(mCondition == null)
        {
            return;
        }

        mCondition.Init();
    }

    public void Update()
    {
        if(mCondition == null)
        {
            return;
        }
        mCondition.Update();
    }

    public void AddDamage(long damage)
    {
        if(mCondition == null)
        {
            return;
        }
        mCondition.AddDamage(damage);
    }

    public cBattleCommandExtraBase MakeCommand()
    {
        ++mRunCount;
        return cExtraTimeBehaviourFactory.Instance(this);
    }

    public bool IsRemove
    {
        get
        {
            if(mCondition == null)
            {
                return true;
            }

            return mCondition.IsRemove;
        }
    }
}

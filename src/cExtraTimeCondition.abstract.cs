/*
 * Base for extra-time triggers tied to one cExtraTimeData; the constructor calls Init, so
 * subclasses reset state in InitImpl, and IsRemove defaults to true, so the manager drops a
 * trigger after it fires.
 */
using UnityEngine;

public abstract class cExtraTimeCondition
{
    private cExtraTimeData mData;

    public cExtraTimeCondition(cExtraTimeData data)
    {
        mData = data;
        Init();
    }

    public cExtraTimeData Data { get { return mData; } }

    public DataFormExtraBehaviour Form { get { return Data.Form; } }

    public cHeroInfo HeroInfo { get { return Data.HeroInfo; } }

    public void Init()
    {
        InitImpl();
    }
    protected virtual void InitImpl() { }

    public bool IsExtraTime { get { return IsExtraTimeImpl; } }
    protected abstract bool IsExtraTimeImpl { get; }
    public virtual void Update() { }
    public virtual void AddDamage(long damage) { }

    public virtual bool IsRemove { get { return true; } }
}

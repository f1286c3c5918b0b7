/*
 * Base for extra-time commands: holds one cExtraTimeData, uses its hero for the base command, and
 * Init re-arms that data's trigger.
 */
using UnityEngine;

public abstract class cBattleCommandExtraBase : cBattleCommandBase
{
    private cExtraTimeData mData;

    public cBattleCommandExtraBase(cBattleCoreBase core, cExtraTimeData data)
        : base(core, data.HeroInfo, null)
    {
        mData = data;
    }

    public override int Priority { get { return 300; } }

    protected cExtraTimeData Data { get { return mData; } }

    public void Init()
    {
        mData.Init();
    }
}

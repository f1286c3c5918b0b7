/*
 * Trigger that fires once damage added since the last Init reaches a threshold.
 */
using System;

using UnityEngine;

public class cExtraTimeConditionDamage : cExtraTimeCondition
{
    private long mDamage;
    private long mNeedDamage;

	public cExtraTimeConditionDamage(cExtraTimeData data) : base(data)
	{
    }

    protected override void InitImpl()
    {
        mDamage = 0;
        // A floored cBattleRandom.Range value over param[0] and param[1], redrawn on each Init.
        mNeedDamage = Mathf.FloorToInt(cBattleRandom.Range(Data.Form.param[0], Data.Form.param[1]));
    }

    protected override bool IsExtraTimeImpl
    {
        get { return mDamage >= mNeedDamage; }
    }

    public override void AddDamage(long damage)
    {
        mDamage += damage;
    }

    public override bool IsRemove
    {
        // param[2] of 0 removes it after firing.
        get { return Data.Form.param[2] == 0; }
    }
}

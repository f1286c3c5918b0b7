/*
 * Trigger that fires once the hero's HP_PERCENT is at or below a threshold from
 * cBattleRandom.Range over param[0] and param[1], redrawn each Init.
 */
using System;

using UnityEngine;

public class cExtraTimeConditionHPPercent : cExtraTimeCondition
{
    private float mPercent;

    public cExtraTimeConditionHPPercent(cExtraTimeData data) : base(data)
	{
	}

    protected override void InitImpl()
    {
        mPercent = cBattleRandom.Range(Data.Form.param[0],Data.Form.param[1]);
    }

    protected override bool IsExtraTimeImpl
    {
        get { return HeroInfo.status.HP_PERCENT <= mPercent; }
    }

    public override void Update()
    {
    }
}

/*
 * Trigger that fires once cBattleTimer.ElapseTime passes the time at the last Init plus param[0].
 */
using UnityEngine;

public class cExtraTimeConditionTime : cExtraTimeCondition
{
    private float mNextTime;
   
    private float mCurrentTime;

	public cExtraTimeConditionTime(cExtraTimeData data) : base(data)
    {
    }

    protected override bool IsExtraTimeImpl
    {
        get { return mCurrentTime >= mNextTime; }
    }

    protected override void InitImpl()
    {
        mNextTime = cBattleTimer.ElapseTime + Data.Form.param[0];
    }

    public override void Update()
    {
        // Time is sampled only here, so the trigger can fire only after an Update.
        mCurrentTime = cBattleTimer.ElapseTime;
    }

    public override bool IsRemove
    {
        // param[1] of 0 removes it after firing; otherwise Init sets the next deadline.
        get { return Data.Form.param[1] == 0; }
    }
}

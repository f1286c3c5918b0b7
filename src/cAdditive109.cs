/// <summary>
/// Grants an HP bonus of Value percent while the receiver's position.y is 1 and withdraws it at any
/// other position. Calc runs on Add and before each action. mIsActive makes the bonus apply only
/// once per stay, and run reports success only when the bonus is newly applied. Entering raises
/// HP_RATE and current HP; for example, Value 20 turns 1000 HP into 1200. Leaving, or Remove while
/// active, lowers HP_RATE and divides HP by 1.2 rounding up, back to 1000. A living hero keeps at
/// least 1 HP and a dead one stays at 0.
/// </summary>
public class cAdditive109 : cAdditiveActionBefore
{
    bool mIsActive = false;

    public override void Add(params object[] param)
    {
        base.Add(param);
        Calc();
    }

    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        return Calc();
    }

    public override void Remove()
    {
        base.Remove();
        if(mIsActive)
        {
            float value = Value * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.HP_RATE -= value;
            if(AdditiveReceiver.IsDead)
            {
                AdditiveReceiver.status.HP = 0;
            }
            else
            {
                // Takes back the raise Calc gave but never drops below 1. For example, with Value
                // 10, 550 HP becomes 500.
                AdditiveReceiver.status.HP = LocalDefine.LongMax(1, (long)System.Math.Ceiling(AdditiveReceiver.status.HP / (1.0 + value)));
            }
            mIsActive = false;
        }
    }

    private bool Calc()
    {
        if(mIsActive == false && AdditiveReceiver.position.y == 1)
        {
            float value = Value * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.HP_RATE += value;
            AdditiveReceiver.status.HP = AdditiveReceiver.status.HP + (int)(AdditiveReceiver.status.HP * value);
            mIsActive = true;
            return true;
        }
        if(mIsActive == true && AdditiveReceiver.position.y != 1)
        {
            float value = Value * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.HP_RATE -= value;
            if (AdditiveReceiver.IsDead)
            {
                AdditiveReceiver.status.HP = 0;
            }
            else
            {
                AdditiveReceiver.status.HP = LocalDefine.LongMax(1, (long)System.Math.Ceiling(AdditiveReceiver.status.HP / (1.0 + value)));
            }
            mIsActive = false;
        }
        return false;
    }
}

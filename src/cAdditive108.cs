/// <summary>
/// Before each action, if the receiver's position.y is 0, adds Value percent to its temporary AP
/// speed rate. For example, Value 10 adds 0.1.
/// </summary>
public class cAdditive108 : cAdditiveActionBefore
{
    public override void Add(params object[] param)
    {
        base.Add(param);
    }

    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (AdditiveReceiver.position.y == 0)
        {
            AdditiveReceiver.status.TempStatus.AP_SPEED_RATE += Value * 0.01f;
            return true;
        }

        return false;
    }

    public override void Remove()
    {
        base.Remove();
    }
}

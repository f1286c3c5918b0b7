/// <summary>
/// Before each action, if the receiver's position.y is 0, adds Value to its temporary COUNTER stat
/// and reports success. At any other position it does nothing.
/// </summary>
public class cAdditive106 : cAdditiveActionBefore
{
    public override void Add(params object[] param)
    {
        base.Add(param);
    }

    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (AdditiveReceiver.position.y == 0)
        {
            AdditiveReceiver.status.TempStatus.COUNTER += Value;
            return true;
        }

        return false;
    }

    public override void Remove()
    {
        base.Remove();
    }
}

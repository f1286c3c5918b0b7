/// <summary>
/// Before each action, if the receiver's position.y is 2, adds Value percent to its temporary skill
/// attack rate and reports success. At any other position it returns false.
/// </summary>
public class cAdditive112 : cAdditiveActionBefore
{
    public override void Add(params object[] param)
    {
        base.Add(param);
    }

    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (AdditiveReceiver.position.y == 2)
        {
            AdditiveReceiver.status.TempStatus.SKILL_ATTACK_RATE += Value * 0.01f;
            return true;
        }

        return false;
    }

    public override void Remove()
    {
        base.Remove();
    }
}

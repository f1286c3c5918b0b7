/// <summary>
/// Before each action, if the receiver's position.y is 1, adds Value percent to its temporary
/// physics defence rate.
/// </summary>
public class cAdditive110 : cAdditiveActionBefore
{
    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (AdditiveReceiver.position.y == 1)
        {
            AdditiveReceiver.status.TempStatus.PHYSICS_DEF_RATE += Value * 0.01f;
            return true;
        }

        return false;
    }
}

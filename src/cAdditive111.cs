/// <summary>
/// Before each action, if the receiver's position.y is 1, adds Value percent to its temporary skill
/// attack rate.
/// </summary>
public class cAdditive111 : cAdditiveActionBefore
{
    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (AdditiveReceiver.position.y == 1)
        {
            AdditiveReceiver.status.TempStatus.SKILL_ATTACK_RATE += Value * 0.01f;
            return true;
        }

        return false;
    }
}

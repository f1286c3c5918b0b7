/// <summary>
/// Before each action, if the receiver stands in row y 2, adds Value percent to its temporary
/// physical and skill attack rates, whatever its damage type.
/// </summary>
public class cAdditive403 : cAdditiveActionBefore
{
	public cAdditive403()
	{

	}
	
	protected override bool run( cHeroInfo commander, cBattleSkill skill )
	{
		if( AdditiveReceiver.position.y == 2 )
		{
			float value = Value * 0.01f;
			AdditiveReceiver.status.TempStatus.PHYSICS_ATTACK_RATE += value;
			AdditiveReceiver.status.TempStatus.SKILL_ATTACK_RATE += value;
			return true;
		}
		return false;
	}
}

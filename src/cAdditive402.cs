/// <summary>
/// Before each action, if the receiver stands in row y 2 and deals Magic damage, adds Value percent
/// to its temporary physical and skill attack rates. run returns true only when the bonus is
/// applied.
/// </summary>
public class cAdditive402 : cAdditiveActionBefore
{
	public cAdditive402()
	{

	}
	
	protected override bool run( cHeroInfo commander, cBattleSkill skill )
	{
		if( AdditiveReceiver.position.y == 2 )
		{
			EDamageType type = LocalDefine.GetDamageType( AdditiveReceiver );
			if( type != EDamageType.Magic ) { return false; }

			float value = Value * 0.01f;
			AdditiveReceiver.status.TempStatus.PHYSICS_ATTACK_RATE += value;
			AdditiveReceiver.status.TempStatus.SKILL_ATTACK_RATE += value;
			return true;
		}
		return false;
	}
}

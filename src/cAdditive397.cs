/// <summary>
/// While the receiver stands in row y 0, cancels Magic-type damage from opponents by setting the
/// pending damage for that attacker to 0 and marking it Immune. The damage type is read from the
/// attacker, not from the skill.
/// </summary>
public class cAdditive397 : cAdditiveDamageCalcAfter
{
	public cAdditive397()
	{

	}
	
	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill )
	{
		if( target != AdditiveReceiver ){ return false; }
		if( AdditiveReceiver.position.y != 0 ) { return false; }
		if( attacker.IsEnemy == AdditiveReceiver.IsEnemy ){ return false; }

		EDamageType type = LocalDefine.GetDamageType( attacker );
		if( type != EDamageType.Magic ) { return false; }
		
		target.status.TempStatus.SetDamage( attacker, 0 );
		target.status.TempStatus.SetDamageType( attacker, cDamageInfo.EType.Immune );

		return true;
	}
}

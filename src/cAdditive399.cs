/// <summary>
/// While the receiver stands in row y 0, cancels damage from opponents' normal attacks only,
/// setting the pending damage to 0 and marking it Immune.
/// </summary>
public class cAdditive399 : cAdditiveDamageCalcAfter
{
	public cAdditive399()
	{

	}
	
	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill )
	{
		if( target != AdditiveReceiver ){ return false; }
		if( AdditiveReceiver.position.y != 0 ) { return false; }
		if( !skill.IsNormalAttack ){ return false; }
		if( attacker.IsEnemy == AdditiveReceiver.IsEnemy ){ return false; }
		
		target.status.TempStatus.SetDamage( attacker, 0 );
		target.status.TempStatus.SetDamageType( attacker, cDamageInfo.EType.Immune );

		return true;
	}
}

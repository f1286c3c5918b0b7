/// <summary>
/// When the receiver attacks with a skill that is not a range attack, adds Value percent of a fresh
/// damage calculation to the pending damage, e.g. 800 pending plus 1000 at Value 20 gives 1000.
/// </summary>
public class cAdditive4 : cAdditiveDamageCalcAfter
{
	public cAdditive4()
	{

	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill )
	{
		if( AdditiveReceiver != attacker ){ return false; }
		if( skill.IsRangeAttack() ){ return false; }
		if( target.IsNoDamageByNormal( attacker ) ) return false;
		
		long damage = target.status.TempStatus.GetDamage( attacker, true );
		target.status.TempStatus.SetDamage( attacker, damage + (long)( cBattleDamage.GetDamage(attacker, target, skill) * Value * 0.01f ) );

		return true;
	}
}

public class cAdditive389 : cAdditiveDamageCalcAfter
{
	public cAdditive389()
	{

	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill )
	{
		if( AdditiveReceiver != target ){ return false; }

		long damage = target.status.TempStatus.GetDamage( attacker, true );
		// This acts only on heals, which are stored as negative damage, and cuts them by Value
		// percent of a fresh heal calculation. Hits, even those already brought to zero, are left
		// alone.
		if( damage >= 0 ) return false;
		target.status.TempStatus.SetDamage( attacker, damage - (long)( cBattleDamage.GetDamage(attacker, target, skill) * Value * 0.01f ) );

		return true;
	}
}

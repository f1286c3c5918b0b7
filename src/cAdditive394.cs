/// <summary>
/// When an opposing hero of Light battle type hits the receiver, sets a damage reduction of Value
/// percent for that attacker, e.g. Value 40 gives 0.4.
/// </summary>
public class cAdditive394 : cAdditiveDamageCalcAfter
{
	public cAdditive394()
	{

	}
	
	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill )
	{
		if( target != AdditiveReceiver ){ return false; }
		if( attacker.IsEnemy == AdditiveReceiver.IsEnemy ){ return false; }
		if( attacker.BattleType != cBattleType.EBattleType.Light ){ return false; }
		
		target.status.TempStatus.SetDamageReduction( attacker,  Value * 0.01f );
		
		return true;
	}
}

/*
 * When an enemy of the Water battle type damages the receiver, sets a reduction of Value percent
 * against that attacker.
 */
using UnityEngine;



public class cAdditive208 : cAdditiveDamageCalcAfter 
{	
	protected override bool run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if( target != AdditiveReceiver )
			return false;
		
		// Allies hitting the receiver get no reduction.
		if( attacker.IsEnemy == AdditiveReceiver.IsEnemy )
			return false;
		
		if( attacker.BattleType != cBattleType.EBattleType.Water)
			return false;

		// For example, Value 20 passes 0.2.
		target.status.TempStatus.SetDamageReduction( attacker, Value * 0.01f );
		
		return true;
	}	
}

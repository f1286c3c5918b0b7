/*
 * After damage is calculated, adds Value percent extra damage when the receiver attacks a bleeding
 * enemy.
 */
using UnityEngine;



public class cAdditive192 : cAdditiveDamageCalcAfter
{
	protected override bool run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if( attacker.IsEnemy == target.IsEnemy )
			return false;
		
		if( AdditiveReceiver != attacker )
			return false;
		
		if( target.IsBleed )
		{		
			// There is no bonus if the target is immune to this attacker.
			if( target.IsNoDamage(attacker) )
				return false;
			
			// Pending damage is read and increased; for example, 1000 stored, 800 base damage and
			// Value 25 give 1200.
			long damage = target.status.TempStatus.GetDamage( attacker );

			target.status.TempStatus.SetDamage( attacker, damage + (long)(cBattleDamage.GetDamage( attacker, target, skill ) * Value * 0.01f) );
			return true;
		}
		
		return false;
	}
}

/*
 * While paralyzed, the receiver takes Value percent extra damage from any attacker; unlike the
 * bleed version, the attacker's side is not checked.
 */
using UnityEngine;



public class cAdditive193 : cAdditiveDamageCalcAfter
{
	protected override bool run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if( AdditiveReceiver != target )
			return false;
		
		if( AdditiveReceiver.IsParalyze )
		{		
			if( AdditiveReceiver.IsNoDamage(attacker) )
				return false;
			
			// For example, 500 stored, 400 base damage and Value 50 give 700.
			long damage = AdditiveReceiver.status.TempStatus.GetDamage( attacker );
			
			AdditiveReceiver.status.TempStatus.SetDamage( attacker, damage + (long)(cBattleDamage.GetDamage( attacker, AdditiveReceiver, skill ) * Value * 0.01f) );
			return true;
		}
		
		return false;
	}
}

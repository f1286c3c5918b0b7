/*
 * When the receiver, alive and tired, deals damage with a normal attack, its HP changes by Value
 * percent of that damage.
 */
using UnityEngine;

public class cAdditive229 : cAdditiveDamaged 
{
		protected override bool run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, long damage )
		{
			if( AdditiveReceiver != attacker )
				return false;
			
			if( !AdditiveReceiver.IsTired )
				return false;
			
			if( !skill.IsNormalAttack )
				return false;

			if( AdditiveReceiver.IsDead )
				return false;
			
			// For example, 600 damage with Value 10 gives 60.
			AdditiveReceiver.status.ChangeHP((long)(damage * Value * 0.01f), true, false, false);
			
			return true;
		}
}

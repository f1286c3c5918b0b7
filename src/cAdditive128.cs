/*
 * When the tired receiver is hit by a skill that is neither ally-targeted nor a normal attack,
 * sets Value percent damage reduction against that attacker.
 */
using UnityEngine;

public class cAdditive128 : cAdditiveDamageCalcAfter
{

	public cAdditive128()
	{
	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (target != AdditiveReceiver)
		{
			return false;
		}
		if (target.IsTired == false)
		{
			return false;
		}
		if (skill.IsTargetAllie)
		{
			return false;
		}
		if (skill.IsNormalAttack)
		{
			return false;
		}
		target.status.TempStatus.SetDamageReduction(attacker, Value * 0.01f);
		return true;
	}
}

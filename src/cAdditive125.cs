/*
 * When the tired receiver is hit by a skill that neither targets allies nor counts as a range
 * attack, sets Value percent damage reduction against that attacker.
 */
using UnityEngine;

public class cAdditive125 : cAdditiveDamageCalcAfter
{

	public cAdditive125()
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
		if (skill.IsRangeAttack())
		{
			return false;
		}
		target.status.TempStatus.SetDamageReduction(attacker, Value * 0.01f);
		return true;
	}
}

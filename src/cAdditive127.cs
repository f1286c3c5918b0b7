/*
 * When the tired receiver is hit by a normal attack, sets Value percent damage reduction against
 * that attacker; other skills are ignored.
 */
using UnityEngine;

public class cAdditive127 : cAdditiveDamageCalcAfter
{

	public cAdditive127()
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
		if (skill.IsNormalAttack == false)
		{
			return false;
		}
		target.status.TempStatus.SetDamageReduction(attacker, Value * 0.01f);
		return true;
	}
}

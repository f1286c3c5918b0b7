/*
 * While the receiver's HP is full, any skill not aimed at allies and not a range attack deals it
 * zero damage, marked Immune for that attacker.
 */
using UnityEngine;

public class cAdditive145 : cAdditiveDamageCalcAfter
{

	public cAdditive145()
	{
	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (target != AdditiveReceiver)
		{
			return false;
		}
		if (target.status.IsMaxHP == false)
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
		target.status.TempStatus.SetDamage(attacker, 0L);
		target.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.Immune);
		return true;
	}
}

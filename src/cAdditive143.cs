/*
 * While the receiver's HP is full, a normal attack against it has its damage set to zero and its
 * type to Immune for that attacker.
 */
using UnityEngine;

public class cAdditive143 : cAdditiveDamageCalcAfter
{

	public cAdditive143()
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
		if (skill.IsNormalAttack == false)
		{
			return false;
		}
		target.status.TempStatus.SetDamage(attacker, 0L);
		target.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.Immune);
		return true;
	}
}

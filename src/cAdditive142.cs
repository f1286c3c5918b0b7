/*
 * At full HP, the receiver takes zero damage marked Immune from any skill not aimed at allies.
 */
using UnityEngine;

public class cAdditive142 : cAdditiveDamageCalcAfter
{

	public cAdditive142()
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
		target.status.TempStatus.SetDamage(attacker, 0L);
		target.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.Immune);
		return true;
	}

	/// <summary>
	/// Same HP test as run, usable without an attack; false when no receiver is set.
	/// </summary>
	public bool IsCheck()
	{
		if (AdditiveReceiver == null)
		{
			return false;
		}
		if (AdditiveReceiver.status.IsMaxHP == false)
		{
			return false;
		}
		return true;
	}
}

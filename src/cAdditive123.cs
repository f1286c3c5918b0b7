/*
 * When a hero on the opposite side from the tired receiver targets, lowers that attacker's
 * TempStatus AGGRO cell at the receiver's position by Value and returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive123 : cAdditiveTargettingBefore
{

	public cAdditive123()
	{

	}

	protected override bool run(cHeroInfo attacker, List<cHeroInfo> heroList, cBattleSkill skill)
	{
		if (AdditiveReceiver == attacker)
		{
			return false;
		}
		if (AdditiveReceiver.IsTired == false)
		{
			return false;
		}
		if (AdditiveReceiver.IsEnemy == attacker.IsEnemy)
		{
			return false;
		}
		attacker.status.TempStatus.AGGRO[AdditiveReceiver.position.x, AdditiveReceiver.position.y]
			-= Value;
		return true;
	}
}

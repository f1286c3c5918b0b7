/*
 * Adds Value percent to the receiver's TempStatus SP_SPEED_RATE each time run fires while its
 * position.y equals 2, and reports true only then.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive113 : cAdditiveActionBefore
{

	public cAdditive113()
	{
	}

	public override void Add(params object[] param)
	{
		base.Add(param);
	}

	protected override bool run(cHeroInfo commander, cBattleSkill skill)
	{
		if (AdditiveReceiver.position.y == 2)
		{
			AdditiveReceiver.status.TempStatus.SP_SPEED_RATE += Value * 0.01f;
			return true;
		}
		return false;
	}

	public override void Remove()
	{
		base.Remove();
	}
}

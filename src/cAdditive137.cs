/*
 * Keeps a Value-percent bonus on the receiver's PHYSICS_DEF_RATE while its HP is full, checking in
 * Add and on each run call for the receiver.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive137 : cAdditiveHpChange
{
	private bool mIsActive;

	public cAdditive137()
	{
	}

	public override void Add(params object[] param)
	{
		base.Add(param);
		run(AdditiveReceiver);
	}

	public override void Remove()
	{
		base.Remove();
		if (mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= Value * 0.01f;
			mIsActive = false;
		}
	}

	protected override bool run(cHeroInfo target)
	{
		if (AdditiveReceiver != target)
		{
			return false;
		}
		if (AdditiveReceiver.status.IsMaxHP && !mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += Value * 0.01f;
			mIsActive = true;
			return true;
		}
		// Leaving full HP subtracts exactly the amount added, so the bonus nets to zero.
		if (!AdditiveReceiver.status.IsMaxHP && mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= Value * 0.01f;
			mIsActive = false;
		}
		return false;
	}
}

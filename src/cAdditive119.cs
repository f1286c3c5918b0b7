/*
 * Adds Value percent to both PHYSICS_DEF_RATE and MAGIC_DEF_RATE of the receiver while it is
 * tired, and takes both back when it stops being tired or on Remove.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive119 : cAdditiveHpChange
{
	private bool mIsActive;

	public cAdditive119()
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
			AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= Value * 0.01f;
			mIsActive = false;
		}
	}

	protected override bool run(cHeroInfo target)
	{
		// Calls for any other hero are ignored, leaving mIsActive unchanged.
		if (AdditiveReceiver != target)
		{
			return false;
		}
		if (AdditiveReceiver.IsTired && !mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += Value * 0.01f;
			AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += Value * 0.01f;
			mIsActive = true;
			return true;
		}
		// Both rates move together, so Value 10 removes 0.1f from each, exactly what was added.
		if (!AdditiveReceiver.IsTired && mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= Value * 0.01f;
			AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= Value * 0.01f;
			mIsActive = false;
		}
		return false;
	}
}

/*
 * Keeps a Value-percent bonus on the receiver's EVA_RATE while it is tired, applying it in Add if
 * already tired and toggling it in run.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive124 : cAdditiveHpChange
{
	private bool mIsActive;

	public cAdditive124()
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
			AdditiveReceiver.status.AdditiveStatus.EVA_RATE -= Value * 0.01f;
			mIsActive = false;
		}
	}

	protected override bool run(cHeroInfo target)
	{
		if (AdditiveReceiver != target)
		{
			return false;
		}
		// Value 30 adds 0.3f once; repeated calls while still tired do nothing until the state
		// changes.
		if (AdditiveReceiver.IsTired && !mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.EVA_RATE += Value * 0.01f;
			mIsActive = true;
			return true;
		}
		if (!AdditiveReceiver.IsTired && mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.EVA_RATE -= Value * 0.01f;
			mIsActive = false;
		}
		return false;
	}
}

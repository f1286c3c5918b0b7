/*
 * Keeps a Value-percent bonus on the receiver's SP_SPEED_RATE while it is tired, and Remove takes
 * it back if applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive129 : cAdditiveHpChange
{
	private bool mIsActive;

	public cAdditive129()
	{
	}

	public override void Add(params object[] param)
	{
		// Add does not call run, so the bonus first appears on a later run call for the receiver
		// while it is tired.
		base.Add(param);
	}

	public override void Remove()
	{
		base.Remove();
		if (mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE -= Value * 0.01f;
			mIsActive = false;
		}
	}

	protected override bool run(cHeroInfo target)
	{
		if (AdditiveReceiver != target)
		{
			return false;
		}
		if (AdditiveReceiver.IsTired && !mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE += Value * 0.01f;
			mIsActive = true;
			return true;
		}
		if (!AdditiveReceiver.IsTired && mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE -= Value * 0.01f;
			mIsActive = false;
		}
		return false;
	}
}

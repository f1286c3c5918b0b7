/*
 * Keeps a Value-percent bonus on the receiver's SP_SPEED_RATE while its HP is full, checking in
 * Add and on each run call for the receiver.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive132 : cAdditiveHpChange
{
	private bool mIsActive;

	public cAdditive132()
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
		// Returns true only when the bonus is newly applied; dropping below full HP removes it and
		// returns false.
		if (AdditiveReceiver.status.IsMaxHP && !mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE += Value * 0.01f;
			mIsActive = true;
			return true;
		}
		if (!AdditiveReceiver.status.IsMaxHP && mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE -= Value * 0.01f;
			mIsActive = false;
		}
		return false;
	}
}

/*
 * Keeps a Value-percent bonus on the receiver's PHYSICS_ATTACK_RATE and SKILL_ATTACK_RATE while it
 * is tired. Add checks at once, run re-checks on each call for the receiver, and Remove takes the
 * bonus back.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive115 : cAdditiveHpChange
{
	/// <summary>
	/// Set while the bonus is applied, so it is added at most once and only subtracted after being
	/// added.
	/// </summary>
	private bool mIsActive;

	public cAdditive115()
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
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= Value * 0.01f;
			AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= Value * 0.01f;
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
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += Value * 0.01f;
			AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += Value * 0.01f;
			mIsActive = true;
			return true;
		}
		if (!AdditiveReceiver.IsTired && mIsActive)
		{
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= Value * 0.01f;
			AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= Value * 0.01f;
			mIsActive = false;
		}
		return false;
	}
}

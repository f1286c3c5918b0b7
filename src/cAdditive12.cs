/*
 * Raises the receiver's CRI_RATE by Value percent in Add and lowers it by the same amount in
 * Remove; Value 5 means 0.05f.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive12 : cAdditiveNone
{

	public cAdditive12()
	{
	}

	public override void Add(params object[] param)
	{
		base.Add(param);
		float criRate = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.CRI_RATE += criRate;
	}

	public override void Remove()
	{
		base.Remove();
		float criRate = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.CRI_RATE -= criRate;
	}
}

/*
 * Raises the receiver's HIT_RATE by Value percent in Add and lowers it by the same amount in
 * Remove.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive13 : cAdditiveNone
{

	public cAdditive13()
	{
	}

	public override void Add(params object[] param)
	{
		base.Add(param);
		AdditiveReceiver.status.AdditiveStatus.HIT_RATE += Value * 0.01f;
	}

	public override void Remove()
	{
		base.Remove();
		AdditiveReceiver.status.AdditiveStatus.HIT_RATE -= Value * 0.01f;
	}
}

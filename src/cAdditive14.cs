/*
 * Raises the receiver's AP_SPEED_RATE by Value percent in Add and lowers it by the same amount in
 * Remove; Value 20 gives 0.2f.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAdditive14 : cAdditiveNone
{

	public cAdditive14()
	{
	}

	public override void Add(params object[] param)
	{
		base.Add(param);
		float speedRate = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE += speedRate;
	}

	public override void Remove()
	{
		base.Remove();
		float speedRate = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE -= speedRate;
	}
}

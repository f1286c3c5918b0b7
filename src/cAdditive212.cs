/*
 * While active, raises both the evasion and hit rates by Value percent, and Remove takes the same
 * amount off.
 */
using UnityEngine;

public class cAdditive212 : cAdditiveNone
{
	public override void Add (params object[] param)
	{
		base.Add (param);
		// For example, Value 15 adds 0.15 to each rate.
		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.EVA_RATE += percent;
		AdditiveReceiver.status.AdditiveStatus.HIT_RATE += percent;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.EVA_RATE -= percent;
		AdditiveReceiver.status.AdditiveStatus.HIT_RATE -= percent;
	}
}

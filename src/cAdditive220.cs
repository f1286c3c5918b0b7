/*
 * While active, raises the receiver's SP speed rate by Value percent; for example, Value 25 adds
 * 0.25.
 */
using UnityEngine;

public class cAdditive220 : cAdditiveNone
{	
	public override void Add (params object[] param)
	{
		base.Add (param);
		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE += percent;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		// Recomputed from Value, so it must match Add.
		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE -= percent;
	}	
}

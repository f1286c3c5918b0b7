/*
 * While active, lowers the receiver's physical attack rate by Value percent; for example, Value 20
 * takes 0.2 off.
 */
using UnityEngine;

public class cAdditive22 : cAdditiveNone
{	
	public override void Add (params object[] param)
	{
		base.Add (param);
		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= percent;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		// Recomputed from Value, so it cancels Add only if Value is unchanged.
		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += percent;
	}	
}

/*
 * While active, raises the receiver's physical attack rate by Value percent.
 */
using UnityEngine;

public class cAdditive2 : cAdditiveNone {
	
	public override void Add (params object[] param) {
		base.Add (param);
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += Value * 0.01f;
	}
	
	public override void Remove () {
		base.Remove ();
		// This is recomputed from Value, so it cancels Add only if Value is unchanged.
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= Value * 0.01f;
	}
}

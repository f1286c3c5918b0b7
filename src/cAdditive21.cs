/*
 * While active, lowers the receiver's physical and skill attack rates by Value percent each, and
 * Remove adds the same amount back.
 */
using UnityEngine;

public class cAdditive21 : cAdditiveNone {
	
	public override void Add (params object[] param) {
		base.Add (param);
		// For example, Value 10 takes 0.1 off each rate.
		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= percent;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= percent;
	}
	
	public override void Remove () {
		base.Remove ();
		// This is recomputed from Value, so it cancels Add only if Value is unchanged.
		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += percent;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += percent;
	}
}

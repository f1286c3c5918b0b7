/*
 * While active, raises the physical attack, skill attack, physical defense and magic defense rates
 * by Value percent each, and Remove takes the same amount off all four.
 */
using UnityEngine;

public class cAdditive213 : cAdditiveNone
{
	public override void Add (params object[] param)
	{	
		base.Add (param);
		// For example, Value 10 adds 0.1 to each of the four rates.
		float persent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += persent;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += persent;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += persent;
		AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += persent;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		// This is recomputed from Value, so it cancels Add only if Value is unchanged.
		float persent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= persent;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= persent;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= persent;
		AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= persent;
	}
}

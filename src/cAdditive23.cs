/*
 * While active, lowers the receiver's skill attack rate by Value percent; for example, Value 30
 * takes 0.3 off.
 */
using UnityEngine;

public class cAdditive23 : cAdditiveNone
{
	public override void Add (params object[] param)
	{
		base.Add (param);
		float persent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= persent;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		// Recomputed from Value, so it must match Add.
		float persent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += persent;
	}
}

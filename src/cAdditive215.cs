using UnityEngine;

public class cAdditive215 : cAdditiveNone 
{	
	public override void Add (params object[] param)
	{	
		base.Add (param);
		// Value is a percent: 20 takes 0.2 off the cast-time multiplier, and Remove gives it back.
		AdditiveReceiver.status.AdditiveStatus.CAST_RATE += Value*0.01f;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		AdditiveReceiver.status.AdditiveStatus.CAST_RATE -= Value*0.01f;
	}	
}

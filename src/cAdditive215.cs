using UnityEngine;

public class cAdditive215 : cAdditiveNone 
{	
	public override void Add (params object[] param)
	{	
		base.Add (param);
		// The value is cast to int after scaling, and Remove applies the same cast.
		AdditiveReceiver.status.AdditiveStatus.CAST_RATE += (int)(Value*0.01f);
	}
	
	public override void Remove ()
	{
		base.Remove ();
		AdditiveReceiver.status.AdditiveStatus.CAST_RATE -= (int)(Value*0.01f);
	}	
}

/*
 * On being added, fills the receiver's SP to max once, with IsAdd cleared first as in the other
 * instant effects here.
 */
using UnityEngine;



public class cAdditive221 : cAdditiveNone 
{
	public override void Add (params object[] param)
	{	
		IsAdd = false;

		base.Add (param);

		AdditiveReceiver.status.SP = AdditiveReceiver.status.MAX_SP;
	}	

	public override void Remove ()
	{
		base.Remove ();
	}	
}

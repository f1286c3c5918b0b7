/*
 * Adds Value turns to bleeding the receiver already has.
 */
using UnityEngine;



public class cAdditive191 : cAdditiveNone 
{	

	/// <summary>
	/// Turn = value
	/// </summary>
	/// <param name="param">Parameter.</param>
	public override void Add (params object[] param)
	{	
		IsAdd = false;

		base.Add( param );

		cAdditive74 bleeding = AdditiveReceiver.HeroAdditiveManager.GetAdditive<cAdditive74>();
		// Without a cAdditive74 nothing changes; for example, 3 turns left with Value 2 becomes 5.
		if( bleeding != null ) {
			bleeding.Turn += Value;
		}
	}
	
	public override void Remove ()
	{
		base.Remove ();
	}	
}

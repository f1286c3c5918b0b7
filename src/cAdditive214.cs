/*
 * Holds a count in Value for other code to read through GetAddFuryObjectCount.
 */
using UnityEngine;

public class cAdditive214 : cAdditiveNone
{
	public override void Add (params object[] param)
	{		
		base.Add (param);
	}
	
	public override void Remove ()
	{
		base.Remove ();
	}	
	
	/// <summary>
	/// Returns Value as it is.
	/// </summary>
	public int GetAddFuryObjectCount()
	{
		return Value;
	}	
}

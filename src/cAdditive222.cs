/*
 * Marks any additive numbered 81 that is added to the receiver as IgnoreAdditive.
 */
using UnityEngine;



public class cAdditive222 : cAdditiveAdditiveAdd 
{	
	protected override bool run (cHeroInfo hero, cAdditiveBase additive)
	{
		if( AdditiveReceiver != hero )
			return false;
		
		// Additives for other heroes or with other numbers pass through untouched.
		if( additive.AdditiveNo != 81 )
			return false;
		
		additive.IgnoreAdditive = true;
		
		return true;
	}	
}

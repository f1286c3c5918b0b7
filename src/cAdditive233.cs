using UnityEngine;



public class cAdditive233 : cAdditiveAdditiveAdd 
{	
	protected override bool run (cHeroInfo hero, cAdditiveBase additive)
	{
		if( AdditiveReceiver != hero )
			return false;
		
		// Makes the receiver ignore incoming additive 82.
		if( additive.AdditiveNo != 82 )
			return false;
		
		additive.IgnoreAdditive = true;
		
		return true;
	}	
}

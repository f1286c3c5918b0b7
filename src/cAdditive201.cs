/*
 * At stage start, raises the receiver's AP speed rate by Value percent for each other
 * Support-tribe hero on its team.
 */
using UnityEngine;
using System.Collections.Generic;


public class cAdditive201 : cAdditiveStageStart 
{	
	protected override bool run ()
	{
		List<cHeroInfo> heros = AdditiveReceiver.Team.GetHeroList();
		
		int count = 0;
		for( int i = 0; i < heros.Count; ++i )
		{
			// The receiver is never counted.
			if( heros[i] == AdditiveReceiver )
				continue;
			
			if( heros[i].TribeType == cBattleType.ETribeType.Support )
				count++;
		}
		
		// With none, false is returned; three such allies with Value 5 add 0.15.
		if( count <= 0 )
			return false;
		
		AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE += count * Value * 0.01f;

		return true;
	}
}

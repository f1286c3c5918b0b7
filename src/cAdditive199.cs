/*
 * At stage start, raises the receiver's heal power rate by Value percent for each other
 * Healer-tribe hero on its team.
 */
using UnityEngine;
using System.Collections.Generic;


public class cAdditive199 : cAdditiveStageStart 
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
			
			if( heros[i].TribeType == cBattleType.ETribeType.Healer )
				count++;
		}
		
		// With none, false is returned; two healers with Value 10 add 0.2.
		if( count <= 0 )
			return false;
		
		AdditiveReceiver.status.AdditiveStatus.HEAL_POWER_RATE += count * Value * 0.01f;

		return true;
	}
}

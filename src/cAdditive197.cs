/*
 * At stage start, raises the receiver's physical and magic defense rates by Value percent for each
 * other Defence-tribe hero on its team.
 */
using UnityEngine;
using System.Collections.Generic;


public class cAdditive197 : cAdditiveStageStart 
{	
	protected override bool run ()
	{
		List<cHeroInfo> heros = AdditiveReceiver.Team.GetHeroList();

		int count = 0;
		for( int i = 0; i < heros.Count; ++i )
		{
			// The receiver itself is never counted.
			if( heros[i] == AdditiveReceiver )
				continue;

			if( heros[i].TribeType == cBattleType.ETribeType.Defence )
				count++;
		}

		// With no such ally nothing is applied; two allies with Value 5 add 0.1 to each rate.
		if( count <= 0 )
			return false;

		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += count * Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += count * Value * 0.01f;

		return true;
	}
}

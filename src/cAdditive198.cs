/*
 * At stage start, raises the receiver's physical and skill attack rates by Value percent for each
 * other Attack-tribe hero on its team.
 */
using UnityEngine;
using System.Collections.Generic;


public class cAdditive198 : cAdditiveStageStart 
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
			
			if( heros[i].TribeType == cBattleType.ETribeType.Attack )
				count++;
		}
		
		// With no such ally nothing is applied; three allies with Value 4 add 0.12 to each rate.
		if( count <= 0 )
			return false;
		
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += count * Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += count * Value * 0.01f;
		
		return true;
	}
}

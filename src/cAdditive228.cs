/*
 * When the receiver dies, each other hero from its team's GetHeroListWithDead list gets its own
 * roll against Rate to be revived with Value percent HP. Heroes that IsAfterReviveHero matches are
 * held back and rolled only after all the others.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 매개변수 : 부활시킬때 쓰는 HP Value값(%)
/// </summary>
public class cAdditive228 : cAdditiveDead 
{	
	protected override bool run (cHeroInfo attacker, cHeroInfo target, int dead_index)
	{
		if( AdditiveReceiver != target )
			return false;
		
		if(!target.IsDead )
			return false;
			
		List<cHeroInfo> revive_list = new List<cHeroInfo>();
			
		cTeamInfo team = target.Team;
		List<cHeroInfo> hero_list = team.GetHeroListWithDead();
		for( int i = 0; i < hero_list.Count; ++i )
		{
			if( hero_list[i] == target ) // dead
				continue;

			// Listed heroes are collected here and revived in the second loop.
			if( IsAfterReviveHero (hero_list[i]) ) {
				revive_list.Add( hero_list[i] );
				continue;
			}
				
			// A roll succeeds when Rate is at least the roll; for example, Rate 40 passes on 40
			// and fails on 41.
			bool success = Rate >= cBattleRandom.AdditiveRange(this, 0, 100);
			if( success )
				cHeroInfo.Revive( hero_list[i], Value * 0.01f );
		}

		// Each held-back hero gets a fresh roll of its own.
		for( int i = 0; i < revive_list.Count; ++i )
		{
			bool success = Rate >= cBattleRandom.AdditiveRange(this, 0, 100);
			// For example, Value 50 passes 0.5 to Revive.
			if( success )
				cHeroInfo.Revive( revive_list[i], Value * 0.01f );
		}

		return true;
	}	
	
	/// <summary>
	/// Returns true when the hero's hero_info_no equals one of the fixed codes listed.
	/// </summary>
	private bool IsAfterReviveHero( cHeroInfo hero_info ) 
	{
		int[] code = { 1371, 1372, 1373, 11432, 11433, 111194, 111195 };
		for( int i = 0; i < code.Length; ++i ) {
			if( code[i] == hero_info.hero_info_no )
				return true;
		}
		return false;
	}
}

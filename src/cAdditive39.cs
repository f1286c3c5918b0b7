/*
 * When the receiver dies, heals every other living hero on its team by Value percent of the dead
 * hero's MAX_HP, e.g. 4000 at Value 15 gives 600 each. Empty slots are skipped.
 */
using System.Collections.Generic;

public class cAdditive39 : cAdditiveDead
{
	public cAdditive39()
	{

	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target, int dead_index )
	{
		if( AdditiveReceiver != target ){ return false; }
		if( !target.IsDead ){ return false; }

		int heal_val = (int)( target.status.MAX_HP * Value * 0.01f );

		List<cHeroInfo> hero_list = target.Team.GetHeroList();
		foreach( cHeroInfo hero in hero_list )
		{
			if( hero == null ) continue;
			if( hero.IsDead ) continue;
			if( hero == target ) continue;
			hero.status.ChangeHP( heal_val, true, false, true );
		}

		return true;
	}
}

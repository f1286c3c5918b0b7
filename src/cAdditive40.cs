/*
 * When the receiver dies, each living hero on the opposing team takes Value percent of the dead
 * hero's physical attack as damage, e.g. 1200 at Value 50 gives 600. The IsEnemy check inside the
 * loop also skips any hero on the dead hero's own side.
 */
using System.Collections.Generic;

public class cAdditive40 : cAdditiveDead
{
	public cAdditive40()
	{

	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target, int dead_index )
	{
		if( AdditiveReceiver != target ){ return false; }
		if( !target.IsDead ){ return false; }

		int dmgVal = (int)( target.status.PHYSICS_ATTACK * Value * 0.01f );

		cTeamInfo team = null;
		if( target.IsEnemy )
		{
			team = target.Core.UserTeam;
		}
		else
		{
			team = target.Core.EnemyTeam;
		}

		List<cHeroInfo> hero_list = team.GetHeroList();
		foreach( cHeroInfo hero in hero_list )
		{
			if( hero == null ) continue;
			if( hero.IsDead ) continue;
			if( target.IsEnemy == hero.IsEnemy ) continue; 
			hero.DoDamage( dmgVal, false, false );
		}

		return true;
	}
}

/*
 * When the receiver dies, every living hero on the opposing side gets a follow-up additive. That
 * additive is read from the additive table by target_additive_info_no. The opposing team is chosen
 * from the dead hero's side, and its grid is scanned cell by cell over BattlePositionSize.
 */
using UnityEngine;

public class cAdditive190 : cAdditiveDead 
{		
	protected override bool run (cHeroInfo attacker, cHeroInfo target, int dead_index)
	{
		// Only the receiver's own death triggers this, and only once it is actually dead.
		if( AdditiveReceiver != target )
			return false;

		if(!target.IsDead )
			return false;

		cTeamInfo team;
		// An enemy target means the user team is scanned; otherwise the enemy team is scanned.
		if( target.IsEnemy )
			team = target.Core.UserTeam;
		else
			team = target.Core.EnemyTeam;

		DataFormAdditiveInfo data = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);

		cHeroInfo hero;
		for( int y = 0; y < LocalDefine.BattlePositionSize.y; ++y )
		{
			for( int x = 0; x < LocalDefine.BattlePositionSize.x; ++x )
			{
				hero = team.GetHero( x, y);
				
				if( hero == null )
					continue;

				if( hero.IsDead )
					continue;

				// Skips heroes on the dead target's side, a second guard on top of the team chosen
				// above.
				if( target.IsEnemy == hero.IsEnemy )
					continue;

				// The sender is null, so the new additive has no source hero, and it carries this
				// additive's AdditiveLevel.
				hero.Core.AdditiveManager.Add( hero, 
				                              cAdditiveFactory.GetAdditive( 
				                              data.additive_info_no, 
				                              data.chance,
				                              data.rate, 
				                              data.value, 
				                              data.turn, 
				                              null, 
				                              hero,
				                              true,
				                              AdditiveLevel), null );
			}
		}

		return true;
	}
}

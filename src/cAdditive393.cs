/// <summary>
/// When the receiver dies, deals Value as flat damage, credited to the receiver, to each living
/// hero on the opposing team. A hero holding cAdditive90 resists the hit when that additive's Value
/// beats a random roll, and the resist is shown as Immune outside simulated battles. A hit that
/// leaves a hero dead but not yet in the Dead state runs the DeadBefore additives, then finalizes
/// the death only if the hero is still dead.
/// </summary>
public class cAdditive393 : cAdditiveDead
{
	public cAdditive393()
	{

	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target, int dead_index )
	{
		if( AdditiveReceiver != target ){ return false; }
		if( !target.IsDead ){ return false; }
		
		cTeamInfo team = null;
		if( target.IsEnemy )
		{
			team = target.Core.UserTeam;
		}
		else
		{
			team = target.Core.EnemyTeam;
		}

		// Scans every grid cell of the opposing team, so empty cells return null and are skipped.
		for( int y = 0; y < LocalDefine.BattlePositionSize.y; y ++ )
		{
			for( int x = 0; x < LocalDefine.BattlePositionSize.x; x ++ )
			{
				cHeroInfo hero = team.GetHero( x, y );
				if( hero == null ) continue;
				if( hero.IsDead ) continue;
				if( target.IsEnemy == hero.IsEnemy ) continue;
				
				cAdditive90 preventionAdditive = hero.HeroAdditiveManager.GetAdditive<cAdditive90>();
				// With a cAdditive90 of Value 30, the hit is blocked whenever the roll from
				// AdditiveRange(0, 100) is below 30.
				if( preventionAdditive != null && preventionAdditive.Value > cBattleRandom.AdditiveRange( this, 0, 100 ) )
				{
					if( !GlobalData.Instance.IsSimulateBattle )
					{
						cUIAdditiveUI ui = cUIAdditiveUI.Make();
						ui.SetData( hero, cDamageInfo.EType.Immune );
						ui.Run();
					}
					continue;
				}

				long damage = Value;
				hero.status.ChangeHPWithAttacker( AdditiveReceiver, -damage, true, false, true, dead_index );
				
				// アビリティにより死ななかった場合の対応
				if( hero.IsDead && hero.State != cHeroInfo.EHeroState.Dead )
				{
					if( GlobalData.Instance.BattleController != null && GlobalData.Instance.BattleController.Core != null )
					{
						GlobalData.Instance.BattleController.Core.AdditiveManager.Run( cAdditiveManager.ECondition.DeadBefore, new object[]{hero} );
					}
					if( hero.IsDead )
					{
						cBattleCoreBase.Dead( target, hero, 0 );
					}
				}
			}
		}
		
		return true;
	}
}

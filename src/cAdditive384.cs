/*
 * After the receiver uses a skill that is not a normal attack, shuffles the opposing team's heroes
 * over five positions in random order and moves their actors to match. It is skipped when the main
 * target is a HugeBoss or the core is FriendRaid. The first pass rewrites hero positions and
 * collects actors by list index. The second pass places each actor at its hero's new cell and
 * resets its base position and facing.
 */
using System.Collections.Generic;

public class cAdditive384 : cAdditiveSkillAfter
{
	public cAdditive384()
	{

	}
	
	protected override bool run( cHeroInfo attacker, cBattleTarget battle_target, cBattleSkill skill )
	{
		if( skill.IsNormalAttack ){ return false; }
		if( attacker != AdditiveReceiver ) { return false; }
		if( battle_target.MainTarget.BossType == cHeroInfo.EBossType.HugeBoss ) { return false; }
		if( GlobalData.Instance.CoreType == ECoreType.FriendRaid ) { return false; }
		
		// Draws positions 0 to 4 without repeats: each pick removes the chosen entry from
		// enablePosition, so positionSequence ends as a permutation of the five.
		List<int> positionSequence = new List<int>();
		List<int> enablePosition = new List<int>();
		for( int j=0; j < 5; j++ )
		{
			enablePosition.Add( j );
		}
		for( int j=0; j < 5; j++ )
		{
			int rand = cBattleRandom.AddAdditiveRange( this, 0, enablePosition.Count );
			positionSequence.Add( enablePosition[rand] );
			enablePosition.Remove( enablePosition[rand] );
		}
		
		// 移動
		cActorManager actorManager = cActorManager.Instance;
		Dictionary<int,cActor> actor_ref = new Dictionary<int, cActor>();
		List<cHeroInfo> hero_list = attacker.IsEnemy ? attacker.Core.UserTeam.GetHeroList() : attacker.Core.EnemyTeam.GetHeroList();
		int loopCount_seq = 0;
		for( int i=0; i < hero_list.Count; i ++ )
		{
			if( hero_list[i] == null ) { continue; }
			// The hero at x 1, y 0 keeps its place and uses no entry of the sequence.
			if( hero_list[i].position.x == 1 && hero_list[i].position.y == 0 ) { continue; }
			cActor actor = actorManager.GetActor( hero_list[i] );
			if( actor != null ) actor_ref.Add( i, actor );
			
			// loopCount_seq advances only for heroes that move, so skipped list entries use up no
			// positions.
			Point2D pos = LocalDefine.GetHeroPositionBySequence( positionSequence[loopCount_seq] );
			loopCount_seq ++;
			hero_list[i].position = pos;
		}
		
		for( int i=0; i< hero_list.Count; i ++ )
		{
			if( !actor_ref.ContainsKey( i ) ) { continue; }
			cActor actor = actor_ref[i];
			if( attacker.IsEnemy )
			{
				actorManager.SetUserActor( hero_list[i].position.x, hero_list[i].position.y, actor );
			}
			else
			{
				actorManager.SetEnemyActor( hero_list[i].position.x, hero_list[i].position.y, actor );
			}
			if( actor != null )
			{
				actor.SetActorInfo( hero_list[i] );
				actor.SetBasePosition();
				actor.SetBaseLookAt();
			}
		}
		return true;
	}
}

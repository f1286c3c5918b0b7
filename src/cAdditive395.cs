/*
 * When the receiver dies, refills BP and SP to their maxima for each hero still alive on its team.
 * The IsDead check means the effect runs only once the receiver is actually dead.
 */
using System.Collections.Generic;

public class cAdditive395 : cAdditiveDead
{
	public cAdditive395()
	{
		
	}
	
	protected override bool run( cHeroInfo attacker, cHeroInfo target, int dead_index )
	{
		if( AdditiveReceiver != target ){ return false; }
		if( !target.IsDead ){ return false; }
		
		List<cHeroInfo> heroList = target.Team.GetHeroListWithAlive();
		for( int i=0; i<heroList.Count; i++ )
		{
			heroList[i].status.BP = heroList[i].status.MAX_BP;
			heroList[i].status.SP = heroList[i].status.MAX_SP;
		}
		
		return true;
	}
}

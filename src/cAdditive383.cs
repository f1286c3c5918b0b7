/*
 * When an attacker on the receiver's side deals damage, passes Value percent of that damage to
 * ChangeHP for every living member of the attacker's team, and shows the amount as an absorb heal
 * on the receiver.
 */
using System.Collections.Generic;

public class cAdditive383 : cAdditiveDamaged
{
	public cAdditive383()
	{

	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, long damage )
	{
		if( AdditiveReceiver.IsEnemy != attacker.IsEnemy ){ return false; }
		if( damage <= 0 ) return false;
		if( AdditiveReceiver.IsDead ) return false;
		if( AdditiveReceiver.IsCanNotHeal ) return false;
		
		
		long last_dmg = (long)( damage * Value * 0.01f );
		
		
		cTeamInfo team = attacker.Team;
		List<cHeroInfo> hero_list = team.GetHeroListWithAlive();
		for( int i=0; i<hero_list.Count; i++ )
		{
			long dmg = last_dmg;
			cAdditive389 add = hero_list[i].HeroAdditiveManager.GetAdditive<cAdditive389>();
			if( add != null )
			{
				// Members carrying cAdditive389 have the amount cut by that additive's Value
				// percent: 1000 damage at Value 30 gives 300, and a cAdditive389 with Value 50
				// leaves 150.
				dmg = last_dmg - (long)(last_dmg * add.Value * 0.01f);
			}
			hero_list[i].status.ChangeHP( dmg, false, false, false );
		}
		
		cBattleView view = cBattleView.ViewInstance;
		if( view != null ) view.AddAbsorbeHeal( AdditiveReceiver, last_dmg  );
		
		return true;
	}
}

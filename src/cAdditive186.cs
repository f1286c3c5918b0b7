/*
 * When the receiver dies, deals Value percent of its PHYSICS_ATTACK to one living hero of the
 * opposing team; it scans every grid cell for candidates, then picks one index with
 * cBattleRandom.AdditiveRange.
 */
using System.Collections.Generic;

public class cAdditive186 : cAdditiveDead
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target, int dead_index)
	{
		if (AdditiveReceiver != target) return false;
		if (!target.IsDead) return false;

		// Truncated to int: PHYSICS_ATTACK 850 with Value 20 gives 170.
		int physics_attack = (int)(target.status.PHYSICS_ATTACK * Value * 0.01f);

		cTeamInfo targetTeam;
		if (target.IsEnemy)
			targetTeam = target.Core.UserTeam;
		else
			targetTeam = target.Core.EnemyTeam;

		List<cHeroInfo> hero_list = new List<cHeroInfo>();
		for (int i = 0; i < LocalDefine.BattlePositionSize.y; i++)
		{
			for (int j = 0; j < LocalDefine.BattlePositionSize.x; j++)
			{
				cHeroInfo hero = targetTeam.GetHero(j, i);
				if (hero == null) continue;
				if (hero.IsDead) continue;
				if (target.IsEnemy == hero.IsEnemy) continue;
				hero_list.Add(hero);
			}
		}
		// With no living opponents, nothing is hit and false is returned.
		if (hero_list.Count == 0) return false;
		int random = cBattleRandom.AdditiveRange(this, 0, hero_list.Count);
		hero_list[random].DoDamage(physics_attack, false, false);
		return true;
	}
}

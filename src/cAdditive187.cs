/*
 * When the receiver dies, deals Value percent of its PHYSICS_ATTACK to every living opponent on
 * one randomly chosen y index of the opposing team's grid.
 */
using System.Collections.Generic;

public class cAdditive187 : cAdditiveDead
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target, int dead_index)
	{
		if (AdditiveReceiver != target) return false;
		if (!target.IsDead) return false;

		int physics_attack = (int)(target.status.PHYSICS_ATTACK * Value * 0.01f);

		cTeamInfo targetTeam;
		if (target.IsEnemy)
			targetTeam = target.Core.UserTeam;
		else
			targetTeam = target.Core.EnemyTeam;

		List<cHeroInfo> hero_list = new List<cHeroInfo>();
		// Re-rolls the y index up to 10 times until one holds a living opponent; if all ten tries
		// come up empty, nothing is damaged but true is still returned.
		for (int i = 0; hero_list.Count == 0 && i < 10; i++)
		{
			int x = cBattleRandom.AdditiveRange(this, 0, LocalDefine.BattlePositionSize.y);
			for (int j = 0; j < LocalDefine.BattlePositionSize.x; j++)
			{
				cHeroInfo hero = targetTeam.GetHero(j, x);
				if (hero == null) continue;
				if (hero.IsDead) continue;
				if (target.IsEnemy == hero.IsEnemy) continue;
				hero_list.Add(hero);
			}
		}
		for (int i = 0; i < hero_list.Count; i++)
			hero_list[i].DoDamage(physics_attack, false, false);
		return true;
	}
}

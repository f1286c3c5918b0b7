/*
 * When the receiver dies, picks a random y index of the opposing team's grid that holds living
 * opponents and adds the additive named by target_additive_info_no to each of them.
 */
using System.Collections.Generic;

public class cAdditive188 : cAdditiveDead
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target, int dead_index)
	{
		if (AdditiveReceiver != target) return false;
		if (!target.IsDead) return false;

		cTeamInfo targetTeam;
		if (target.IsEnemy)
			targetTeam = target.Core.UserTeam;
		else
			targetTeam = target.Core.EnemyTeam;

		List<cHeroInfo> hero_list = new List<cHeroInfo>();
		// Up to 10 random y indices are tried; the loop stops at the first one that yields a
		// living opponent, and an empty result still returns true.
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

		cBattleCoreBase battleCore = AdditiveReceiver.Core;
		DataFormAdditiveInfo addInfo = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
		for (int i = 0; i < hero_list.Count; i++)
			battleCore.AdditiveManager.Add(hero_list[i], cAdditiveFactory.GetAdditive(addInfo.additive_info_no, addInfo.chance, addInfo.rate, addInfo.value, addInfo.turn, null, hero_list[i], true, AdditiveLevel));
		return true;
	}
}

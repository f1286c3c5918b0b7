/// <summary>
/// When the receiver dies, scans every cell of the opposing team's grid and adds the additive named
/// by target_additive_info_no to each living opponent, passing null as the attacker argument. It
/// returns true once the receiver is dead, even when no opponent is found.
/// </summary>
public class cAdditive189 : cAdditiveDead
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

		DataFormAdditiveInfo addInfo = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
		for (int i = 0; i < LocalDefine.BattlePositionSize.y; i++)
		{
			for (int j = 0; j < LocalDefine.BattlePositionSize.x; j++)
			{
				cHeroInfo hero = targetTeam.GetHero(j, i);
				if (hero == null) continue;
				if (hero.IsDead) continue;
				if (target.IsEnemy == hero.IsEnemy) continue;

				hero.Core.AdditiveManager.Add(hero, cAdditiveFactory.GetAdditive(addInfo.additive_info_no, addInfo.chance, addInfo.rate, addInfo.value, addInfo.turn, null, hero, true, AdditiveLevel));
			}
		}
		return true;
	}
}

/// <summary>
/// [66]背水の陣
/// </summary>
public	class cAdditive66 : cAdditiveTargettingBefore
{
	protected override bool	run (cHeroInfo attacker, System.Collections.Generic.List<cHeroInfo> heroList, cBattleSkill skill)
	{
		if (AdditiveReceiver != attacker) {
			return false;
		}

		// Before targeting, Value is added to the holder's aggro for every column of the last row,
		// so heroes in that row become likelier targets.
		for (int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
			attacker.status.TempStatus.AGGRO[x, LocalDefine.BattlePositionSize.y - 1] += Value;
		}
		return true;
	}
}

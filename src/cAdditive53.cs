/// <summary>
/// [53]出血状態の敵へのヘイトをValue上げる
/// </summary>
public	class cAdditive53 : cAdditiveTargettingBefore
{
	/// <summary>
	/// Before the holder chooses targets, Value is added to its aggro for the grid cell of each
	/// hero in heroList whose IsBleed is set.
	/// </summary>
	protected override bool	run (cHeroInfo attacker, System.Collections.Generic.List<cHeroInfo> heroList, cBattleSkill skill)
	{
		// 対象が自分じゃなかったら処理しない
		if (AdditiveReceiver != attacker) {
			return false;
		}
		
		cHeroInfo h = null;
		
		for (int i = 0; i < heroList.Count; ++i) {
			h = heroList[i];
			if (h.IsBleed == true ) {
				attacker.status.TempStatus.AGGRO[h.position.x, h.position.y] += Value;
			}
		}
		return true;
	}
}

/// <summary>
/// [50]自身がダメージを受けた時、ダメージの(ValueX)％分を他の味方キャラのHPに加える
/// </summary>
public	class cAdditive50 : cAdditiveDamaged
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, long damage)
	{
		if (AdditiveReceiver != target) {
			return false;
		}
		if(damage <= 0) {
			return false;
		}
		
		// For example, 1000 damage taken with Value 10 heals every other living teammate by 100.
		long	dmg = (long)(damage * Value * 0.01f);
		
		var heroList = target.Team.GetHeroList();
		
		for( int i = 0; i < heroList.Count; ++i ) {
			cHeroInfo h = heroList[i];
			
			// The damaged holder, dead heroes and null slots are skipped.
			if( h == null || h == target || h.IsDead ) {
				continue;
			}
			
			h.status.ChangeHP(dmg, true, false, true);
		}
		return true;
	}
}

/// <summary>
/// [67]自身がダメージを受けた時、自身へのダメージの(ValueX)%を攻撃者に与える
/// </summary>

public	class cAdditive67 : cAdditiveDamaged
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, long damage)
	{
		if (AdditiveReceiver != target) {
			return false;
		}
		if (damage <= 0) {
			return false;
		}
		
		// If the attacker carries cAdditive90, its Value percent is the chance to block the
		// reflection, shown as Immune outside simulations.
		cAdditive90	p = attacker.HeroAdditiveManager.GetAdditive<cAdditive90>();
		if (p != null) {
			if (p.Value > cBattleRandom.AdditiveRange(this, 0, 100)) {
				if(!GlobalData.Instance.IsSimulateBattle) {
					cUIAdditiveUI	addUI = cUIAdditiveUI.Make();
					addUI.SetData(attacker, cDamageInfo.EType.Immune);
					addUI.Run();
				}
				return false;
			}
		}

		// For example, 800 damage taken with Value 25 deals 200 to the attacker, credited to the
		// holder. Unlike cAdditive45, no death animation is played here.
		long	damage2 = (long)(damage * Value * 0.01f);
		attacker.status.ChangeHPWithAttacker( AdditiveReceiver, -damage2, true, false, true );
		return true;
	}
}

/// <summary>
/// [45]自身がダメージを受けた時、自身へのダメージの(ValueX)%を攻撃者に与える
/// </summary>
public	class cAdditive45 : cAdditiveDamaged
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
		// reflection. A blocked reflection shows Immune outside simulations.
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

		// For example, 1000 damage taken with Value 30 sends 300 back to the attacker, credited to
		// the holder.
		long	damage2 = (long)(damage * Value * 0.01f);
		attacker.status.ChangeHPWithAttacker( AdditiveReceiver, -damage2, true, false, true );
		
		// Simulated battles stop here, so only real battles play the death animation below.
		if (GlobalData.Instance.IsSimulateBattle) {
			return true;
		}
		// Checks whether the attacker is dead and plays the death animation
		// only outside simulated battles.
		if (attacker.IsDead) {
			cActor	actor = attacker.ActorManager.GetActor(attacker);
			if(actor != null) {
				actor.Die(true, true, 0F);
			}
		}
		

		return true;
	}
}

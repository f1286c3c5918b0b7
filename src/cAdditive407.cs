/// <summary>
/// [407]攻撃を受けるとただちにその攻撃がダメージ数値になり、回避や防御で軽減されなくなる
/// </summary>
public	class cAdditive407 : cAdditiveDamageCalcAfter
{
	protected override bool run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		// A target carrying cAdditive90 is skipped entirely, so no HP is lost.
		cAdditive90	p = target.HeroAdditiveManager.GetAdditive<cAdditive90>();
		if (p != null) {
			return false;
		}

		long	damage = Value;
		// Value is applied directly as HP loss and credited to AdditiveReceiver, with no defence
		// or evasion step in between.
		target.status.ChangeHPWithAttacker(AdditiveReceiver, -damage, true, false, true);

		// When HP has hit zero but the state is not yet Dead, the DeadBefore effects run first.
		// IsDead is then checked again, so one of those effects restoring HP (as cAdditive47 does)
		// cancels the death.
		if (target.IsDead && target.State != cHeroInfo.EHeroState.Dead) {
			if(GlobalData.Instance.BattleController != null && GlobalData.Instance.BattleController.Core != null) {
				GlobalData.Instance.BattleController.Core.AdditiveManager.Run (cAdditiveManager.ECondition.DeadBefore, target);
			}
			if (target.IsDead) {
				cBattleCoreBase.Dead (attacker, target, 0);
			}
		}
		return true;
	}
}

/// <summary>
/// [409]与えられる光属性ダメージを(ValueX)%減らす
/// </summary>
public	class cAdditive409 : cAdditiveDamageCalcAfter
{
	protected override bool run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		// This applies only when the holder is the one being hit, by an opponent using the Light
		// battle type.
		if (target != AdditiveReceiver) {
			return false;
		}
		if (attacker.IsEnemy == AdditiveReceiver.IsEnemy) {
			return false;
		}
		if(attacker.BattleType != cBattleType.EBattleType.Light) {
			return false;
		}
		
		// Value is a percent. For example, Value 30 gives a reduction of 0.3 that is recorded
		// against this attacker.
		target.status.TempStatus.SetDamageReduction(attacker, Value * 0.01f);
		return true;
	}
}

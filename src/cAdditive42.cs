/// <summary>
/// [42]与えたダメージの(ValueX)%を吸収する
/// </summary>
public class cAdditive42 : cAdditiveDamaged
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, long damage)
	{
		// This heals only the holder, and only when it was the attacker and dealt positive damage.
		if (AdditiveReceiver != attacker) {
			return false;
		}
		if (damage <= 0) {
			return false;
		}
		if (attacker.IsDead) {
			return false;
		}
		// 回復不能状態
		if (attacker.IsCanNotHeal) {
			return false;
		}

		float	p = 1f;

		// For example, 1000 damage with Value 20 gives 200 HP.
		long	addHP = (long)(damage * Value * 0.01f * p);	
		cAdditive389 Additive389 = attacker.HeroAdditiveManager.GetAdditive<cAdditive389>();
		if(Additive389 != null) {
			// A cAdditive389 on the attacker takes its own Value percent off the heal. With Value
			// 50, the 200 from the example drops to 100.
			addHP -= (long)(addHP * (Additive389.Value * 0.01f));
		}
		attacker.status.ChangeHP(addHP, false, false, false);
		
		//ステータス回復量を記録
		cBattleView battleView = cBattleView.ViewInstance;
		if (battleView != null){
			// The battle view records the final amount after that cut.
			battleView.AddAbsorbeHeal(attacker, addHP);
		}
		
		return true;
	}
}

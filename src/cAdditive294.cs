/// <summary>
/// Raises the damage the receiver deals to a target with IsFrozen set by Value percent, after that
/// damage has been calculated.
/// </summary>
public class cAdditive294 : cAdditiveDamageCalcAfter {

	public cAdditive294() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver != attacker) {
			return false;
		}

		if(target.IsFrozen) {
			long damage = target.status.TempStatus.GetDamage(attacker, true);
			// For example, Value 15 turns 1000 into 1150, and a negative result becomes zero.
			damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
			target.status.TempStatus.SetDamage(attacker, damage);
			return true;
		}
		
		return false;
	}
}

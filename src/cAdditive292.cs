/// <summary>
/// Raises the damage the receiver deals to a target with IsSight set by Value percent, after that
/// damage has been calculated.
/// </summary>
public class cAdditive292 : cAdditiveDamageCalcAfter {

	public cAdditive292() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver != attacker) {
			return false;
		}

		if(target.IsSight) {
			long damage = target.status.TempStatus.GetDamage(attacker, true);
			// For example, Value 25 turns 800 into 1000, and a negative result becomes zero.
			damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
			target.status.TempStatus.SetDamage(attacker, damage);
			return true;
		}
		
		return false;
	}
}

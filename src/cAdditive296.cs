/// <summary>
/// Raises the damage the receiver deals to a target with IsCurse set by Value percent, after that
/// damage has been calculated.
/// </summary>
public class cAdditive296 : cAdditiveDamageCalcAfter {

	public cAdditive296() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver != attacker) {
			return false;
		}

		if(target.IsCurse) {
			long damage = target.status.TempStatus.GetDamage(attacker, true);
			// For example, Value 50 turns 200 into 300, and a negative result becomes zero.
			damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
			target.status.TempStatus.SetDamage(attacker, damage);
			return true;
		}
		
		return false;
	}
}

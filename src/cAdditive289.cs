/// <summary>
/// Raises the damage the receiver deals to a target with IsBleed set by Value percent, after that
/// damage has been calculated.
/// </summary>
public class cAdditive289 : cAdditiveDamageCalcAfter {

	public cAdditive289() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver != attacker) {
			return false;
		}

		if(target.IsBleed) {
			long damage = target.status.TempStatus.GetDamage(attacker, true);
			// For example, Value 50 turns 400 into 600, and a Value below -100 floors the result
			// at zero.
			damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
			target.status.TempStatus.SetDamage(attacker, damage);
			return true;
		}
		
		return false;
	}
}

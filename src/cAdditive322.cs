/// <summary>
/// Raises the damage the receiver deals to targets of the Fire battle type by Value percent, after
/// that damage has been calculated.
/// </summary>
public class cAdditive322 : cAdditiveDamageCalcAfter {

	public cAdditive322() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver != attacker) {
			return false;
		}

		if(target.BattleType == cBattleType.EBattleType.Fire) {
			long damage  = target.status.TempStatus.GetDamage(attacker, true);
			// Negative damage is not scaled.
			if(damage < 0) {
				return false;
			}
			// For example, Value 20 turns 700 into 840.
			damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
			target.status.TempStatus.SetDamage(attacker, damage);
			return true;
		}

		return false;
	}
}

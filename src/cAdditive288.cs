/// <summary>
/// Raises the damage the receiver deals to a target with IsStun set by Value percent, applied after
/// that damage has been calculated.
/// </summary>
public class cAdditive288 : cAdditiveDamageCalcAfter {

	public cAdditive288() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver != attacker) {
			return false;
		}

		if(target.IsStun) {
			long damage = target.status.TempStatus.GetDamage(attacker, true);
			// For example, Value 20 turns 1000 into 1200, and the result is floored at zero.
			damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
			target.status.TempStatus.SetDamage(attacker, damage);
			return true;
		}
		
		return false;
	}
}

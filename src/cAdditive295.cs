/// <summary>
/// Raises the damage the receiver deals to a target with IsDisease set by Value percent, after that
/// damage has been calculated.
/// </summary>
public class cAdditive295 : cAdditiveDamageCalcAfter {

	public cAdditive295() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver != attacker) {
			return false;
		}

		if(target.IsDisease) {
			long damage = target.status.TempStatus.GetDamage(attacker, true);
			// For example, Value 20 turns 600 into 720, and a negative result becomes zero.
			damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
			target.status.TempStatus.SetDamage(attacker, damage);
			return true;
		}
		
		return false;
	}
}

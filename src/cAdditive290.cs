/// <summary>
/// Raises the damage the receiver deals to a target with IsParalyze set by Value percent, after
/// that damage has been calculated.
/// </summary>
public class cAdditive290 : cAdditiveDamageCalcAfter {

	public cAdditive290() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver != attacker) {
			return false;
		}

		if(target.IsParalyze) {
			long damage = target.status.TempStatus.GetDamage(attacker, true);
			// For example, Value 10 turns 1000 into 1100, and a large negative Value floors the
			// result at zero.
			damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
			target.status.TempStatus.SetDamage(attacker, damage);
			return true;
		}
		
		return false;
	}
}

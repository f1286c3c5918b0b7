/// <summary>
/// Cuts damage the receiver takes from another hero's enemy-targeted skills that are not normal
/// attacks by Value percent. Normal attacks pass unchanged.
/// </summary>
public class cAdditive302 : cAdditiveDamageCalcAfter {

	public cAdditive302() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver == attacker) {
			return false;
		}

		if(AdditiveReceiver != target) {
			return false;
		}

		if(skill.IsTargetAllie) {
			return false;
		}

		if(skill.IsNormalAttack) {
			return false;
		}

		// Value 25 passes 0.25 as the reduction for this attacker.
		target.status.TempStatus.SetDamageReduction(attacker, this.Value * 0.01f);
		return true;
    }
}

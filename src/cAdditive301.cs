/// <summary>
/// Cuts damage the receiver takes from another hero's normal attack by Value percent, through
/// SetDamageReduction. Ally-targeted skills are ignored.
/// </summary>
public class cAdditive301 : cAdditiveDamageCalcAfter {

	public cAdditive301() {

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
		
		if(!skill.IsNormalAttack) {
			return false;
		}

		// Value 30 passes 0.3 as the reduction for this attacker.
		target.status.TempStatus.SetDamageReduction(attacker, this.Value * 0.01f);
		return true;
    }
}

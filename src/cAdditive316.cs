/// <summary>
/// Cuts damage the receiver takes from another hero's Single-range, enemy-targeted skills that are
/// not normal attacks, by Value percent.
/// </summary>
public class cAdditive316 : cAdditiveDamageCalcAfter {

	public cAdditive316() {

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

		cBattleSkill.ESkillRange eRange = (cBattleSkill.ESkillRange)skill.GetSkillData().range;
		if(eRange != cBattleSkill.ESkillRange.Single) {
			return false;
		}

		// Value 40 passes 0.4 as the reduction for this attacker.
		target.status.TempStatus.SetDamageReduction(attacker, this.Value * 0.01f);
		return true;
	}
}

/// <summary>
/// Cuts damage the receiver takes from another hero's enemy-targeted skills that are not normal
/// attacks and whose range is not Single, by Value percent.
/// </summary>
public class cAdditive310 : cAdditiveDamageCalcAfter {

	public cAdditive310() {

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

		// The range comes from the skill data cast to ESkillRange, and only Single is excluded.
		cBattleSkill.ESkillRange eRange = (cBattleSkill.ESkillRange)skill.GetSkillData().range;
		if(eRange == cBattleSkill.ESkillRange.Single) {
			return false;
		}

		target.status.TempStatus.SetDamageReduction(attacker, this.Value * 0.01f);
		return true;
    }
}

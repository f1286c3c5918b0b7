/// <summary>
/// Before damage is calculated, adds Value percent to the receiver's temporary skill attack rate
/// when it uses a Single-range, enemy-targeted skill that is not a normal attack.
/// </summary>
public class cAdditive311 : cAdditiveDamageCalcBefore {

	public cAdditive311() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(AdditiveReceiver != attacker) {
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

		// Value 20 adds 0.2, and the addition lands in TempStatus rather than AdditiveStatus.
		AdditiveReceiver.status.TempStatus.SKILL_ATTACK_RATE += this.Value * 0.01f;
		return true;
    }
}

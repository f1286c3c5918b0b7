/*
 * Before targets are chosen, turns the receiver's single-target normal attack into a
 * Vertical-range attack, unless its temporary RANGE already holds something other than NONE.
 */
using System.Collections.Generic;

public class cAdditive148 : cAdditiveTargettingBefore
{
	protected override bool run(cHeroInfo attacker, List<cHeroInfo> heroList, cBattleSkill skill)
	{
		if (AdditiveReceiver != attacker) return false;
		if (!skill.IsNormalAttack) return false;
		if (attacker.status.TempStatus.RANGE != cBattleSkill.ESkillRange.NONE) return false;
		if (skill.SkillRange != cBattleSkill.ESkillRange.Single) return false;

		attacker.status.TempStatus.RANGE = cBattleSkill.ESkillRange.Vertical;
		return true;
	}
}

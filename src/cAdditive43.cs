/// <summary>
/// [43]通常攻撃の範囲が横(居る列にいるキャラを攻撃)になる
/// </summary>
public class cAdditive43 : cAdditiveTargettingBefore
{
	protected override bool	run (cHeroInfo attacker, System.Collections.Generic.List<cHeroInfo> heroList, cBattleSkill skill)
	{
		// 通常攻撃以外は処理しない
		if (skill.IsNormalAttack == false) {
			return false;
		}

		// Only single-target normal attacks are widened.
		if (skill.SkillRange != cBattleSkill.ESkillRange.Single) {
			return false;
		}
		// RANGE must still be NONE. If another effect has already changed the range this action,
		// that change is kept and this effect does nothing.
		if(attacker.status.TempStatus.RANGE != cBattleSkill.ESkillRange.NONE) {
			return false;
		}
		//攻撃範囲を変更する
		attacker.status.TempStatus.RANGE = cBattleSkill.ESkillRange.Horizontal;
		
		return true;

	}
}

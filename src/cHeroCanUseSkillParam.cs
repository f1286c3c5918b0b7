// Notice that the hero may (or may no longer) use skills.
public class cHeroCanUseSkillParam : cSubjectParam
{
	public bool CanUseSkill;

	public cHeroCanUseSkillParam(bool can_use_skill)
	{
		CanUseSkill = can_use_skill;
	}
}

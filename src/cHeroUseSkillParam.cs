// Notice that the hero used a skill.
public class cHeroUseSkillParam : cSubjectParam
{
	public cHeroSkill Skill;

	public cHeroUseSkillParam(cHeroSkill skill)
	{
		Skill = skill;
	}
}

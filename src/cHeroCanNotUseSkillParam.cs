// Notice that the hero tried a skill it cannot use now.
public class cHeroCanNotUseSkillParam : cSubjectParam
{
}

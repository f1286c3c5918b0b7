// Skill of a summoned fighter (lord summon command): a normal attack that strikes the whole enemy team.
public class cBattleSkillCustom : cBattleSkill
{
	public cBattleSkillCustom(cHeroInfo commander, cHeroSkill skill) : base(commander, skill)
	{
	}

	public override ESkillRange SkillRange { get { return ESkillRange.All; } }
}

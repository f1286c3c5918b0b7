/*
 * Defines the hero-and-skill pair that an auto-skill choice yields, and an abstract chooser whose
 * two public methods pass their arguments unchanged to subclass implementations: one searches a
 * whole team, the other a single given hero.
 */
using UnityEngine;

public class cAutoSkillData
{
    public cHeroInfo Hero;
    public cHeroSkill Skill;
}

public abstract class cAutoSkillAIBase
{
    protected abstract cAutoSkillData GetAutoSkillImpl(bool is_skill1, bool is_skill2);

    protected abstract cAutoSkillData GetAutoSkillWithSingleHeroImpl(cHeroInfo hero, bool is_skill1, bool is_skill2);

    public cAutoSkillData GetAutoSkill(bool is_skill1, bool is_skill2)
    {
        return GetAutoSkillImpl(is_skill1, is_skill2);
    }

    public cAutoSkillData GetAutoSkillWithSingleHero(cHeroInfo hero, bool is_skill1, bool is_skill2)
    {
        return GetAutoSkillWithSingleHeroImpl(hero, is_skill1, is_skill2);
    }
}

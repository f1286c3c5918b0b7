/*
 * Picks an auto skill at random. The team-wide call gathers living heroes that have a full SP or
 * BP gauge and at least one active skill, draws one of them through cBattleRandom.Range, and takes
 * that hero's configured auto skill. The single-hero call checks only the SP gauge and returns
 * null without touching the result object.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAutoSkillAIForRandom : cAutoSkillAIBase
{
    private cTeamInfo mTeam;
    
    /// <summary>
    /// One result object is reused by every call, so each non-null return is the same instance, and
    /// the next successful call overwrites it.
    /// </summary>
    private cAutoSkillData mData;

    public cAutoSkillAIForRandom(cTeamInfo team)
    {
        mTeam = team;
        mData = new cAutoSkillData();
    }

    protected override cAutoSkillData GetAutoSkillImpl(bool is_skill1, bool is_skill2)
    {
        List<cHeroInfo> hero_list = new List<cHeroInfo>();
        List<cHeroInfo> team_hero_list = mTeam.GetHeroListWithAlive();

        for (int i = 0; i < team_hero_list.Count; i++)
        {
            cHeroInfo hero = team_hero_list[i];
            if (!(hero.status.IsMaxSP || hero.status.IsMaxBP))
            {
                continue;
            }
            if (hero.skillManager.ActiveSkillCount <= 0)
            {
                continue;
            }
            hero_list.Add(hero);
        }
        if (hero_list.Count == 0)
        {
            return null;
        }

        mData.Hero = hero_list[cBattleRandom.Range(0, hero_list.Count)];
        mData.Skill = mData.Hero.skillManager.GetAutoSkill();
        return mData;
    }

    protected override cAutoSkillData GetAutoSkillWithSingleHeroImpl(cHeroInfo hero, bool is_skill1, bool is_skill2)
    {
        if (!hero.status.IsMaxSP)
        {
            return null;
        }

        // 指定されたヒーローの設定しているスキルを返す
        mData.Hero = hero;
        mData.Skill = hero.skillManager.GetAutoSkill();
        return mData;
    }
}

/*
 * Chooses an auto skill by scoring. For each eligible hero and allowed skill slot, it looks up the
 * skill's table row and routes it by AI type to the attack, buff or debuff rule list. It keeps the
 * highest score above DEFAULT_WEIGHT. A rule scores only when its range type, attribute and
 * live-target-count bucket match the skill. Its score is a random roll, plus a bonus roll when its
 * condition2 check, passed in as a delegate, holds against current team state. Both teams are
 * fixed at construction, and one result object is reused across calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class cAutoSkillAIForWeight : cAutoSkillAIBase
{
    /// <summary>
    /// Shared signature of the three condition2 checks, so the generic scorer can take whichever
    /// check fits its rule table. ai_condition2 is the rule's case number, and every check returns
    /// false for numbers it does not list.
    /// </summary>
    public delegate bool CheckCondition2Delegate(DataFormSkill skill_form, int ai_condition2);

    /// <summary>
    /// Score given to a null skill or to one with no table row; it lies well below the selection
    /// bar.
    /// </summary>
    private const int MIN_WEIGHT = -100;
    /// <summary>
    /// Used both as the score for AI type 0 and unlisted types and as the starting bar in the
    /// selectors. Selection needs a strictly greater score, so a skill scoring exactly 10 is never
    /// chosen.
    /// </summary>
    private const int DEFAULT_WEIGHT = 10;
    
    /// <summary>
    /// Own team: it supplies the heroes to score and is the target side for buff rules.
    /// </summary>
    private cTeamInfo mMyTeam;
    /// <summary>
    /// Opposing team: the target side for attack and debuff rules, and the count read by buff cases
    /// 8 to 10.
    /// </summary>
    private cTeamInfo mEnemyTeam;
    
    /// <summary>
    /// Each selector resets this object first, so an old choice never carries over, but a caller
    /// holding it sees it change on the next call.
    /// </summary>
    private cAutoSkillData mData;

    public cAutoSkillAIForWeight(cTeamInfo my_team, cTeamInfo enemy_team)
    {
        mMyTeam = my_team;
        mEnemyTeam = enemy_team;
        mData = new cAutoSkillData();
    }

    protected override cAutoSkillData GetAutoSkillImpl(bool is_skill1, bool is_skill2)
    {
        // 初期化
        mData.Hero = null;
        mData.Skill = null;

        //-----------------------
        //ターゲットはすべて、自分化、敵であることに注意すること
        //-----------------------

        // AIの重みがデフォルトのものは選ばない
        int max_weight = DEFAULT_WEIGHT;
        // Ties keep the earlier candidate, taking heroes in list order and slot 1 before slot 2.
        // Example: if hero A's slot 1 and hero B's slot 2 both score 15, A stays chosen.
        cHeroInfo max_weight_hero = null;
        cHeroSkill max_weight_skill = null;

        // Only heroes the team reports as controllable are scored. A slot is scored only when its
        // flag is set and its gauge is full: SP for slot 1, BP for slot 2.
        List<cHeroInfo> hero_list = mMyTeam.GetCanControllHeroList();
        foreach (var h in hero_list)
        {
            cHeroInfo hero = h;

            // MaxSP持っていなければ判定スルー
            if (is_skill1 && hero.status.IsMaxSP)
            {
                // スキル1を選択時
                cHeroSkill skill = hero.skillManager.GetActiveSkill(1);
                int w = GetWeight(skill);
                if (w > max_weight)
                {
                    max_weight_hero = hero;
                    max_weight_skill = skill;
                    max_weight = w;
                }
            }

            // MaxBP持っていなければ判定スルー
            if (is_skill2 && hero.status.IsMaxBP)
            {
                // スキル2を選択時
                cHeroSkill skill = hero.skillManager.GetActiveSkill(2);
                int w = GetWeight(skill);
                if (w > max_weight)
                {
                    max_weight_hero = hero;
                    max_weight_skill = skill;
                    max_weight = w;
                }
            }
        }

        // If nothing beat DEFAULT_WEIGHT, both fields are null, yet the object itself is still
        // returned, whereas the random chooser returns null in that case.
        mData.Hero = max_weight_hero;
        mData.Skill = max_weight_skill;
        return mData;
    }

    protected override cAutoSkillData GetAutoSkillWithSingleHeroImpl(cHeroInfo hero, bool is_skill1, bool is_skill2)
    {
        // 初期化
        mData.Hero = null;
        mData.Skill = null;

        // AIの重みがデフォルトのものは選ばない
        int max_weight = DEFAULT_WEIGHT;
        // Scores only the given hero, using the same gauges, flags, bar and tie rule as the
        // team-wide pass. This hero is not checked against the controllable list.
        cHeroSkill max_weight_skill = null;

        //-----------------------
        //ターゲットはすべて、自分化、敵であることに注意すること
        //-----------------------

        List<cHeroInfo> hero_list = mMyTeam.GetCanControllHeroList();

        // MaxSP持っていなければ判定スルー
        if (is_skill1 && hero.status.IsMaxSP)
        {
            // スキル1を選択時
            cHeroSkill skill = hero.skillManager.GetActiveSkill(1);
            int w = GetWeight(skill);
            if (w > max_weight)
            {
                mData.Hero = hero;
                mData.Skill = skill;
                max_weight = w;
            }
        }

        // MaxBP持っていなければ判定スルー
        if (is_skill2 && hero.status.IsMaxBP)
        {
            // スキル2を選択時
            cHeroSkill skill = hero.skillManager.GetActiveSkill(2);
            int w = GetWeight(skill);
            if (w > max_weight)
            {
                mData.Hero = hero;
                mData.Skill = skill;
                max_weight = w;
            }
        }

        // With no slot above the bar, Hero and Skill stay null from the reset.
        return mData;
    }

    /// <summary>
    /// スキルから重みを取得する
    /// </summary>
    private int GetWeight(cHeroSkill skill)
    {
        if (skill == null)
        {
            return MIN_WEIGHT;
        }

        // The row is looked up by skill number in the shared game data, and a missing row makes
        // the skill unusable.
        DataFormSkill skill_form = GameData.Instance.mSkills.Get(skill.SkillNo);
        if (skill_form == null)
        {
            return MIN_WEIGHT;
        }
        else if (skill_form.ai_type_no == 0)
        {
            return DEFAULT_WEIGHT;
        }

        // Types 1 to 3 select the rule table and the target team. Any other type scores
        // DEFAULT_WEIGHT, which never passes the selectors' bar.
        switch (skill_form.ai_type_no)
        {
            case 0:
                return DEFAULT_WEIGHT;
            case 1:
                return GetWeightWithAttack(skill_form);
            case 2:
                return GetWeightWithBuff(skill_form);
            case 3:
                return GetWeightWithDebuff(skill_form);
        }

        return DEFAULT_WEIGHT;
    }

    private int GetWeightWithAttack(DataFormSkill skill_form)
    {
        return GetWeight(skill_form, GameData.Instance.mAIAttack.GetList(), mEnemyTeam.GetHeroListWithAlive(), CheckCondition2WithAttack);
    }

    private int GetWeightWithBuff(DataFormSkill skill_form)
    {
        // Buff rules bucket the own team's live count, although some buff conditions read the
        // enemy team.
        return GetWeight(skill_form, GameData.Instance.mAIBuff.GetList(), mMyTeam.GetHeroListWithAlive(), CheckCondition2WithBuff);
    }

    private int GetWeightWithDebuff(DataFormSkill skill_form)
    {
        return GetWeight(skill_form, GameData.Instance.mAIDebuff.GetList(), mEnemyTeam.GetHeroListWithAlive(), CheckCondition2WithDebuff);
    }

    private int GetWeight(DataFormSkill skill_form, List<DataFormAIBase> ai_form_list, List<cHeroInfo> hero_list, CheckCondition2Delegate condition2_check_callback)
    {
        // Starting at int.MinValue means that when no rule matches, the result is int.MinValue,
        // far below any selection bar.
        int weight = int.MinValue;

        // Both match keys are computed once before the loop: the skill's range mapped to a rule
        // range type, and the bucket of live targets.
        int skill_range_type = GetAIRangeType(skill_form.range);
        // Example: three live targets give bucket 2, so only rules with ai_condition1 equal to 2
        // can score.
        int hero_count_for_belonging = GetAIContidion1(hero_list.Count);

        for (int i = 0; i < ai_form_list.Count; i++)
        {
            // 対象範囲が異なる場合はスルー
            if (ai_form_list[i].ai_range_type != skill_range_type)
            {
                continue;
            }

            // スキル属性が異なる場合はスルー
            if (ai_form_list[i].ai_attribute != skill_form.ai_attribute_no)
            {
                continue;
            }

            // 自分ヒーローの生存数を判定して、条件を確認する
            if (ai_form_list[i].ai_condition1 != hero_count_for_belonging)
            {
                continue;
            }

            // ここまでに現在の正しいスキル種別から、条件1（存在するターゲットヒーロ数）を満たしているパターンを确认する
            // 現在の接続条件と接続重み加算値から重みを計算

            // 接続重み固定値
            int now_weight = cBattleRandom.ActionRange(ai_form_list[i].ai_value1_min, ai_form_list[i].ai_value1_max + 1);
            // 接続条件２が満たされているとき、接続重み加算値を足して重みを計算
            if (condition2_check_callback(skill_form, ai_form_list[i].ai_condition2))
            {
                now_weight += cBattleRandom.ActionRange(ai_form_list[i].ai_value2_min, ai_form_list[i].ai_value2_max + 1);
            }

            // 現在の重みが大きかったら更新
            if (now_weight > weight)
            {
                weight = now_weight;
            }
        }

        return weight;
    }

    private int GetAIRangeType(int skill_range)
    {
        // Several range codes share one rule range type, so a rule for type 3 applies to skills
        // with range 4 or 5 alike. An unlisted code yields -1, which can match only a rule whose
        // range type is -1.
        switch (skill_range)
        {
            case 1:
                return 1;
            case 2: // ここに来るパターンは存在しないことを想定
            case 3: // ここに来るパターンは存在しないことを想定
                return 2;
            case 4:
                return 3;
            case 5:
                return 3;
            default:
                return -1;
        }
    }

    private int GetAIContidion1(int hero_count)
    {
        // Buckets a live count as 1 for one hero, 2 for two or three, and 3 for four or more. A
        // count of zero gives -1, so with no live targets only a rule whose condition1 is -1 can
        // match.
        if (hero_count == 1)
        {
            return 1;
        }
        else if (hero_count == 2 || hero_count == 3)
        {
            return 2;
        }
        else if (hero_count >= 4)
        {
            return 3;
        }

        return -1;
    }

    private bool CheckCondition2WithAttack(DataFormSkill skill_form, int ai_condition2)
    {
        // Case 1 holds only while every live enemy is above 50% HP, and also when none are alive.
        // Case 2 needs some enemy between 10% and 50% inclusive, and case 3 needs some enemy below
        // 10%. An enemy at exactly 10% satisfies case 2, not case 3.
        switch (ai_condition2)
        {
            case 1:
                List<cHeroInfo> enemy_list1 = mEnemyTeam.GetHeroListWithAlive();
                for (int i = 0; i < enemy_list1.Count; i++)
                {
                    // ターゲットのHPが半分以下だったら判定終了
                    if (enemy_list1[i].status.HP_PERCENT <= 50f)
                    {
                        return false;
                    }
                }

                return true;
            case 2:
                List<cHeroInfo> enemy_list2 = mEnemyTeam.GetHeroListWithAlive();
                for (int i = 0; i < enemy_list2.Count; i++)
                {
                    float hp_per = enemy_list2[i].status.HP_PERCENT;
                    if (hp_per >= 10f && hp_per <= 50f)
                    {
                        return true;
                    }
                }

                return false;
            case 3:
                List<cHeroInfo> enemy_list3 = mEnemyTeam.GetHeroListWithAlive();
                for (int i = 0; i < enemy_list3.Count; i++)
                {
                    float hp_per = enemy_list3[i].status.HP_PERCENT;
                    if (hp_per < 10f)
                    {
                        return true;
                    }
                }

                return false;
            default:
                return false;
        }
    }
    
    private bool CheckCondition2WithBuff(DataFormSkill skill_form, int ai_condition2)
    {
        // Own-team checks: case 1 needs every live ally above 60% HP (true when none are alive);
        // case 2 needs some ally between 50% and 85%; case 3 needs some ally below 50%. Cases 4
        // and 5 test for at least one or no dead ally, and cases 13 and 14 for some or no ally
        // with a debuff.
        switch (ai_condition2)
        {
            case 1:
                List<cHeroInfo> hero_list1 = mMyTeam.GetHeroListWithAlive();
                for (int i = 0; i < hero_list1.Count; i++)
                {
                    // ターゲットのHPが6割以下だったら判定終了
                    if (hero_list1[i].status.HP_PERCENT <= 60f)
                    {
                        return false;
                    }
                }

                return true;
            case 2:
                List<cHeroInfo> hero_list2 = mMyTeam.GetHeroListWithAlive();
                for (int i = 0; i < hero_list2.Count; i++)
                {
                    float hp_per = hero_list2[i].status.HP_PERCENT;
                    if (hp_per >= 50f && hp_per <= 85f)
                    {
                        return true;
                    }
                }

                return false;
            case 3:
                List<cHeroInfo> hero_list3 = mMyTeam.GetHeroListWithAlive();
                for (int i = 0; i < hero_list3.Count; i++)
                {
                    float hp_per = hero_list3[i].status.HP_PERCENT;
                    if (hp_per < 50f)
                    {
                        return true;
                    }
                }

                return false;
            case 4:
                List<cHeroInfo> hero_list4 = mMyTeam.GetHeroListWithDead();
                return hero_list4.Count > 0;
            case 5:
                List<cHeroInfo> hero_list5 = mMyTeam.GetHeroListWithDead();
                return hero_list5.Count == 0;
            case 6:
                List<cHeroInfo> hero_list6 = mMyTeam.GetHeroListWithAlive();
                // Cases 6 and 7 walk the skill's additive list, skip zero entries, and ask whether
                // any live ally already carries that additive number. Case 6 holds when no ally
                // does, and case 7 when at least one does.
                for (int i = 0; i < skill_form.additive_info_no.Length; i++)
                {
                    if (skill_form.additive_info_no[i] == 0)
                    {
                        continue;
                    }

                    DataFormAdditiveInfo additive_form = GameData.Instance.mAdditiveInfo.Get(skill_form.additive_info_no[i]);
                    for (int j = 0; j < hero_list6.Count; j++)
                    {
                        List<cAdditiveBase> additive_list = hero_list6[j].HeroAdditiveManager.GetAdditivesWithNo(additive_form.additive_no);
                        if (additive_list.Count > 0)
                        {
                            return false;
                        }
                    }
                }
                
                return true;
            case 7:
                List<cHeroInfo> hero_list7 = mMyTeam.GetHeroListWithAlive();
                for (int i = 0; i < skill_form.additive_info_no.Length; i++)
                {
                    if (skill_form.additive_info_no[i] == 0)
                    {
                        continue;
                    }

                    DataFormAdditiveInfo additive_form = GameData.Instance.mAdditiveInfo.Get(skill_form.additive_info_no[i]);
                    for (int j = 0; j < hero_list7.Count; j++)
                    {
                        List<cAdditiveBase> additive_list = hero_list7[j].HeroAdditiveManager.GetAdditivesWithNo(additive_form.additive_no);
                        if (additive_list.Count > 0)
                        {
                            return true;
                        }
                    }
                }

                return false;
            case 8:
                // Cases 8 to 10 bucket the live enemy count instead. Zero enemies, or more than
                // five, meet none of them, and cases 11 and 12 fall to the default false.
                List<cHeroInfo> enemy_list8 = mEnemyTeam.GetHeroListWithAlive();
                return enemy_list8.Count == 1;
            case 9:
                List<cHeroInfo> enemy_list9 = mEnemyTeam.GetHeroListWithAlive();
                return enemy_list9.Count >= 2 && enemy_list9.Count <= 3;
            case 10:
                List<cHeroInfo> enemy_list10 = mEnemyTeam.GetHeroListWithAlive();
                return enemy_list10.Count >= 4 && enemy_list10.Count <= 5;
            case 13:
                List<cHeroInfo> hero_list13 = mMyTeam.GetHeroListWithAlive();
                for (int i = 0; i < hero_list13.Count; i++)
                {
                    if (hero_list13[i].HeroAdditiveManager.DebuffCount > 0)
                    {
                        return true;
                    }
                }

                return false;
            case 14:
                List<cHeroInfo> hero_list14 = mMyTeam.GetHeroListWithAlive();
                for (int i = 0; i < hero_list14.Count; i++)
                {
                    if (hero_list14[i].HeroAdditiveManager.DebuffCount > 0)
                    {
                        return false;
                    }
                }

                return true;
            default:
                return false;
        }
    }

    private bool CheckCondition2WithDebuff(DataFormSkill skill_form, int ai_condition2)
    {
        // Cases 1 and 2 ask whether the enemy team reports any controllable hero. Case 3 holds if
        // some live enemy lacks a cAdditive78, and case 4 if all have one (true when none are
        // alive). Case 5 holds if some live enemy has a buff, and case 6 if none does.
        switch (ai_condition2)
        {
            case 1:
                List<cHeroInfo> hero_list1 = mEnemyTeam.GetCanControllHeroList();
                return hero_list1.Count > 0;
            case 2:
                List<cHeroInfo> hero_list2 = mEnemyTeam.GetCanControllHeroList();
                return hero_list2.Count == 0;
            case 3:
                List<cHeroInfo> hero_list3 = mEnemyTeam.GetHeroListWithAlive();
                for (int i = 0; i < hero_list3.Count; i++)
                {
                    // アドバンテージ付加を持ってなかったらヒット
                    cAdditive78 additive = hero_list3[i].HeroAdditiveManager.GetAdditive<cAdditive78>();
                    if (additive == null)
                    {
                        return true;
                    }
                }

                return false;
            case 4:
                List<cHeroInfo> hero_list4 = mEnemyTeam.GetHeroListWithAlive();
                for (int i = 0; i < hero_list4.Count; i++)
                {
                    // アドバンテージ付加を持ってなかったら除外
                    cAdditive78 additive = hero_list4[i].HeroAdditiveManager.GetAdditive<cAdditive78>();
                    if (additive == null)
                    {
                        return false;
                    }
                }

                return true;
            case 5:
                List<cHeroInfo> hero_list5 = mEnemyTeam.GetHeroListWithAlive();
                for (int i = 0; i < hero_list5.Count; i++)
                {
                    // 援護付加を保持していたらヒット
                    if (hero_list5[i].HeroAdditiveManager.BuffCount > 0)
                    {
                        return true;
                    }
                }

                return false;
            case 6:
                List<cHeroInfo> hero_list6 = mEnemyTeam.GetHeroListWithAlive();
                for (int i = 0; i < hero_list6.Count; i++)
                {
                    // 援護付加を保持していたら除外
                    if (hero_list6[i].HeroAdditiveManager.BuffCount > 0)
                    {
                        return false;
                    }
                }

                return true;
            default:
                return false;
        }
    }
}

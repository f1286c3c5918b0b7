/*
 * Works out which combo skills a party of heroes qualifies for and builds cComboSkill objects for
 * them. The static GetSkillList walks the whole combo-skill table, keeps each row whose hero
 * condition the party meets, keeps only the largest-count row per battle or tribe type, and
 * returns their skill numbers. MakeComboSkill turns such numbers back into rows, gathers the
 * heroes each row applies to and refills mPassiveSkill, which GetPassiveSkillList hands out as the
 * same list. GetHeroUniqueSkill returns matching unique-number rows without any reduction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cComboSkillList
{
    cBattleCoreBase mCore;

    /// <summary>
    /// Rebuilt from scratch by each MakeComboSkill call; GetPassiveSkillList returns this instance
    /// itself, so a caller holding it sees later rebuilds.
    /// </summary>
    public List<cComboSkill> mPassiveSkill;
    public cComboSkillList(cBattleCoreBase core)
    {
        mCore = core;
        mPassiveSkill = new List<cComboSkill>();
    }
    
    #region Static Function
    /// <summary>
    /// Rows are checked in table order. Example: three heroes of battle type 1 and rows A (type 1,
    /// count 2) then B (type 1, count 3) both match; A is added, then B replaces it because 2 &lt;
    /// 3, so only B's skill number is returned. Had B come first, A would be dropped. Of two rows
    /// with equal count, the earlier one is kept.
    /// </summary>
    public static int[] GetSkillList(List<cHeroInfo> heroList)
    {
        int size = GameData.Instance.mComboSkill.Count;
        List<DataFormComboSkill> comboSkillList = GameData.Instance.mComboSkill.GetList();

        List<DataFormComboSkill> comboSkill = new List<DataFormComboSkill>();

        DataFormComboSkill ret = null;
        for (int i = 0; i < size; ++i)
        {
            ret = null;
            DataFormComboSkill candidate = comboSkillList[i];

            // A row needing more heroes than the party holds can't match, so it is skipped before
            // any comparison.
            if (candidate.combo_count > heroList.Count) continue;

            // Rows of any other trigger kind leave ret null and are never returned.
            switch (candidate.type)
            {
                case (int)cBattleSkill.ESkillTriggerKind.ComboByUniqueNumber:
                    if (IsHeroUniqueNumber(heroList, candidate))
                        ret = candidate;
                    break;
                case (int)cBattleSkill.ESkillTriggerKind.ComboByBattleType:
                    if (IsHeroBattleType(heroList, candidate))
                        ret = candidate;
                    break;
                case (int)cBattleSkill.ESkillTriggerKind.ComboByTribeType:
                    if (IsHeroTribeType(heroList, candidate))
                        ret = candidate;
                    break;
            }

            if (ret != null)
            {
                // For battle-type and tribe-type rows combo_hero1_no holds the type value, so a
                // row with the same kind and value as one already kept is another tier of the same
                // bonus, and only the higher combo_count survives. Unique-number rows are all
                // kept.
                if (ret.type == (int)cBattleSkill.ESkillTriggerKind.ComboByBattleType || ret.type == (int)cBattleSkill.ESkillTriggerKind.ComboByTribeType)
                {
                    for (int j = 0; j < comboSkill.Count; ++j)
                    {
                        if (comboSkill[j].type == ret.type && comboSkill[j].combo_hero1_no == ret.combo_hero1_no)
                        {
                            if (comboSkill[j].combo_count < ret.combo_count)
                            {
                                comboSkill[j] = ret;
                            }
                            // Cleared whether or not it replaced the kept row, so the later row is
                            // never appended as a second entry.
                            ret = null;
                            break;
                        }
                    }
                }
                if (ret != null)
                    comboSkill.Add(ret);
            }
        }

        List<int> ret1 = new List<int>();
        for (int i = 0; i < comboSkill.Count; ++i)
            ret1.Add(comboSkill[i].skillInfoNo);

        return ret1.ToArray();
    }

    /// <summary>
    /// Matches unique-number rows the same way GetSkillList does but returns the rows themselves,
    /// in table order, with no per-type reduction.
    /// </summary>
    public static List<DataFormComboSkill> GetHeroUniqueSkill(List<cHeroInfo> heroList)
    {
        int size = GameData.Instance.mComboSkill.Count;
        List<DataFormComboSkill> comboSkillList = GameData.Instance.mComboSkill.GetList();

        List<DataFormComboSkill> comboSkill = new List<DataFormComboSkill>();

        for (int i = 0; i < size; ++i)
        {
            DataFormComboSkill candidate = comboSkillList[i];

            if (candidate.combo_count > heroList.Count) continue;

            switch (candidate.type)
            {
                case (int)cBattleSkill.ESkillTriggerKind.ComboByUniqueNumber:
                    if (IsHeroUniqueNumber(heroList, candidate))
                        comboSkill.Add(candidate);
                    break;
                default:
                    break;
            }
        }

        return comboSkill;
    }
    
    
    /// <summary>
    /// Party duplicates collapse to distinct heroInfoNo values first. Example: party heroInfoNo 10,
    /// 20, 30 and a row with combo_count 2, combo_hero1_no 20, combo_hero2_no 30 matches; with
    /// combo_hero2_no 40 it does not. Slots beyond combo_count are ignored.
    /// </summary>
    static bool IsHeroUniqueNumber(List<cHeroInfo> heroList, DataFormComboSkill comboSkillData)
    {
        List<int> heroInfoNos = new List<int>();
        for (int i = 0; i < heroList.Count; ++i)
        {
            if (!heroInfoNos.Contains(heroList[i].hero_data.heroInfoNo))
                heroInfoNos.Add(heroList[i].hero_data.heroInfoNo);
        }

        return CompareHero(heroInfoNos, comboSkillData.combo_count, comboSkillData.combo_hero1_no, comboSkillData.combo_hero2_no, comboSkillData.combo_hero3_no, comboSkillData.combo_hero4_no, comboSkillData.combo_hero5_no, comboSkillData.combo_hero6_no);
    }

    /// <summary>
    /// A row with combo_count 3 needs at least three heroes whose BattleType equals combo_hero1_no;
    /// extra heroes of that type don't hurt.
    /// </summary>
    static bool IsHeroBattleType(List<cHeroInfo> heroList, DataFormComboSkill comboSkillData)
    {
        int matchCount = 0;
        for (int h = 0; h < heroList.Count; ++h)
        {
            if ((int)heroList[h].BattleType == comboSkillData.combo_hero1_no)
            {
                ++matchCount;
            }
        }

        return comboSkillData.combo_count <= matchCount;
    }

    /// <summary>
    /// Same counting rule as IsHeroBattleType, applied to TribeType.
    /// </summary>
    static bool IsHeroTribeType(List<cHeroInfo> heroList, DataFormComboSkill comboSkillData)
    {
        int matchCount = 0;
        for (int h = 0; h < heroList.Count; ++h)
        {
            if ((int)heroList[h].TribeType == comboSkillData.combo_hero1_no)
            {
                ++matchCount;
            }
        }

        return comboSkillData.combo_count <= matchCount;
    }

    /// <summary>
    /// Only the first count numbers are checked, so count 0 returns true for any party.
    /// </summary>
    static bool CompareHero(List<int> HeroInfoNos, int count, params int[] heroNos)
    {
        for (int i = 0; i < count; ++i)
        {
            if (!ContainHero(heroNos[i], HeroInfoNos))
                return false;
        }

        return true;
    }

    static bool ContainHero(int heroNo, List<int> characterNos)
    {
        for (int i = 0; i < characterNos.Count; i++)
        {
            if (heroNo == characterNos[i])
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    public void Clear()
    {
        mPassiveSkill.Clear();
    }

    /// <summary>
    /// Expects numbers like those GetSkillList returns. Unlike GetSkillList, heroes for a
    /// unique-number row are matched against all six slots by either character_no or heroInfoNo,
    /// and battle or tribe rows take every hero of the type, not just combo_count of them.
    /// </summary>
    public void MakeComboSkill(List<cHeroInfo> heroList, int[] comboSkills)
    {
        Clear();

        DataFormComboSkill comboSkill;
        for (int i = 0; i < comboSkills.Length; ++i)
        {
            comboSkill = cDataUtil.GetComboSkill(comboSkills[i]);

            List<cHeroInfo> heroList1 = null;
            
            switch (comboSkill.type)
            {
                case (int)cBattleSkill.ESkillTriggerKind.ComboByUniqueNumber:
                    heroList1 = GetHeroByCharacterNumbers(heroList, comboSkill.combo_hero1_no, comboSkill.combo_hero2_no, comboSkill.combo_hero3_no, comboSkill.combo_hero4_no, comboSkill.combo_hero5_no, comboSkill.combo_hero6_no);
                    break;
                case (int)cBattleSkill.ESkillTriggerKind.ComboByBattleType:
                    heroList1 = GetHeroByBattleType(heroList, comboSkill.combo_hero1_no);
                    break;
                case (int)cBattleSkill.ESkillTriggerKind.ComboByTribeType:
                    heroList1 = GetHeroByTribeType(heroList, comboSkill.combo_hero1_no);
                    break;
            }

            // Only a trigger kind outside the three leaves this null; an empty match list is still
            // wrapped and added.
            if (heroList1 == null)
                continue;

            mPassiveSkill.Add(new cComboSkill(mCore, comboSkill, heroList1));
        }
    }

    /// <summary>
    /// Keeps party order and adds each hero at most once, however many numbers it matches.
    /// </summary>
    public List<cHeroInfo> GetHeroByCharacterNumbers(List<cHeroInfo> heroList, params int[] characterNos)
    {
        List<cHeroInfo> ret = new List<cHeroInfo>();
        cHeroInfo h;
        for (int i = 0; i < heroList.Count; i++)
        {
            h = heroList[i];
            if (ContainHeroByCharacterNo(h, characterNos))
            {
                ret.Add(h);
            }
        }

        return ret;
    }

    public List<cHeroInfo> GetHeroByBattleType(List<cHeroInfo> heroList, int battleType)
    {
        List<cHeroInfo> ret = new List<cHeroInfo>();

        for (int i = 0; i < heroList.Count; i++)
        {
            if ((int)heroList[i].BattleType == battleType)
            {
                ret.Add(heroList[i]);
            }
        }

        return ret;
    }

    public List<cHeroInfo> GetHeroByTribeType(List<cHeroInfo> heroList, int tribeType)
    {
        List<cHeroInfo> ret = new List<cHeroInfo>();

        for (int i = 0; i < heroList.Count; i++)
        {
            if ((int)heroList[i].TribeType == tribeType)
            {
                ret.Add(heroList[i]);
            }
        }

        return ret;
    }


    /// <summary>
    /// True as soon as any number equals the hero's character_no or its heroInfoNo, so one list can
    /// mix both kinds of number.
    /// </summary>
    public bool ContainHeroByCharacterNo(cHeroInfo hero, params int[] characterNos)
    {
        int characterNo = hero.hero_data.character_no;
        for (int i = 0; i < characterNos.Length; i++)
        {
            if (characterNo == characterNos[i])
            {
                return true;
            }

            if(hero.hero_data.heroInfoNo == characterNos[i])
            {
                return true;
            }
        }
        return false;
    }

    public List<cComboSkill> GetPassiveSkillList()
    {
        return mPassiveSkill;
    }
}

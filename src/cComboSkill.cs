/*
 * Pairs one combo-skill table row with the heroes chosen to take part in it, exposing the row's
 * skill number, type and animation name. IsContain checks membership with List.Contains, and
 * GetSkillInfoNo reads the row's per-hero skill number for one slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class cComboSkill
{
    cBattleCoreBase mCore;
    DataFormComboSkill mData;
    List<cHeroInfo> mHeroList;
    public cComboSkill(cBattleCoreBase core, DataFormComboSkill data, List<cHeroInfo> heroList)
    {
        mCore = core;
        mData = data;
        mHeroList = heroList;
    }

    public int ComboSkillInfoNo { get { return mData.skillInfoNo; } }
    public cBattleSkill.EType SkillType { get { return (cBattleSkill.EType)mData.skill_type; } }

    public List<cHeroInfo> HeroList { get { return mHeroList; } }
    public string ComboAnimatorName { get { return mData.combo_animation_name; } }

    public bool IsContain(cHeroInfo hero)
    {
        return mHeroList.Contains(hero);
    }

    /// <summary>
    /// Slot index 0 to 5 selects combo_hero1_skill_no through combo_hero6_skill_no, so index 2
    /// gives combo_hero3_skill_no; any other index, negative included, returns 0.
    /// </summary>
    public int GetSkillInfoNo(int index)
    {
        switch (index)
        {
            case 0:
                return mData.combo_hero1_skill_no;
            case 1:
                return mData.combo_hero2_skill_no;
            case 2:
                return mData.combo_hero3_skill_no;
            case 3:
                return mData.combo_hero4_skill_no;
            case 4:
                return mData.combo_hero5_skill_no;
            case 5:
                return mData.combo_hero6_skill_no;
        }
        return 0;
    }
}

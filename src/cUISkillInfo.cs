/*
 * Shows up to five skill icons, each with a tooltip that appears when its icon is pressed if that
 * slot has been filled. Slot 0 is the leader skill, slots 1–2 are active skills and slots 3–4 are
 * passive skills. The setSkill overloads fill one slot from raw text, a skill record or a combo
 * skill; the hero overload fills every tooltip text from the hero's skill table. mTooltipsEnabled
 * records which slots may show a tooltip. Each method that uses it first sizes it to mSprSkills if
 * it is null or empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUISkillInfo : MonoBehaviour
{
    private const int _dSKILL_TYPE_ACTIVE = 1;
    private const int _dSKILL_TYPE_PASSIVE = 2;
    private const int _dSKILL_TYPE_LEADER = 3;

    private const int _dTOOLTIP_LEADER = 0;
    private const int _dTOOLTIP_ACTIVE01 = 1;
    private const int _dTOOLTIP_ACTIVE02 = 2;
    private const int _dTOOLTIP_PASSIVE01 = 3;
    private const int _dTOOLTIP_PASSIVE02 = 4;

    /// <summary>
    /// Number of tooltips that Awake and the release handler hide; it counts from slot 0.
    /// </summary>
    public int mCount;

    public UISprite[] mSprSkills = new UISprite[5];
    public GameObject[] mTooltips = new GameObject[5];
    public UILabel[] mLblTooltips = new UILabel[5];
    public GameObject[] DockingEffect = new GameObject[5];

    /// <summary>
    /// One flag per slot; pressTooltip only shows tooltips whose flag is true.
    /// </summary>
    public bool[] mTooltipsEnabled = new bool[5];

    void Awake()
    {
        doReleaseTooltip();
    }

    private void initTooltipsEnabled()
    {
        // The array is recreated with mSprSkills' length, so every skill sprite has a matching
        // flag, all false.
        mTooltipsEnabled = new bool[mSprSkills.Length];
        for (int i = 0; i < mTooltipsEnabled.Length; i++)
        {
            mTooltipsEnabled[i] = false;
        }
    }

    public void setSkill(int idx, string icon, string desc)
    {
        mSprSkills[idx].spriteName = icon;
        mSprSkills[idx].gameObject.SetActive(true);
        mLblTooltips[idx].text = desc;
        if (mTooltipsEnabled == null || mTooltipsEnabled.Length == 0) initTooltipsEnabled();
        mTooltipsEnabled[idx] = true;
    }

    public void setSkill(int idx, DataFormSkill skill)
    {
        mSprSkills[idx].spriteName = skill.icon;
        mSprSkills[idx].gameObject.SetActive(true);
        // Tooltip text is "[name] " followed by the skill's level-1 description.
        mLblTooltips[idx].text = "[" + skill.name + "] " + skill.GetSkillDesc(1);
        if (mTooltipsEnabled == null || mTooltipsEnabled.Length == 0) initTooltipsEnabled();
        mTooltipsEnabled[idx] = true;
    }

    public void setSkill(int idx, DataFormComboSkill comboSkill)
    {
        mSprSkills[idx].spriteName = comboSkill.icon;
        mSprSkills[idx].gameObject.SetActive(true);
        mLblTooltips[idx].text = "[" + comboSkill.name + "] " + comboSkill.desc;
        if (mTooltipsEnabled == null || mTooltipsEnabled.Length == 0) initTooltipsEnabled();
        mTooltipsEnabled[idx] = true;
    }

    public void ShowDockingEffect(int index)
    {
        if (DockingEffect == null) return;
        if (DockingEffect[index] == null) return;
        // Turning the effect off and then on again means components that start on enable run again
        // even when the effect was already active.
        DockingEffect[index].SetActive(false);
        DockingEffect[index].SetActive(true);
    }

    /// <summary>
    /// Only tooltip texts and flags are set here; icons are left as they are, and idx plays no part
    /// in the result.
    /// </summary>
    public void setSkill(int idx, cHeroInfo _hero)
    {
        List<DataFormHeroSkill> list = GameData.Instance.mHeroSkills.Gets(_hero.hero_info_no);
        DataSkill skills = GameData.Instance.mSkills;
        List<DataFormSkill> actives = new List<DataFormSkill>();
        List<DataFormSkill> passives = new List<DataFormSkill>();
        DataFormSkill leader = null;
        DataFormSkill skill = null;

        if (mTooltipsEnabled == null || mTooltipsEnabled.Length == 0) initTooltipsEnabled();

        for (int i = 0; i < list.Count; i++)
        {
            skill = skills.Get(list[i].skillInfoNo);
            // Skills are sorted by type: one leader (a later one replaces an earlier one), and
            // actives and passives in table order.
            if (skill.type == _dSKILL_TYPE_LEADER)
            {
                leader = skill;
            }
            else if (skill.type == _dSKILL_TYPE_ACTIVE)
            {
                actives.Add(skill);
            }
            else if (skill.type == _dSKILL_TYPE_PASSIVE)
            {
                passives.Add(skill);
            }
        }

        if (leader != null)
        {
            mLblTooltips[_dTOOLTIP_LEADER].text = leader.GetSkillDesc(1);
            mTooltipsEnabled[_dTOOLTIP_LEADER] = true;
        }

        for (int i = 0; i < actives.Count; i++)
        {
            // Skill levels map by index: active i reads mSkillLevel[i] and passive i reads
            // mSkillLevel[2 + i]. For example, the second passive goes to slot 4 with level index
            // 3.
            mLblTooltips[_dTOOLTIP_ACTIVE01 + i].text = actives[i].GetSkillDesc(_hero.mSkillLevel[_dTOOLTIP_ACTIVE01 - 1 + i]);
            mTooltipsEnabled[_dTOOLTIP_ACTIVE01 + i] = true;
        }

        for (int i = 0; i < passives.Count; i++)
        {
            mLblTooltips[_dTOOLTIP_PASSIVE01 + i].text = passives[i].GetSkillDesc(_hero.mSkillLevel[_dTOOLTIP_PASSIVE01 - 1 + i]);
            mTooltipsEnabled[_dTOOLTIP_PASSIVE01 + i] = true;
        }
    }

    public void removeSkill(int idx)
    {
        mSprSkills[idx].gameObject.SetActive(false);
        if (mTooltipsEnabled == null || mTooltipsEnabled.Length == 0) initTooltipsEnabled();
        // Hiding the icon also clears the flag, so pressing the empty slot shows no tooltip.
        mTooltipsEnabled[idx] = false;
    }


    /// <summary>
    /// The five press handlers each forward their fixed slot index to pressTooltip.
    /// </summary>
    private void doPressTooltip0()
    {
        pressTooltip(0);
    }

    private void doPressTooltip1()
    {
        pressTooltip(1);
    }

    private void doPressTooltip2()
    {
        pressTooltip(2);
    }

    private void doPressTooltip3()
    {
        pressTooltip(3);
    }

    private void doPressTooltip4()
    {
        pressTooltip(4);
    }

    private void pressTooltip(int idx)
    {
        if (mTooltipsEnabled == null || mTooltipsEnabled.Length == 0) initTooltipsEnabled();
        if (mTooltipsEnabled[idx])
        {
            mTooltips[idx].gameObject.SetActive(true);
        }
    }

    private void doReleaseTooltip()
    {
        for (int i = 0; i < mCount; i++)
        {
            mTooltips[i].gameObject.SetActive(false);
        }
    }
}

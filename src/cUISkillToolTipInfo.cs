/*
 * Fills a five-slot skill tooltip panel for one hero: slot 0 for the leader skill, slots 1–2 for
 * actives and 3–4 for passives, each with a title and description. SetData stores the hero and
 * rebuilds every slot from the game's skill tables. Slots the hero has no skill for get an "empty
 * skill" text. Pressing a slot shows its tooltip once a hero is set, and the release handler hides
 * all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUISkillToolTipInfo : MonoBehaviour
{
    private const int _dSKILL_TYPE_ACTIVE = 1;
    private const int _dSKILL_TYPE_PASSIVE = 2;
    private const int _dSKILL_TYPE_LEADER = 3;

    private const int _dTOOLTIP_LEADER = 0;
    private const int _dTOOLTIP_ACTIVE01 = 1;
    private const int _dTOOLTIP_ACTIVE02 = 2;
    private const int _dTOOLTIP_PASSIVE01 = 3;
    private const int _dTOOLTIP_PASSIVE02 = 4;

    public UISprite LeaderUI;
    public GameObject[] SkillRoots;
    public GameObject[] TooltipParents;
    public UILabel[] TooltipTitle;
    public UILabel[] Tooltip;

    private cHeroInfo mHeroInfo;

    /// <summary>
    /// Used only while building texts, to mark which slots got a real skill; it is cleared at the
    /// start of each SetToolTip.
    /// </summary>
    private bool[] TooltipsEnabled = new bool[5];

    void Awake()
    {
        LeaderUI.gameObject.SetActive(false);

        // All flags start false and every tooltip starts hidden until a hero is set and a slot is
        // pressed.
        for (int i = 0; i < TooltipsEnabled.Length; i++) TooltipsEnabled[i] = false;

        DoReleaseTooltip();
    }

    public void SetData(cHeroInfo hero_info)
    {
        mHeroInfo = hero_info;

        SetToolTip();
    }

    private void SetToolTip()
    {
        List<DataFormHeroSkill> list = GameData.Instance.mHeroSkills.Gets(mHeroInfo.hero_info_no);
        DataSkill skills = GameData.Instance.mSkills;
        List<DataFormSkill> actives = new List<DataFormSkill>();
        List<DataFormSkill> passives = new List<DataFormSkill>();
        DataFormSkill leader = null;
        DataFormSkill skill = null;

        for (int i = 0; i < TooltipsEnabled.Length; i++) TooltipsEnabled[i] = false;

        for (int i = 0; i < list.Count; i++)
        {
            skill = skills.Get(list[i].skillInfoNo);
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

        // The leader icon is shown only when the hero has a leader skill and is hidden otherwise,
        // so a previous hero's icon does not remain.
        if (leader != null)
        {
            if (LeaderUI != null)
            {
                LeaderUI.gameObject.SetActive(true);
                LeaderUI.spriteName = leader.icon;
            }
            TooltipTitle[_dTOOLTIP_LEADER].text = leader.name;
            Tooltip[_dTOOLTIP_LEADER].text = leader.GetSkillDesc(1);
            TooltipsEnabled[_dTOOLTIP_LEADER] = true;
        }
        else if (LeaderUI != null)
        {
            LeaderUI.gameObject.SetActive(false);
        }

        for (int i = 0; i < actives.Count; i++)
        {
            // Titles read "name Lv.N". Active i takes its level from mSkillLevel[i] and passive i
            // from mSkillLevel[i + 2], the same layout as the description below.
            TooltipTitle[_dTOOLTIP_ACTIVE01 + i].text = LocalDefine.GetConcatString(actives[i].name, " Lv.", mHeroInfo.mSkillLevel[i]);
            Tooltip[_dTOOLTIP_ACTIVE01 + i].text = actives[i].GetSkillDesc(mHeroInfo.mSkillLevel[i]);
            TooltipsEnabled[_dTOOLTIP_ACTIVE01 + i] = true;
        }

        for (int i = 0; i < passives.Count; i++)
        {
            TooltipTitle[_dTOOLTIP_PASSIVE01 + i].text = LocalDefine.GetConcatString(passives[i].name, " Lv.", mHeroInfo.mSkillLevel[i+2]);
            Tooltip[_dTOOLTIP_PASSIVE01 + i].text = passives[i].GetSkillDesc(mHeroInfo.mSkillLevel[i + 2]);
            TooltipsEnabled[_dTOOLTIP_PASSIVE01 + i] = true;
        }

        // Any slot left unfilled gets placeholder title and description texts, so pressing it
        // still shows a tooltip with readable content.
        for (int i = 0; i < TooltipsEnabled.Length; i++)
        {
            if (TooltipsEnabled[i]) continue;

            TooltipTitle[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL");
            Tooltip[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL_DESC");
        }
    }

    private void DoPressTooltip0()
    {
        PressTooltip(_dTOOLTIP_LEADER);
    }

    private void DoPressTooltip1()
    {
        PressTooltip(_dTOOLTIP_ACTIVE01);
    }

    private void DoPressTooltip2()
    {
        PressTooltip(_dTOOLTIP_ACTIVE02);
    }

    private void DoPressTooltip3()
    {
        PressTooltip(_dTOOLTIP_PASSIVE01);
    }

    private void DoPressTooltip4()
    {
        PressTooltip(_dTOOLTIP_PASSIVE02);
    }

    private void PressTooltip(int idx)
    {
        // Presses before SetData are ignored, because no texts have been built yet.
        if (mHeroInfo == null) return;

        TooltipParents[idx].SetActive(true);
    }

    private void DoReleaseTooltip()
    {
        for (int i = 0; i < TooltipParents.Length; i++)
        {
            TooltipParents[i].SetActive(false);
        }
    }
}

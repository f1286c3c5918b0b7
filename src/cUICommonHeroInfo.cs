/*
 * Hero detail popup. SetData stores the hero, UpdateUI fills the portrait, grade, level, enchant
 * and stats, and SetToolTip fills five skill tooltip slots. The press handlers show those slots
 * and doReleaseTooltip hides them.
 */
using UnityEngine;

using System.Collections.Generic;

public class cUICommonHeroInfo : PopupBase
{
	

	public UITexture Face;
	public UISprite AttributeType;
	public UISprite Grade;
	public UILabel Name;
	public UILabel Lv;
	public UILabel Enchant;

	public UILabel Hp;
	public UILabel Atk;
	public UILabel Def;
	public UILabel Dex;
	public UILabel Int;

	public GameObject[] ToolTipParents;
	public UILabel[] ToolTipTitle;
	public UILabel[] ToolTips;

	private cHeroInfo mHeroInfo;

	private const int _dTOOLTIP_LEADER = 0;
	private const int _dTOOLTIP_ACTIVE01 = 1;
	private const int _dTOOLTIP_ACTIVE02 = 2;
	private const int _dTOOLTIP_PASSIVE01 = 3;
	private const int _dTOOLTIP_PASSIVE02 = 4;

	private const int _dSKILL_TYPE_ACTIVE = 1;
	private const int _dSKILL_TYPE_PASSIVE = 2;
	private const int _dSKILL_TYPE_LEADER = 3;

	/// <summary>
	/// Holds one flag per tooltip slot, indexed by the _dTOOLTIP constants; pressTooltip shows a
	/// slot only when its flag is set.
	/// </summary>
	private bool[] IsToolTipEnable = new bool[5];

	// just show a hero's personal info 
	public void SetData(cHeroInfo hero_info)
	{
		mHeroInfo = hero_info;
		UpdateUI();
		SetToolTip();
	}


	private void UpdateUI()
	{
		Face.mainTexture = Util.getFaceTex( mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
		AttributeType.spriteName = mHeroInfo.getIconBattleType3( );
		Grade.spriteName = mHeroInfo.getIconGradeforHeroEvo1();
		Grade.MakePixelPerfect();

        Name.text = mHeroInfo.hero_data.mRealName;
		
		Lv.text = LocalDefine.GetConcatString("Lv.", mHeroInfo.LevelInfo.Level);
		// The enchant label is shown only for a strengthen level above zero; a level of 3 displays
		// "+3".
		Enchant.gameObject.SetActive(mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel > 0);
		Enchant.text = LocalDefine.GetConcatString("+", mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel);
		Hp.text = mHeroInfo.status.MAX_HP.ToString();
        Atk.text = mHeroInfo.status.STR.ToString();
		Def.text = mHeroInfo.status.DEF.ToString();
		Dex.text = mHeroInfo.status.DEX.ToString();
		Int.text = mHeroInfo.status.INT.ToString();
	}

	private void SetToolTip()
	{
		List<DataFormHeroSkill> heroSkilForm = GameData.Instance.mHeroSkills.Gets(mHeroInfo.hero_info_no);

        // null 체크 없음 --> 데이터베이스에 없으면 버그 나오게
		DataSkill skillDataBase = GameData.Instance.mSkills;

		List<DataFormSkill> activeList = new List<DataFormSkill>();
		List<DataFormSkill> passiveList = new List<DataFormSkill>();

		DataFormSkill leader = null;

		// Every slot starts enabled, so an empty slot still opens and shows the placeholder texts
		// set next.
		for (int i = 0; i < IsToolTipEnable.Length; i++)
		{
			IsToolTipEnable[i] = true;
		}

		// Placeholders are written for each index of ToolTipParents, so ToolTips and ToolTipTitle
		// need at least that many entries.
		for (int i = 0; i < ToolTipParents.Length; i++)
		{
			ToolTips[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL_DESC");
			ToolTipTitle[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL");
		}

		// Skills are sorted by type: 3 is leader, 1 is active and 2 is passive, and other types
		// are ignored. If several leaders exist, the last one seen is shown.
		for (int i = 0; i < heroSkilForm.Count; i++)
		{
			DataFormSkill skill = skillDataBase.Get(heroSkilForm[i].skillInfoNo);
			if (skill.type == _dSKILL_TYPE_LEADER)
			{
				leader = skill;
			}
			else if (skill.type == _dSKILL_TYPE_ACTIVE)
			{
				activeList.Add(skill);
			}
			else if (skill.type == _dSKILL_TYPE_PASSIVE)
			{
				passiveList.Add(skill);
			}
		}

		if (leader != null)
		{
			// 리더스킬은 돌보미 설정에 관계 없이 전체 설명을 보여줌
			ToolTips[_dTOOLTIP_LEADER].text = leader.GetSkillDesc(1);
			IsToolTipEnable[_dTOOLTIP_LEADER] = true;
			ToolTipTitle[0].text = leader.name;
		}
		// else 로 진입하면 DataString.Get("UI_LABEL_EMPTY_SKILL_DESC")

		for (int i = 0; i < activeList.Count; i++)
		{
			// Actives fill slots from 1 and passives from 3, in list order, so the second active
			// lands in slot 2. The layout expects at most two of each.
			string desc = activeList[i].GetSkillDesc(1);
			ToolTips[_dTOOLTIP_ACTIVE01 + i].text = desc;
			IsToolTipEnable[_dTOOLTIP_ACTIVE01 + i] = true;
			ToolTipTitle[_dTOOLTIP_ACTIVE01 + i].text = activeList[i].name;
		}

		for (int i = 0; i < passiveList.Count; i++)
		{
			string desc = passiveList[i].GetSkillDesc(1);
			ToolTips[_dTOOLTIP_PASSIVE01 + i].text = desc;
			IsToolTipEnable[_dTOOLTIP_PASSIVE01 + i] = true;
			ToolTipTitle[_dTOOLTIP_PASSIVE01 + i].text = passiveList[i].name;
		}
	}


	private void doPressTooltip1()
	{
		pressTooltip(0);
	}

	private void doPressTooltip2()
	{
		pressTooltip(1);
	}

	private void doPressTooltip3()
	{
		pressTooltip(2);
	}

	private void doPressTooltip4()
	{
		pressTooltip(3);
	}

	private void doPressTooltip5()
	{
		pressTooltip(4);
	}

	private void pressTooltip(int idx)
	{
		// idx must be valid for both IsToolTipEnable and ToolTipParents; the five handlers pass 0
		// to 4.
		if (IsToolTipEnable[idx])
		{
			ToolTipParents[idx].SetActive(true);
		}
	}

	/// <summary>
	/// Hides every tooltip at once, whichever one was pressed.
	/// </summary>
	private void doReleaseTooltip()
	{
		for (int i = 0; i < ToolTipParents.Length; i++)
		{
			ToolTipParents[i].SetActive(false);
		}
	}

    public override void ClosePopup()
    {
        base.ClosePopup();
    }
}

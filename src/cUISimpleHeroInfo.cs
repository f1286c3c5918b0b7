/*
 * Shows a small hero card from master hero data: face, attribute, grade, real name, base stats,
 * and up to five skill tooltips. SetData wraps the data in a cHeroInfo with id -1, fills the
 * visible fields, then sorts the hero's skills by type into tooltip slots. Each press handler
 * opens one slot's tooltip, and the release handler hides them all. The slot constants must match
 * the order of ToolTipParents, ToolTipTitle and ToolTips.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUISimpleHeroInfo : cChatPopupBase {
    // Tooltip id (해당 스킬 slot 번호)
    private const int _dTOOLTIP_LEADER = 0; // 리더 스킬
    private const int _dTOOLTIP_ACTIVE01 = 1;
    private const int _dTOOLTIP_ACTIVE02 = 2;
    private const int _dTOOLTIP_PASSIVE01 = 3;
    private const int _dTOOLTIP_PASSIVE02 = 4;
    
    // DataFormSkill.type
    private const int _dSKILL_TYPE_ACTIVE = 1;
    private const int _dSKILL_TYPE_PASSIVE = 2;
    private const int _dSKILL_TYPE_LEADER = 3;
    
    public UITexture Face;
    public UISprite AttributeType;
    public UISprite Grade;
    public UILabel Name;
    
    public UILabel Hp;
    public UILabel Atk;
    public UILabel Def;
    public UILabel Dex;
    public UILabel Int;
    
    public GameObject[] ToolTipParents;
    public UILabel[] ToolTipTitle;
    public UILabel[] ToolTips;
    
    private DataFormHero mData; // 마스터 데이터
    private cHeroInfo mHeroInfo;
    /// <summary>
    /// Gates pressTooltip per slot; sized for the five slot constants.
    /// </summary>
    private bool[] IsToolTipEnable = new bool[5];
       
    public void SetData(DataFormHero hero_data)
    {
        mData = hero_data;
        mHeroInfo = new cHeroInfo(-1, mData);
        
        UpdateUI();
        SetToolTip();
    }
    
    private void UpdateUI()
    {
        Face.mainTexture = Util.getFaceTex( mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no );
        AttributeType.spriteName = mHeroInfo.getIconBattleType3();
        Grade.spriteName = mHeroInfo.getIconGradeforHeroEvo1();
        Name.text = mHeroInfo.hero_data.mRealName;
        // These are the base stat fields of the master data, not values grown with level.
        Hp.text = mHeroInfo.hero_data.baseHp.ToString();
        Atk.text = mHeroInfo.hero_data.baseStr.ToString();
        Def.text = mHeroInfo.hero_data.baseDef.ToString();
        Dex.text = mHeroInfo.hero_data.baseDex.ToString();
        Int.text = mHeroInfo.hero_data.baseInt.ToString();
    }

    private void SetToolTip()
	{
        // 1. 리더/액티브/패시브 스킬 세팅
		var skills = GameData.Instance.mHeroSkills.Gets(mHeroInfo.hero_info_no);
		var skill_info = GameData.Instance.mSkills;
				
        List<DataFormSkill> actives = new List<DataFormSkill>();// 최대 2개
        List<DataFormSkill> passives = new List<DataFormSkill>(); // 최대 2개
        DataFormSkill leader = null;
        
        for (int i = 0; i < skills.Count; ++i) {
            var hero_skill = skill_info.Get(skills[i].skillInfoNo);
            // If more than one leader skill is found, the last one found fills the leader slot;
            // types other than the three known ones are ignored.
            if (hero_skill.type == _dSKILL_TYPE_LEADER) {
                leader = hero_skill;
            } else if (hero_skill.type == _dSKILL_TYPE_ACTIVE) {
                actives.Add(hero_skill);
            } else if (hero_skill.type == _dSKILL_TYPE_PASSIVE) {
                passives.Add(hero_skill);
            }
        }
        
		// Every flag is set to true here and is never set to false later, so every slot can open.
		for(int i = 0; i < IsToolTipEnable.Length; i++)
            IsToolTipEnable[i] = true;
        
		// Every slot first gets the empty-skill title and text, so slots without a matching skill
		// still show placeholders.
		for (int i = 0; i < ToolTipParents.Length; i++)
		{
			ToolTips[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL_DESC");
			ToolTipTitle[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL");
		}
		
        if (leader != null)
        {
            // Descriptions are read with GetSkillDesc(1) for all three skill kinds.
            ToolTips[_dTOOLTIP_LEADER].text = leader.GetSkillDesc(1);
            IsToolTipEnable[_dTOOLTIP_LEADER] = true;
            ToolTipTitle[_dTOOLTIP_LEADER].text = leader.name;                    
        }
        
        for (int i = 0; i < actives.Count; i++)
        {
            string szDesc = actives[i].GetSkillDesc(1);
            // The slot is the base index plus the list position, so a second active skill lands in
            // slot 2 and a second passive in slot 4.
            ToolTips[_dTOOLTIP_ACTIVE01 + i].text = szDesc;
            IsToolTipEnable[_dTOOLTIP_ACTIVE01 + i] = true;
            ToolTipTitle[_dTOOLTIP_ACTIVE01 + i].text = actives[i].name;
        }
        
        for (int i = 0; i < passives.Count; i++)
        {
            string szDesc = passives[i].GetSkillDesc(1);
            ToolTips[_dTOOLTIP_PASSIVE01 + i].text = szDesc;
            IsToolTipEnable[_dTOOLTIP_PASSIVE01 + i] = true;
            ToolTipTitle[_dTOOLTIP_PASSIVE01 + i].text = passives[i].name;
        }
    }
    
    private void doPressTooltip1() {
        pressTooltip(_dTOOLTIP_LEADER);
    }
    
    private void doPressTooltip2() {
        pressTooltip(_dTOOLTIP_ACTIVE01);
    }
    
    private void doPressTooltip3() {
        pressTooltip(_dTOOLTIP_ACTIVE02);
    }
    
    private void doPressTooltip4() {
        pressTooltip(_dTOOLTIP_PASSIVE01);
    }
    
    private void doPressTooltip5() {
        pressTooltip(_dTOOLTIP_PASSIVE02);
    }
    
    /// <summary>
    /// A disabled slot ignores the press; otherwise only that slot's parent is shown, and it stays
    /// open until doReleaseTooltip runs.
    /// </summary>
    private void pressTooltip(int idx) {
        if (!IsToolTipEnable[idx]) return;
        ToolTipParents[idx].SetActive(true);
    }

	private void doReleaseTooltip()
	{
		// Release hides every slot instead of only the open one, so the open index never needs
		// tracking.
		for (int i = 0; i < ToolTipParents.Length; i++)
		{
			ToolTipParents[i].SetActive(false);
		}
	}

	public override void CloseChatPopup()
	{
		base.CloseChatPopup();
	}
}

/*
 * Drives the preview screen's skill buttons and tooltips for the hero in cHeroDetail.mHero. Awake
 * hides every box. MakeSkillBox always shows slots 0 and 1, and shows slots 2 and 3 only for
 * active skills the hero has; SetToolTip fills the two tooltip panels. SetActiveSkillButton
 * toggles input on the boxes through their colliders.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroPreviewUI : cUIBattleMain {

	public cHeroPreviewController Controller;

	public UIGrid SkillBoxGrid;
	public cUIHeroPreviewSkillBox[] SkillBox;

	public GameObject[] ToolTipParents;
	public UILabel[] ToolTipTitle;
	public UILabel[] ToolTips;

	/// <summary>
	/// One flag per tooltip panel; OnShowToolTip opens a panel only if SetToolTip put a real skill
	/// into it.
	/// </summary>
	private bool[] IsToolTipEnable = new bool[2];

	public const int TYPE_EMPTY                             = 0;
	public const int TYPE_HERO_DETAIL	                    = 1;
	public const int TYPE_HERO_MONBOOK	                    = 2;

	private const int _dSKILL_TYPE_ACTIVE                   = 1;


	public static int Type_PrePopup = TYPE_EMPTY;

	void Awake() {
		if (SkillBox == null) return;
		for( int i = 0; i < SkillBox.Length; i++ ) {
			if( SkillBox[i] == null ) continue;
			SkillBox[i].gameObject.SetActive(false);
		}
	}

	public void SetToolTip() {
		if( ToolTipParents == null ) return;
		cHeroInfo hero_info = cHeroDetail.mHero;
		if (hero_info == null) return;

		List<DataFormHeroSkill> hero_skills = GameData.Instance.mHeroSkills.Gets(hero_info.hero_info_no);
		DataSkill skill_data = GameData.Instance.mSkills;
		List<DataFormSkill> result_skill = new List<DataFormSkill>();

		for (int i=0; i<IsToolTipEnable.Length; ++i)
			IsToolTipEnable[i] = false;
		
		// Every panel first gets the empty-skill texts, so a slot without an active skill still
		// shows text.
		for (int i=0; i<ToolTipParents.Length; ++i) {
			ToolTips[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL_DESC");
			ToolTipTitle[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL");
		}

		for (int i=0; i<hero_skills.Count; i++) {
			DataFormSkill skill_form = skill_data.Get(hero_skills[i].skillInfoNo);
			if (skill_form.type == _dSKILL_TYPE_ACTIVE) {
				result_skill.Add(skill_form);
			}
		}

		// At most two active skills fill panels; a hero with three fills panels 0 and 1 from the
		// first two. The level is read from mSkillLevel at the skill's position among the active
		// skills.
		for (int i=0; i<Mathf.Min(result_skill.Count, IsToolTipEnable.Length); i++) {
			string skilldesc = result_skill[i].GetSkillDesc(hero_info.mSkillLevel[i]);
			ToolTips[i].text = skilldesc;
			IsToolTipEnable[i] = true;
			ToolTipTitle[i].text = result_skill[i].name;
		}
	}

	public void OnShowToolTip(int index) {
		if (!IsToolTipEnable[index])
			return;
		ToolTipParents[index].SetActive(true);
	}
	
	public void OnReleaseToolTip() {
		for (int i=0; i<ToolTipParents.Length; ++i)
			ToolTipParents[i].SetActive(false);
	}
	
	public void MakeSkillBox() {
		if (SkillBox == null) return;
		cHeroInfo hero_info = cHeroDetail.mHero;
		if (hero_info == null) return;
		
		List<cHeroSkill> skills = hero_info.skillManager.GetActiveSkillsForMonBook();
		// Example: with one active skill, box 2 shows that skill's data and box 3 is hidden.
		int skill_count = Mathf.Min(2, skills.Count);
		
		SkillBox[0].gameObject.SetActive(true);
		SkillBox[1].gameObject.SetActive(true);
		
		bool is_active_skill = false;
		for (int i=0; i<2; i++) {
			is_active_skill = i < skill_count;
			SkillBox[i+2].gameObject.SetActive(is_active_skill);
			if (is_active_skill) {
				SkillBox[i+2].SetData(skills[i]);
			}
		}
		
		SkillBoxGrid.Reposition();
	}

	/// <summary>
	/// Skips null boxes and switches each other box's child collider on or off.
	/// </summary>
	public void SetActiveSkillButton(bool tf) {
		if (SkillBox == null) return;
		for( int i = 0; i < SkillBox.Length; i++ ) {
			if( SkillBox[i] == null ) continue;
			SkillBox[i].GetComponentInChildren<Collider>().enabled = tf;
		}
	}

	public virtual void OnExitButton() {
		Controller.ExitPreview();
	}
}

/*
 * Skill button in the preview UI: a press plays attack Index and disables every button, and a long
 * touch on slot 2 or 3 shows that skill's tooltip until release.
 */
using UnityEngine;

public class cUIHeroPreviewSkillBox : MonoBehaviour {

	public cUIHeroPreviewUI UI;

	public int Index;
	public UISprite Icon;

	public void SetData(cHeroSkill skill) {
		DataFormSkill skill_data = cDataUtil.GetSkill(skill.SkillNo);
	}

	private void OnSkillButton() {
		UI.Controller.DoSkill(Index);
		UI.SetActiveSkillButton(false);
	}

	private void OnLongTouch() {
		if( Index == 2 ) UI.OnShowToolTip(0);
		else if( Index == 3 ) UI.OnShowToolTip(1);
	}
	
	private void OnRelease() {
		UI.OnReleaseToolTip();
	}
}

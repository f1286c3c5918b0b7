/*
 * Shows one hero skill as an icon button that is dimmed to 30% grey when inactive and, when
 * active, sends a press to its cUIHeroBox to reserve that skill.
 */
using UnityEngine;

public class cUIHeroSkillBox : MonoBehaviour {
	private cHeroSkill mSkillData;
	private bool mIsActive;
	public cUIHeroBox HeroBox;
	public UIImageButton Button;
	private static Color ACTIVE_COLOR		= new Color(1f, 1f, 1f, 1f);
	private static Color INACTIVE_COLOR		= new Color(0.3f, 0.3f, 0.3f, 1f);
	private void Start() {
	}

	private void Update() {
	}

	#region public
	public void SetData(cHeroSkill skill) {
		// Must be called before any press, because OnSkillButton passes mSkillData on.
		mSkillData = skill;
		SetIcon(mSkillData.SkillNo);
	}

	public void SetActive(bool tf) {
		mIsActive = tf;
		Button.target.color = tf == true ? ACTIVE_COLOR : INACTIVE_COLOR;
	}
	#endregion

	public void SetIcon(int skillNo) {
		string icon = cDataUtil.GetSkill(skillNo).icon;
		Button.SetImage(icon, icon, icon, icon);
	}

	private void OnSkillButton() {
		// An inactive button ignores presses and only changes colour.
		if (mIsActive == true) {
			HeroBox.ReserveSkill(mSkillData);
		}
	}

	private void OnLongTouch(GameObject obj) {
	}

	void OnPress(bool press) {
		if (press == false) {
		}
	}
}

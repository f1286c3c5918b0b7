/*
 * Battle-start center text that fills an optional leader-skill panel for the current group's
 * leader on Init, then plays the AnimName clip and waits its length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUICenterTextBattleStart : cUICenterText {
	// Animation Clip Name
	public string AnimName;

	public GameObject LeaderSkillParent;
	public UISprite LeaderSkillIcon;
	public UILabel LeaderSkillDesc;

	public override void Init() {
		SetLeaderSkillUI();
	}

	private void SetLeaderSkillUI() {
		// Prefabs without a skill panel skip the hero and skill lookups entirely.
		if (LeaderSkillParent == null) {
			return;
		}

		int hero_no = cPlacementGroupManager.Instance.getCurrentGroupInfo().mLeaderHeroNo;
		cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
		DataFormSkill LeaderSkill = null;
		List<DataFormHeroSkill> HeroSkill = GameData.Instance.mHeroSkills.Gets(hero.hero_info_no);
		// The loop never breaks, so if several entries have slotNo 5, the skill from the last one
		// is used.
		for (int i = 0; i < HeroSkill.Count; i++) {
			if (HeroSkill[i].slotNo == 5) {
				LeaderSkill = GameData.Instance.mSkills.Get(HeroSkill[i].skillInfoNo);
			}
		}
		// With no slot-5 entry, the panel is hidden rather than left showing earlier data.
		if (LeaderSkill != null) {
			LeaderSkillParent.SetActive(true);
			LeaderSkillIcon.spriteName = LeaderSkill.icon;
			LeaderSkillDesc.text = LeaderSkill.desc2;
		}
		else {
			LeaderSkillParent.SetActive(false);
		}
	}

	public override IEnumerator AnimationStart() {
		string anim_name = AnimName;

		AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
		GetComponent<Animation>().Play(anim_name);

		yield return new WaitForSeconds(clip.length);
	}
}

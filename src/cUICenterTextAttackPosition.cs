/*
 * Shows the current leader hero's face sprite on Init, then plays the fixed "powerup" clip.
 */
using UnityEngine;
using System.Collections;

public class cUICenterTextAttackPosition : cUICenterText {
	public UISprite LeaderIcon;

	public override void Init() {
		cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());
		LeaderIcon.spriteName = hero.getIconFace();
	}

	public override IEnumerator AnimationStart() {
		string anim_name = "powerup";

		AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
		GetComponent<Animation>().Play(anim_name);

		// The coroutine ends only after the clip's full length has elapsed, so callers waiting on
		// it see the whole clip.
		yield return new WaitForSeconds(clip.length);
	}
}

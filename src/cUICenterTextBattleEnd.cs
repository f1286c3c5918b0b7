/*
 * Center-text piece with no setup that plays the clip named in AnimName and yields until that
 * clip's length passes.
 */
using UnityEngine;
using System.Collections;

public class cUICenterTextBattleEnd : cUICenterText {
	// Animation Clip Name
	public string AnimName;

	public override void Init() {
	}

	public override IEnumerator AnimationStart() {
		string anim_name = AnimName;

		AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
		GetComponent<Animation>().Play(anim_name);

		yield return new WaitForSeconds(clip.length);
	}
}

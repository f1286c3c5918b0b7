/*
 * Base for center-text pieces that play the Animation clip named in AnimName and wait for its full
 * length.
 */
using UnityEngine;
using System.Collections;

public abstract class cUICenterTextAnimationClipBase : cUICenterText {
	// Animation Clip Name
	public string AnimName;

	public override IEnumerator AnimationStart() {
		AnimationClip clip = GetComponent<Animation>().GetClip(AnimName);
		GetComponent<Animation>().Play(AnimName);

		yield return new WaitForSeconds(clip.length);
	}
}

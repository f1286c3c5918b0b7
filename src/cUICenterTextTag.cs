/*
 * Shows the battle's helper hero face when one exists, then plays the AnimName clip and waits its
 * length plus 0.8 seconds.
 */
using UnityEngine;
using System.Collections;

public class cUICenterTextTag : cUICenterText {
	// Animation Clip Name
	public string AnimName;
	public UITexture Hero;

	public override void Init() {
		cHeroInfo info = cBattleView.ViewInstance.BattleController.Core.Helper;
		// Without a helper, the texture is left unchanged.
		if (info != null) {
			Hero.mainTexture = Util.getFaceTex(info.hero_data.face);
		}
	}

	public override IEnumerator AnimationStart() {
		string anim_name = AnimName;

		AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
		GetComponent<Animation>().Play(anim_name);

		yield return new WaitForSeconds(clip.length + 0.8f);
	}
}

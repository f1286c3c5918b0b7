/*
 * Sets LeaderIcon to the current leader's costume-aware face texture; the base class plays the
 * AnimName clip.
 */
using UnityEngine;

public class cUICenterTextCommand104 : cUICenterTextAnimationClipBase {
	public UITexture LeaderIcon;

	public override void Init() {
		cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());
		LeaderIcon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
	}
}

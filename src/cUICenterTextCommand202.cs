/*
 * Shows the current leader's face sprite and leaves clip playback to the base class.
 */
using UnityEngine;

public class cUICenterTextCommand202 : cUICenterTextAnimationClipBase {
	public UISprite LeaderIcon;

	public override void Init() {
		cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());
		LeaderIcon.spriteName = hero.getIconFace();
	}
}

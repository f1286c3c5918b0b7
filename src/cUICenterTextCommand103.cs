/*
 * Needs no setup; only the base class's AnimName clip is played.
 */
using UnityEngine;

public class cUICenterTextCommand103 : cUICenterTextAnimationClipBase {
	public override void Init() {
	}
}

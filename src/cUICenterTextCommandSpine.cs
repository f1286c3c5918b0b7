/*
 * Plays no clip itself; the coroutine simply waits AnimTime seconds before finishing.
 */
using UnityEngine;
using System.Collections;

public class cUICenterTextCommandSpine : cUICenterText {
	public float AnimTime;

	public override void Init() {
	}

	public override IEnumerator AnimationStart() {
		yield return new WaitForSeconds(AnimTime);
	}
}

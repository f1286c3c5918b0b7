/*
 * Drives an enemy support-attack banner. Init restores alpha, scales and position and stops
 * leftover tweeners. AnimationStart then opens the band, sweeps the left effect, and collapses and
 * fades the whole piece.
 */
using UnityEngine;
using System.Collections;

// 敵の支援攻撃 専用の演出
public class cUICenterTextEnemySupportAttack : cUICenterText {
	public UIPanel Panel;
	public UISprite BG;	// 黒い帯のやつ
	public GameObject LeftEffect;
	public GameObject Effect;

	public override void Init () {
		Effect.SetActive(false);
		Panel.alpha = 1.0f;
		transform.localScale = Vector3.one;
		BG.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
		LeftEffect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		TweenerDisable(Panel.gameObject);
		TweenerDisable(BG.gameObject);
		TweenerDisable(LeftEffect.gameObject);
	}

	public override IEnumerator AnimationStart() {
		float time = 0.1f;
		TweenScale.Begin(BG.gameObject, time, new Vector3(1.0f, 1.0f, 1.0f));
		yield return new WaitForSeconds(time);

		Effect.SetActive(true);
		LeftEffect.transform.localPosition = Vector3.zero;
		TweenPosition.Begin(LeftEffect, 3.0f, new Vector3(3000, 0, 0));
		// The 1.7 second wait is shorter than the 3 second sweep, so the closing tweens start
		// while the effect is still moving.
		yield return new WaitForSeconds(1.7f);

		time = 0.1f;
		TweenScale.Begin(gameObject, time, new Vector3(1.0f, 0.0f, 1.0f));
		TweenAlpha.Begin(Panel.gameObject, time, 0.0f);
		yield return new WaitForSeconds(time);
	}
}

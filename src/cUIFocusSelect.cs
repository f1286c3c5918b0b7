/*
 * Holds the target-marker sprite and name-tag widget; SetIcon only swaps the sprite name.
 */
using UnityEngine;

// ターゲット確定時に表示される　三角形のような感じのもの
public class cUIFocusSelect : MonoBehaviour {
	public UISprite Icon;
	public UIWidget TagWidget;	// キャラクター名を出しているタグ

	private void Start() {
	
	}
	
	private void Update() {

	}

	public void SetIcon( string icon_name ) {
		this.Icon.spriteName = icon_name;
	}
}

/*
 * Switches a tap button between active and inactive looks. The sprite becomes the given name or a
 * default, and the label turns white with an outline or grey with no outline.
 */
using UnityEngine;

public class cUITapButtonActive : MonoBehaviour {

	public UISprite mSprTap;
	public UILabel mLblTap;

	public void SetTapButton(bool is_show, string str_active = null, string str_inactive = null)
	{
		if (is_show) {
			if(str_active != null)
				mSprTap.spriteName = str_active;
			else
				mSprTap.spriteName = "tap_normal";

			mLblTap.color = Color.white;
			mLblTap.effectStyle = UILabel.Effect.Outline;
			mLblTap.effectColor = new Color(12/255.0f, 69/255.0f, 126/255.0f);
		} else {
			if(str_inactive != null)
				mSprTap.spriteName = str_inactive;
			else
				mSprTap.spriteName = "tap_none";

			mLblTap.color = new Color(140/255.0f, 142/255.0f, 142/255.0f);
			mLblTap.effectStyle = UILabel.Effect.None;
		}
	}
}

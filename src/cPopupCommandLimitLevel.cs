/*
 * Tells the player a command unlocks at a lord level. SetData fills the icon, name, description
 * and title, and Start plays the popup's fixed animation clip. Closing calls clickOk before
 * ClosePopup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cPopupCommandLimitLevel : PopupBase {

	public UISprite mIcon;
	public UILabel mName;
	public UILabel mDesc;
	public UILabel mTitleDesc;

	public override void Start() {
		base.Start();

		StartCoroutine( PlayAnimation() );
	}

	public void SetData( DataFormCommand form ) {
		mIcon.spriteName = form.icon;
		mName.text = form.command_name;
		mDesc.text = form.desc;

		// The level becomes a Korean number word only to pick the particle; the title still shows
		// the digits after " Lv".
		string str = LocalDefine.GetHanguelNumberWord( form.open_level );
		string josa = HangulJongsungChecker.Get( str, EHangulJongsungChecker.I_Ga );
		mTitleDesc.text = LocalDefine.GetConcatString( DataString.Get( "UI_LABEL_LORD" ), " Lv", form.open_level, josa, " ", DataString.Get( "UI_LABEL_COMMAND_LV_INFO" ) );

	}

	public IEnumerator PlayAnimation() {
		// 일단 애니메이션 강제 지정. ( 현재 팝업이 특정 팝업 뿐이라 이렇게 함 )
		string anim_name = "popup_command_limit_lv";

		GetComponent<Animation>().Play( anim_name );
		AnimationClip clip = GetComponent<Animation>().GetClip( anim_name );
		yield return new WaitForSeconds( clip.length );
	}

	void doClose() {
		if( clickOk != null ) {
			clickOk();
		}
		ClosePopup();
	}

}

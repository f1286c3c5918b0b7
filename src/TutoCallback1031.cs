/*
 * Tutorial 1031 sets the shared lobby zoom state to zoomed out without touching any lobby object,
 * then loads the scene named by the step's focus_tag.
 */
using UnityEngine;

public class TutoCallback1031 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
			new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(SetLoobyZoom)

				//1
				, new cUITutorial.TutorialCallbackDelegate(LoadLevel)
			};

		return callback_list;
	}

	private void SetLoobyZoom(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cLobby.ZoomState = cLobby.LobbyZoomState.ZOOM_OUT;
		next_tuto_callback();
	}

}

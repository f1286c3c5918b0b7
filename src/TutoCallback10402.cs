/*
 * Tutorial 10402 zooms the current lobby in unless the shared state already reads zoomed out;
 * outside a lobby it just advances.
 */
using UnityEngine;

public class TutoCallback10402 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
			new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(SetLoobyZoom)
			};

		return callback_list;
	}

	private void SetLoobyZoom(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cLobby lobby = SceneManager.currentScene as cLobby;
		if(lobby == null) {
			next_tuto_callback();
			return;
		}

		// In this branch the screen stays locked, and the next step waits until the lobby calls
		// ZoomFinishCallback. That callback is set before the zoom is started.
		if(cLobby.ZoomState != cLobby.LobbyZoomState.ZOOM_OUT) {
			ScreenLock.Instance.LockNothingImage();
			lobby.ZoomFinishCallback = () => {
				ScreenLock.Instance.UnLock();
				next_tuto_callback();
			};
			lobby.SetZoom(cLobby.LobbyZoomState.ZOOM_IN);
			lobby.UpdateZoom(false);
		}else {
			next_tuto_callback();
		}
	}

}

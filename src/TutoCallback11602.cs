/*
 * Supplies one tutorial step that zooms the lobby out, locking the screen until the zoom finishes
 * and then advancing the tutorial.
 */
using UnityEngine;


public class TutoCallback11602 : TutoCallbackBase
{
	public TutoCallback11602()
		: base() { }

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			LobbyZoomOut, // zoomState
		};
	}
	
	void LobbyZoomOut(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cLobby lobby = SceneManager.currentScene as cLobby;

		// Outside the lobby scene the step does nothing and the tutorial advances at once.
		if (lobby == null)
		{
			next_tuto_callback();
			return;
		}

		// Already zoomed out, so the tutorial advances without zooming or locking.
		if (cLobby.ZoomState == cLobby.LobbyZoomState.ZOOM_OUT)
		{
			next_tuto_callback();
			return;
		}

		ScreenLock.Instance.LockNothingImage();

		// This is set before SetZoom so it is in place when the zoom ends; it releases the lock
		// taken above, then advances.
		lobby.ZoomFinishCallback = () =>
		{
			ScreenLock.Instance.UnLock();
			next_tuto_callback();
		};

		lobby.SetZoom(cLobby.LobbyZoomState.ZOOM_OUT);
	}
}

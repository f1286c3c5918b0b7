/*
 * Makes sure the lobby is zoomed in before the tutorial moves on; outside the lobby scene, the
 * step simply continues.
 */
using UnityEngine;

public class TutoCallback11102 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			LobbyZoomIn
		};
	}
	
	private void LobbyZoomIn(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cLobby ui = SceneManager.currentScene as cLobby;
		
		if(ui == null)
		{
			next_tuto_callback.Invoke();
			
			return;
		}
		
		// When the lobby is already zoomed in, the step continues at once with no lock.
		if(cLobby.ZoomState == cLobby.LobbyZoomState.ZOOM_IN)
		{
			next_tuto_callback.Invoke();
		}
		else
		{
			// Input stays locked while zooming. The finish callback unlocks the screen and only
			// then continues, so the next step waits for the zoom to end.
			ScreenLock.Instance.LockNothingImage();
			
			ui.ZoomFinishCallback = delegate()
			{
				ScreenLock.Instance.UnLock();
				
				next_tuto_callback.Invoke();
			};
			
			ui.SetZoom(cLobby.LobbyZoomState.ZOOM_IN);
		}
	}

}

/*
 * Tutorial 10416 locks the screen and waits. Its single step registers a handler under the shared
 * next key, and that handler unlocks the screen and advances only when the key is fired.
 */
using UnityEngine;

public class TutoCallback10416 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(WaitUIAnimation)
			};

		return callback_list;
	}

	private void WaitUIAnimation(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		ScreenLock.Instance.LockNothingImage();
		cDelegateManager.Instance.AddDelegate(
			TUTORIAL_NEXT_DELEGATE,
			delegate(object[] param)
			{
				ScreenLock.Instance.UnLock();
				next_tuto_callback();
			}
		);
	}
}

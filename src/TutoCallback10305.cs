/*
 * Tutorial 10305 empties the shared restore list, which drops the landmark grant and lobby return
 * queued by tutorial 10301 along with any other entries, then advances.
 */
using UnityEngine;

public class TutoCallback10305 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(DontGiveTutorialLandmark)
			};

		return callback_list;
	}

	private void DontGiveTutorialLandmark(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cTutorialCallbackManager.RestoreCallbackList.Clear();

		next_tuto_callback();
	}

}

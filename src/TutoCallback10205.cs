/*
 * Tutorial 10205 runs three steps: one that only advances, one that stores the step value as the
 * selected battle-field stage, and one that loads the scene named in focus_tag.
 */
using UnityEngine;

public class TutoCallback10205 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(ClearRestoreCallbackList)
				//1
				, new cUITutorial.TutorialCallbackDelegate(SetBattleFieldStageInfo)
				//2
				, new cUITutorial.TutorialCallbackDelegate(LoadLevel)
			};

		return callback_list;
	}

	private void ClearRestoreCallbackList(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		next_tuto_callback();
	}
}

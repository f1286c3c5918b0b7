/*
 * Tutorial 10404 stores the step value as the selected battle-field stage, then loads the scene
 * named in focus_tag.
 */
using UnityEngine;

public class TutoCallback10404 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
			new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(SetBattleFieldStageInfo)
				//1
				, new cUITutorial.TutorialCallbackDelegate(LoadLevel)
			};

		return callback_list;
	}

}

/*
 * Tutorial 10103 tags the stage item named by the step value, then scrolls the battle field to
 * that item, using the shared base handlers.
 */
using UnityEngine;

public class TutoCallback10103 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(AddBattleFieldStageItemTag)
				//1
				, new cUITutorial.TutorialCallbackDelegate(ScrollBattleField)
			};

		return callback_list;
	}

}

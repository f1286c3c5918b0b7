/*
 * Tutorial 10101 has one step, which stores its value as the selected battle-field stage number
 * and then advances.
 */
using UnityEngine;

public class TutoCallback10101 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(SetBattleFieldStageInfo)
			};

		return callback_list;
	}

}

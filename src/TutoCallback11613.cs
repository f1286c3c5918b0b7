/*
 * Returns the inherited callbacks AddBattleFieldStageItemTag and then ScrollBattleField for this
 * tutorial's steps.
 */
using UnityEngine;


public class TutoCallback11613 : TutoCallbackBase
{
	public TutoCallback11613()
		: base() { }

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			AddBattleFieldStageItemTag, // value, tag
			ScrollBattleField // scrollRate, speed
		};
	}
}

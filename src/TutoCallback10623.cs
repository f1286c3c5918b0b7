/*
 * Supplies two inherited callbacks, AddBattleFieldStageItemTag and then ScrollBattleField, in that
 * order.
 */
using UnityEngine;

public class TutoCallback10623 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			AddBattleFieldStageItemTag,
			ScrollBattleField
		};
	}
}

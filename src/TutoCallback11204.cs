using UnityEngine;

/// <summary>
/// Marks a battlefield stage item, then scrolls to it.
/// </summary>
public class TutoCallback11204 : TutoCallbackBase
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

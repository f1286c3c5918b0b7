using UnityEngine;

/// <summary>
/// Marks a battlefield stage item, then scrolls to it.
/// </summary>
public class TutoCallback10633 : TutoCallbackBase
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

/// <summary>
/// Supplies a single inherited callback, LoadLevel, as this step's only action.
/// </summary>
public class TutoCallback11111 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			LoadLevel
		};
	}
}

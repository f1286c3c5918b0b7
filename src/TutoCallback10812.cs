/*
 * Finishes the merge cleanup as a regular step. It clears the restore list, removes hero -999 and
 * the hero saved by TutoCallback10807, then deletes the temp key.
 */
using UnityEngine;

public class TutoCallback10812 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			RemoveTutorialHero,
		};
	}
	
	private void RemoveTutorialHero(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		// Clearing the list first keeps the RemoveTutorialHero queued by TutoCallback10807 from
		// repeating these removals.
		cTutorialCallbackManager.RestoreCallbackList.Clear();

		GlobalData.Instance.UserInfo.RemoveHero(-999);
		GlobalData.Instance.UserInfo.RemoveHero(cTutorialManager.Instance.GetTemp("Tuto903_Temp_Hero"));
		
		cTutorialManager.Instance.RemoveTemp("Tuto903_Temp_Hero");
		
		next_tuto_callback.Invoke();
	}
}

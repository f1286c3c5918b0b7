/*
 * Does not close anything right away. It queues ClosePopup_TutoPlunder on the restore list and
 * continues straight to the next step.
 */
using UnityEngine;

public class TutoCallback10605 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			ClosePlunderPopup
		};
	}

	private void ClosePlunderPopup(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cTutorialCallbackManager.RestoreCallbackList.Add(ClosePopup_TutoPlunder);
		
		next_tuto_callback.Invoke();
	}
	
	/// <summary>
	/// Calls doBack only when the topmost popup is a cUIPlunderTargetInfo; with any other popup on
	/// top, or none, nothing happens.
	/// </summary>
	private void ClosePopup_TutoPlunder()
	{
		cUIPlunderTargetInfo ui = PopupBase.GetTopPopup() as cUIPlunderTargetInfo;
		
		if(ui != null)
		{
			ui.doBack();
		}
	}

}

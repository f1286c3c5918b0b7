/*
 * Removes the temporary items as a regular step: it deletes the temp key, clears all queued
 * restore callbacks, and removes item ids counting down from value.
 */
using UnityEngine;

public class TutoCallback10629 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			RemoveUpgradeStone,
		};
	}
	
	private void RemoveUpgradeStone(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cTutorialManager.Instance.RemoveTemp("TutoCallback705");

		cTutorialCallbackManager.RestoreCallbackList.Clear();

		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		// font_size is used as a count here. With value 500 and font_size 2, ids 500 and 499 are
		// removed.
		for(int n = 0; n < font_size; n++)
		{
			userInfo.RemoveItem(value - n);
		}
		
		next_tuto_callback.Invoke();
	}
}

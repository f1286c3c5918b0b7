/*
 * Does not remove the hero numbered -999 right away. It queues the removal, which runs only when
 * the restore list is executed.
 */
using UnityEngine;

public class TutoCallback10801 : TutoCallbackBase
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
		cTutorialCallbackManager.RestoreCallbackList.Add(RemoveTutorialHero);

		next_tuto_callback.Invoke();
	}
	
	/// <summary>
	/// Takes hero -999 out of every placement group first, then out of the user's heroes.
	/// </summary>
	private void RemoveTutorialHero()
	{
		cPlacementGroupManager.Instance.removeHeroAllGroup(-999);

		GlobalData.Instance.UserInfo.RemoveHero(-999);
	}
}

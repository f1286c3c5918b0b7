/*
 * Runs two steps on the hero numbered -999. The first takes it out of all placement groups but
 * keeps it in the user's data. The second raises it to its maximum level and strengthen level.
 */
using UnityEngine;

public class TutoCallback10806 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			RemoveTutorialHero,
			SetTutorialHeroMaxLevel,
		};
	}

	private void RemoveTutorialHero(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cPlacementGroupManager.Instance.removeHeroAllGroup(-999);
		
		next_tuto_callback.Invoke();
	}
	
	private void SetTutorialHeroMaxLevel(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		// Hero -999 must exist at this step, because GetHero's result is used without a check.
		cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(-999);

		// Both levels are set to their maximums; mCurrStrengthenExp is left unchanged.
		hero.LevelInfo.Level = hero.LevelInfo.MaxLevel;
		hero.UpgradeLevelInfo.mCurrStrengthenLevel = hero.UpgradeLevelInfo.MaxStrengthenLevel;
		
		next_tuto_callback.Invoke();
	}
}

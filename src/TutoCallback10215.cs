/*
 * Tutorial 10215 empties the shared restore list. It then takes every owned hero whose info number
 * matches the tutorial_gacha_hero_info_no constant out of all placement groups, and advances.
 */
using System.Collections.Generic;

public class TutoCallback10215 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(RemoveGatchalHero)
			};

		return callback_list;
	}

	private void RemoveGatchalHero(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		// Clearing first drops every queued entry, including the removal that tutorial 10213
		// queues.
		cTutorialCallbackManager.RestoreCallbackList.Clear();

		int gatcha_hero_id = cDataUtil.GetConstant("tutorial_gacha_hero_info_no");
		List<cHeroInfo> hero_list = GlobalData.Instance.UserInfo.GetHeroListWithHeroInfoNo(gatcha_hero_id);
		for ( int it = 0; it < hero_list.Count; ++it )
		{
			cPlacementGroupManager.Instance.removeHeroAllGroup(hero_list[it].hero_no);
		}
		next_tuto_callback();
	}
}

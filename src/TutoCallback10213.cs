/*
 * Tutorial 10213 empties the placement slot given by the step value, then tags a battle-field
 * stage item and scrolls to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutoCallback10213 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(ClearHeroSlot)
				//1
				, new cUITutorial.TutorialCallbackDelegate(AddBattleFieldStageItemTag)
				//2
				, new cUITutorial.TutorialCallbackDelegate(ScrollBattleField)
			};

		return callback_list;
	}

	private void ClearHeroSlot(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cGlobalPlacement.Instance.removeLocationSequence(value);

		// RemoveGatchalHero is queued on the shared restore list, not run here. When invoked, it
		// takes every hero with the configured tutorial gacha info number out of all placement
		// groups.
		cTutorialCallbackManager.RestoreCallbackList.Add(RemoveGatchalHero);

		next_tuto_callback();
	}

	private void RemoveGatchalHero() {
		int gatcha_hero_id = cDataUtil.GetConstant("tutorial_gacha_hero_info_no");
		List<cHeroInfo> hero_list = GlobalData.Instance.UserInfo.GetHeroListWithHeroInfoNo(gatcha_hero_id);
		for ( int it = 0; it < hero_list.Count; ++it )
		{
			cPlacementGroupManager.Instance.removeHeroAllGroup(hero_list[it].hero_no);
		}
	}
}

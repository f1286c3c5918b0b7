/*
 * Tutorial 10216 picks one hero in the open hero management popup and gives its box background the
 * step's focus_tag. If the popup is not open, it just advances.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutoCallback10216 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(AddHeroTag)
			};

		return callback_list;
	}

	private void AddHeroTag(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {

		cUIHeroManagement popup = PopupBase.GetPopupWithType<cUIHeroManagement>();
		if(popup == null) {
			next_tuto_callback();
			return;
		}

		List<UIListItem> hero_ui_list = popup.HeroManagementController.HeroListUI.HeroItemList;
		// The first pass prefers a hero of grade 5 or more for which checkAddLocation returns 0
		// with the step value. The second pass runs only if none matched, and takes the first hero
		// of any grade that returns 0. At most one box is tagged, and none if no hero returns 0.
		bool tag_over_gread_a = false;
		for(int it =0; it < hero_ui_list.Count; ++it) {
			cUIHeroManagementHeroListItem hero_list_item = hero_ui_list[it].Target.GetComponent<cUIHeroManagementHeroListItem>();
			if(hero_list_item.Hero.hero_data.grade >= 5 
				&& cGlobalPlacement.Instance.checkAddLocation(value, hero_list_item.Hero) == 0) {
				hero_list_item.BoxBG.tag = focus_tag;
				tag_over_gread_a = true;
				break;
			}
		}

		if(tag_over_gread_a == false) {
			for(int it = 0; it < hero_ui_list.Count; ++it) {
				cUIHeroManagementHeroListItem hero_list_item = hero_ui_list[it].Target.GetComponent<cUIHeroManagementHeroListItem>();
				if(cGlobalPlacement.Instance.checkAddLocation(value, hero_list_item.Hero) == 0) {
					hero_list_item.BoxBG.tag = focus_tag;
					break;
				}
			}
		}


		next_tuto_callback();
	}
}

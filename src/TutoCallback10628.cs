/*
 * Both callbacks act on the top popup, which must be a cPopupHeroDetailHeroUpgrade_New because the
 * as-cast yields null otherwise. AddCallbackDoBack queues the popup's ClosePopup and its
 * mMain.doBack as restore steps. AddItemTag is listed twice so that two steps can each tag one
 * material entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutoCallback10628 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			AddCallbackDoBack,
			AddItemTag,
			AddItemTag
		};
	}
	
	private void AddCallbackDoBack(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cPopupHeroDetailHeroUpgrade_New ui = PopupBase.GetTopPopup() as cPopupHeroDetailHeroUpgrade_New;
		
		cTutorialCallbackManager.RestoreCallbackList.Add(ui.ClosePopup);
		cTutorialCallbackManager.RestoreCallbackList.Add(ui.mMain.doBack);

		next_tuto_callback.Invoke();
	}
	
	private void AddItemTag(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cPopupHeroDetailHeroUpgrade_New ui = PopupBase.GetTopPopup() as cPopupHeroDetailHeroUpgrade_New;
		
		List<UIListItem> ItemList = ui.mHeroDetailMaterialListUpgrade.UIListItems;
		
		for(int n = 0; n < ItemList.Count; n++)
		{
			cUIScrollItemHeroUpgrade ui_item = ItemList[n].Target.GetComponent<cUIScrollItemHeroUpgrade>();
			
			// value selects the material: the first entry whose mItemNo equals value gets
			// focus_tag, and later matches are ignored.
			if(ui_item.ItemInfo.mItemNo == value)
			{
				ui_item.BG.tag = focus_tag;
				
				break;
			}
		}
		
		next_tuto_callback.Invoke();
	}
}

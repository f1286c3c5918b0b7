/*
 * Gives the player temporary items for a tutorial step and tags the list entry of the hero
 * numbered -999 for focus. GetUpgradeStone adds items whose unique ids count down from value and
 * saves value under a temp key. It then queues RemoveUpgradeStone so that the restore step deletes
 * them by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutoCallback10626 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			GetUpgradeStone,
			AddHeroTag
		};
	}
	
	private void GetUpgradeStone(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		int[] itemlist = null;

		// The three known lord numbers all get the same two item numbers. Any other lord leaves
		// itemlist null, so no items are added and nothing is queued.
		switch(userInfo.LordInfo.Form.lordInfoNo)
		{
		case 1000:
			itemlist = new int[]{ 70005, 70026 };
			break;
		case 1001:
			itemlist = new int[]{ 70005, 70026 };
			break;
		case 1002:
			itemlist = new int[]{ 70005, 70026 };
			break;
		}

		if(itemlist == null)
		{
			next_tuto_callback.Invoke();
			
			return;
		}

		int BaseUID = value;

		for(int n = 0; n < itemlist.Length; n++)
		{
			// The ids count down from value. With value 500, item 70005 gets id 500 and item 70026
			// gets id 499, and both are passed 8 as the third argument.
			userInfo.AddItem(value - n, itemlist[n], 8);
		}

		// The base id is saved under the temp key so that the restore callback can find the items
		// again.
		cTutorialManager.Instance.SetTemp("TutoCallback705", value);

		cTutorialCallbackManager.RestoreCallbackList.Add(RemoveUpgradeStone);

		next_tuto_callback.Invoke();
	}
	
	private void AddHeroTag(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cUIHeroManagement ui = PopupBase.GetPopupWithType<cUIHeroManagement>();
		
		if(ui == null)
		{
			next_tuto_callback.Invoke();
			
			return;
		}
		
		List<UIListItem> heroItemList = ui.HeroManagementController.HeroListUI.HeroItemList;
		
		for(int n = 0; n < heroItemList.Count; n++)
		{
			cUIHeroManagementHeroListItem ui_item = heroItemList[n].Target.GetComponent<cUIHeroManagementHeroListItem>();
			
			// Only the first entry whose hero has hero_no -999 gets the focus tag; if there is no
			// such entry, nothing is tagged.
			if(ui_item != null && ui_item.Hero != null && ui_item.Hero.hero_no == -999)
			{
				ui_item.BoxBG.tag = focus_tag;
				
				break;
			}
		}
		
		next_tuto_callback.Invoke();
	}
	
	private void RemoveUpgradeStone()
	{
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		int BaseUID = cTutorialManager.Instance.GetTemp("TutoCallback705");

		// Removes ids BaseUID down to BaseUID - 3; with a base of 500 that is 500, 499, 498 and
		// 497.
		for(int n = 0; n < 4; n++)
		{
			userInfo.RemoveItem(BaseUID - n);
		}

		cTutorialManager.Instance.RemoveTemp("TutoCallback705");
	}
}

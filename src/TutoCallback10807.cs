/*
 * Adds a temporary, fully levelled hero for a merge tutorial and tags the list entry of the hero
 * numbered -999. GetMergeHero builds the hero from data number focus_type with uid value, adds it
 * to the user's mercenaries, and stores its hero_no under a temp key. It then replaces all restore
 * callbacks with RemoveTutorialHero, which removes both hero -999 and the stored hero.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutoCallback10807 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			GetMergeHero,
			AddHeroTag
		};
	}

	private void GetMergeHero(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		int BaseUID = value;
		// The parameters are reused: value becomes the hero's uid, and focus_type becomes the data
		// number looked up through cDataUtil.
		int BaseHeroNo = focus_type;

		DataFormHero BaseHeroData = cDataUtil.GetDataFormHero(BaseHeroNo);
		cHeroInfo BaseHero = new cHeroInfo(BaseUID, BaseHeroData);
		BaseHero.LevelInfo.Level = BaseHero.LevelInfo.MaxLevel;

		// Saved so that both this file's restore callback and TutoCallback10812 can remove the
		// hero later.
		cTutorialManager.Instance.SetTemp("Tuto903_Temp_Hero", BaseHero.hero_no);

		int BaseHeroStLevel = 5;

		BaseHero.UpgradeLevelInfo.mCurrStrengthenLevel = BaseHeroStLevel;
		// The strengthen level is fixed at 5, and the exp comes from GetStrenthenExp called with 5
		// - 1 = 4 plus the hero's rate and grade.
		BaseHero.UpgradeLevelInfo.mCurrStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(BaseHeroStLevel - 1, BaseHero.hero_data.strengthen_exp_rate, BaseHero.hero_data.grade);
		userInfo.mMercenaries.Add(BaseHero.hero_no, BaseHero);

		// Clearing the list first leaves RemoveTutorialHero as the only queued restore callback.
		// Hero -999, which TutoCallback10801 queued for removal, is still removed because
		// RemoveTutorialHero removes it too.
		cTutorialCallbackManager.RestoreCallbackList.Clear();

		cTutorialCallbackManager.RestoreCallbackList.Add(RemoveTutorialHero);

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
			
			// Only the first entry whose hero has hero_no -999 is tagged.
			if(ui_item != null && ui_item.Hero != null && ui_item.Hero.hero_no == -999)
			{
				ui_item.BoxBG.tag = focus_tag;
				
				break;
			}
		}
		
		next_tuto_callback.Invoke();
	}

	/// <summary>
	/// Removes hero -999 and the hero whose number was saved by GetMergeHero, then deletes that
	/// temp key.
	/// </summary>
	private void RemoveTutorialHero()
	{
		GlobalData.Instance.UserInfo.RemoveHero(-999);
		GlobalData.Instance.UserInfo.RemoveHero(cTutorialManager.Instance.GetTemp("Tuto903_Temp_Hero"));

		cTutorialManager.Instance.RemoveTemp("Tuto903_Temp_Hero");
	}
}

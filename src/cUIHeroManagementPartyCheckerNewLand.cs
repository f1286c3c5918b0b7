/*
 * Checks a hero placement for a new-land party, returning an empty string or a text key. Besides
 * the generic checks, it refuses a hero already held by any NewLand group.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroManagementPartyCheckerNewLand : cUIHeroManagementPartyCheckerBase 
{
	public cUIHeroManagementPartyCheckerNewLand()
	{

	}

	protected override string IsPossibleImpl(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data
		, int[] hero_no_list, int insert_hero_no, int insert_index)
	{
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		
		cHeroInfo hero_info = user_info.GetHero(insert_hero_no);
		
		if (insert_hero_no == -999)
			return "POPUP_TEXT_IMPOSSIBLE_BATCH_TUTORIAL_HERO";

		// A hero already in this party's list returns empty at once, so moving a member skips
		// every later check, including the null and status ones.
		for(int i = 0; i < hero_no_list.Length; ++i)
		{
			if(hero_no_list[i] == insert_hero_no)
				return string.Empty;
		}

		if(group_data.ContainsKey(cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand))
		{
			for(int i = 0; i < group_data[cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand].Length; ++i)
			{
				if(group_data[cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand][i].IsContain(insert_hero_no))
					return "POPUP_ALERT_BATCHED_HERO_TO_NEWLAND";
			}
		}

		// The null check comes after the group scan, so a number absent from the user's heroes can
		// still get the new-land key.
		if(hero_info == null)
			return "POPUP_ALERT_BATCHED_HERO_NULL";
		
		switch(hero_info.hero_status)
		{
		case cHeroInfo.EHeroStatus.Search:
			return "POPUP_ALERT_BATCHED_HERO_TO_SEARCH";
		case cHeroInfo.EHeroStatus.Hire:
			return "POPUP_ALERT_BATCHED_HERO_TO_HIRE_SOLDIER";
		}
		
		return string.Empty;
	}
}

/*
 * Checks a hero for a mission party. It returns the null-hero key when the user has no such hero,
 * a status key for Search or Hire, and an empty string otherwise. Unlike the other checkers, it
 * does not test the -999 number.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroManagementPartyCheckerMission : cUIHeroManagementPartyCheckerBase 
{
	public cUIHeroManagementPartyCheckerMission()
	{

	}

	protected override string IsPossibleImpl(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data
		, int[] hero_no_list, int insert_hero_no, int insert_index)
	{
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		
		cHeroInfo hero_info = user_info.GetHero(insert_hero_no);
		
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

/*
 * Decides whether a hero may be placed in an infinite-ordeal party, returning an empty string or a
 * text key. The generic checks run first: the -999 number, a hero the user lacks, and a hero in
 * Search or Hire status. Then the current stage's data is looked up and its restriction tested
 * against the hero, and GetRestrictDesc supplies the key when that test returns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroManagementPartyCheckerInfiniteOrdeal : cUIHeroManagementPartyCheckerBase
{
	public cUIHeroManagementPartyCheckerInfiniteOrdeal()
	{

	}

	protected override string IsPossibleImpl(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data
		, int[] hero_no_list, int insert_hero_no, int insert_index)
	{
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		
		cHeroInfo hero_info = user_info.GetHero(insert_hero_no);
		
		if (insert_hero_no == -999)
			return "POPUP_TEXT_IMPOSSIBLE_BATCH_TUTORIAL_HERO";

		if(hero_info == null)
			return "POPUP_ALERT_BATCHED_HERO_NULL";
		
		switch(hero_info.hero_status)
		{
		case cHeroInfo.EHeroStatus.Search:
			return "POPUP_ALERT_BATCHED_HERO_TO_SEARCH";
		case cHeroInfo.EHeroStatus.Hire:
			return "POPUP_ALERT_BATCHED_HERO_TO_HIRE_SOLDIER";
		}

		// With no ordeal progress or no data for the current stage, there is nothing to test, so
		// an empty string is returned.
		if( GlobalData.Instance.UserInfo.InfiniteOrdealInfo == null )
			return string.Empty;

		DataFormInfiniteOrdeal data = GameData.Instance.mInfiniteOrdeal.Get( GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
		if(data == null)
			return string.Empty;

		bool bool_restricted = LocalDefine.IsInfiniteOrdealRestrictionWithSingleHero( hero_info, data.restriction, data.restriction_count );

		if( bool_restricted == true )
			return string.Empty;

		return GetRestrictDesc( data );
	}

	string GetRestrictDesc( DataFormInfiniteOrdeal data )
	{
		switch( data.restriction )
		{
		case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
			{
				// For restrictions 1 to 11, a key is built only when restriction_count is 0; any
				// other count yields an empty string.
				if( data.restriction_count != 0 )
					return string.Empty;
				
				return LocalDefine.GetConcatString("UI_TEXT_INFINITE_RESTRICT_",data.restriction );
			}
		case 12: case 13: case 14: case 15: case 16: case 17:
			{
				// For 12 to 17, the sign of restriction_count picks the suffix: -2 adds _UNDER, 3
				// adds _OVER, and 0 adds none.
				if( data.restriction_count < 0 )
					return LocalDefine.GetConcatString("UI_TEXT_INFINITE_RESTRICT_",data.restriction,"_UNDER" );
				else if( data.restriction_count > 0 )
					return LocalDefine.GetConcatString("UI_TEXT_INFINITE_RESTRICT_",data.restriction,"_OVER" );
				else 
					return LocalDefine.GetConcatString("UI_TEXT_INFINITE_RESTRICT_",data.restriction );
			}
		default:
			return string.Empty;
		}
	}

}

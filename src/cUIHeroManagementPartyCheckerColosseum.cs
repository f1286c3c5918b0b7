/*
 * Placement rule for the Social group type, applied after the shared character check. The -999
 * hero number is refused first, then a number with no hero in the user info, then heroes whose
 * status is Search or Hire; anything else is allowed with an empty string. The hero lookup runs
 * before the -999 test, but its result is unused in that case.
 */
using UnityEngine;
using System.Collections.Generic;


public class cUIHeroManagementPartyCheckerColosseum : cUIHeroManagementPartyCheckerBase
{
    protected override string IsPossibleImpl(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data,
        int[] hero_no_list, int insert_hero_no, int insert_index)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        cHeroInfo hero_info = user_info.GetHero(insert_hero_no);

        if (insert_hero_no == -999)
        {
            return "POPUP_TEXT_IMPOSSIBLE_BATCH_TUTORIAL_HERO";
        }
        else
        {
            if (hero_info == null)
            {
                return "POPUP_ALERT_BATCHED_HERO_NULL";
            }
            else
            {
                switch (hero_info.hero_status)
                {
                case cHeroInfo.EHeroStatus.Search:
                    return "POPUP_ALERT_BATCHED_HERO_TO_SEARCH";
                case cHeroInfo.EHeroStatus.Hire:
                    return "POPUP_ALERT_BATCHED_HERO_TO_HIRE_SOLDIER";
                }
            }
        }

        return string.Empty;
    }
}

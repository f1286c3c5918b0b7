/*
 * Placement rule for InfiniteChallenge parties. The same -999, unknown-hero and Search/Hire tests
 * come first, then the challenge participation limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroManagementPartyCheckerInfiniteChallenge : cUIHeroManagementPartyCheckerBase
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

                tInfiniteChallengelInfo ichal_info = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
                // Without challenge info no limit is applied, and the hero is allowed.
                if (ichal_info == null) return string.Empty;

                // Only a hero not yet in the challenge party is refused when
                // is_possible_participate_hero is false. Heroes already in that party can still be
                // placed.
                if (ichal_info.ContainsParty(insert_hero_no) == false
                    && ichal_info.is_possible_participate_hero == false)
                {
                    return "UI_TEXT_INFINITE_CHALLENGE_OVER_COUNT";
                }
            }
        }

        return string.Empty;
    }
}

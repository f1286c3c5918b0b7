/*
 * For EventPVP parties only the -999 hero number is refused beyond the shared character check, so
 * every other number is allowed, including unknown heroes.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroManagementPartyCheckerEventPVP : cUIHeroManagementPartyCheckerBase
{
    protected override string IsPossibleImpl(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data,
        int[] hero_no_list, int insert_hero_no, int insert_index)
    {
        if (insert_hero_no == -999)
        {
            return "POPUP_TEXT_IMPOSSIBLE_BATCH_TUTORIAL_HERO";
        }

        return string.Empty;
    }
}

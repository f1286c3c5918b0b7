/*
 * Placement rule for GuildStruggle_Attack parties. The -999 number, unknown heroes, and heroes
 * with Search or Hire status are refused in that order, as in the Social checker.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroManagementPartyCheckerGuildStruggleAttack : cUIHeroManagementPartyCheckerBase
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

                // Checked only after the status tests pass: a hero that the guild struggle manager
                // lists in the player's own party is also refused, with its own key.
                bool containPartyHero = cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(hero_info.hero_no);
                if(containPartyHero == true)
                {
                    return "POPUP_ALERT_BATCHED_HERO_ALREADY_GUILD_STRUGGLE_SPACE_PARTY";
                }
            }
        }
        return string.Empty;
    }
}

/*
 * Placement rule for GuildStruggle_Space parties. After the -999, unknown-hero and Search/Hire
 * tests, a hero already in this party is allowed at once. Any other hero is refused if any
 * GuildStruggle_Space group in group_data already contains it.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroManagementPartyCheckerGuildStruggleSpace : cUIHeroManagementPartyCheckerBase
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
                // already batch
                for(int i = 0;i < hero_no_list.Length;++i)
                {
                    if(hero_no_list[i] == insert_hero_no)
                    {
                        return string.Empty;
                    }
                }

                // gs space party check
                if (group_data.ContainsKey(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space))
                {
                    for (int i = 0; i < group_data[cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space].Length; ++i)
                    {
                        if (group_data[cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space][i].IsContain(insert_hero_no))
                        {
                            return "POPUP_ALERT_BATCHED_HERO_TO_GUILD_STRUGGLE_SPACE";
                        }
                    }
                }
            }
        }

        return string.Empty;
    }
}

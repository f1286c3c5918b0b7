/*
 * Decides whether a hero may be placed into a party slot, returning an empty string when allowed
 * or a DataString key naming the reason. Instance maps a group type to a concrete checker and
 * builds a new one on each call. Callers then run IsPossible, which applies the shared
 * same-character check before the subclass rule, and can pass a non-empty result to ShowPopup. The
 * containment helpers read hero data through GlobalData's user info.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class cUIHeroManagementPartyCheckerBase
{
    protected abstract string IsPossibleImpl(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data,
        int[] hero_no_list, int insert_hero_no, int insert_index);

    /// <summary>
    /// The shared check runs first: if it returns a key, IsPossibleImpl is not called.
    /// </summary>
    public string IsPossible(Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data,
        int[] hero_no_list, int insert_hero_no, int insert_index)
    {
        string result = string.Empty;
        if (!string.IsNullOrEmpty(result = CommonCheck(hero_no_list, insert_hero_no, insert_index)))
        {
            return result;
        }
        return IsPossibleImpl(group_data, hero_no_list, insert_hero_no, insert_index);
    }

    /// <summary>
    /// This is the one rule every checker shares: a different hero of the same character may not
    /// already sit in another slot.
    /// </summary>
    protected string CommonCheck(int[] hero_no_list, int insert_hero_no, int insert_index)
    {
        if (IsContainSameCharacterNo(hero_no_list, insert_hero_no, insert_index))
        {
            return "POPUP_ALREADY_PLACEMENT";
        }

        return string.Empty;
    }

    /// <summary>
    /// A plain scan for an exact hero number. A hero number of -1 is never reported as contained,
    /// even when the list holds -1 entries.
    /// </summary>
    public bool IsContainHero(int[] hero_no_list, int hero_no)
    {
        if (hero_no == -1) return false;

        for (int i = 0; i < hero_no_list.Length; ++i)
        {
            if (hero_no_list[i] == hero_no)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Example: with list [10, -1, 12] and hero 15 inserted at index 1, where 15 and 12 share a
    /// character_no, index 2 differs from 1, so the result is true. Inserting 15 at index 2 instead
    /// compares only against hero 10, so the result is false.
    /// </summary>
    public bool IsContainSameCharacterNo(int[] hero_no_list, int insert_hero_no, int insert_index)
    {
        if (insert_hero_no == -1) return false;

        // A hero already in the list is not treated as a duplicate, so placing it again passes
        // this check.
        if (IsContainHero(hero_no_list, insert_hero_no)) return false;

        var user_info = GlobalData.Instance.UserInfo;
        cHeroInfo this_hero_info = user_info.GetHero(insert_hero_no);
        if (this_hero_info == null) return false;

        for (int i = 0; i < hero_no_list.Length; ++i)
        {
            // Entries of -1, and heroes the user info cannot resolve, are skipped.
            if (hero_no_list[i] == -1) continue;

            cHeroInfo that_hero_info = user_info.GetHero(hero_no_list[i]);
            if (that_hero_info == null) continue;

            // For negative hero numbers other than -1, a match at any index counts, including the
            // insert index itself.
            if (insert_hero_no < 0)
            {
                if (this_hero_info.hero_data.character_no == that_hero_info.hero_data.character_no)
                    return true;
            }
            else
            {
                if (this_hero_info.hero_data.character_no == that_hero_info.hero_data.character_no && insert_index != i)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike IsContainSameCharacterNo alone, this also returns true on an exact hero match.
    /// </summary>
    public bool IsContainHeroOrSameCharacterNo(int[] hero_no_list, int insert_hero_no, int insert_index)
    {
        if (IsContainHero(hero_no_list, insert_hero_no)) return true;

        if (IsContainSameCharacterNo(hero_no_list, insert_hero_no, insert_index)) return true;

        return false;
    }

    /// <summary>
    /// NewLand_Temporary shares the NewLand checker and any unlisted type gets the Normal checker,
    /// so this never returns null.
    /// </summary>
    static public cUIHeroManagementPartyCheckerBase Instance(cUIHeroManagementController.tHeroManagementGroupData.EType group_type)
    {
        cUIHeroManagementPartyCheckerBase checker = null;
        switch (group_type)
        {
            case cUIHeroManagementController.tHeroManagementGroupData.EType.Mission:
                checker = new cUIHeroManagementPartyCheckerMission();
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.Social:
                checker = new cUIHeroManagementPartyCheckerColosseum();
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand:
            case cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand_Temporary:
                checker = new cUIHeroManagementPartyCheckerNewLand();
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal:
                checker = new cUIHeroManagementPartyCheckerInfiniteOrdeal();
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge:
                checker = new cUIHeroManagementPartyCheckerInfiniteChallenge();
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP:
                checker = new cUIHeroManagementPartyCheckerEventPVP();
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack:
                checker = new cUIHeroManagementPartyCheckerGuildStruggleAttack();
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space:
                checker = new cUIHeroManagementPartyCheckerGuildStruggleSpace();
                break;
            default:
                checker = new cUIHeroManagementPartyCheckerNormal();
                break;
        }

        return checker;
    }

    /// <summary>
    /// Both the title and the body are looked up as DataString keys, so result must be a key rather
    /// than display text.
    /// </summary>
    static public void ShowPopup(string result)
    {
        Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                        DataString.Get(result));
    }
}

/*
 * Maps a scene name to the names of popups tied to it, choosing the list by the current GlobalData
 * core type. Only "BattleNormal" is handled; any other scene, or a core type with no case, yields
 * null. Each call builds a new list, so a caller can change it without touching later results. A
 * battle list starts with mode-specific pause and result popups and ends with a shared tail of
 * option, hero-detail, equipment and achievement popups.
 */
using UnityEngine;
using System.Collections.Generic;

public class cScenePopupManager
{
    static Dictionary<string, int> clb;
    /// <summary>
    /// Returns null rather than an empty list for unhandled scene names, so callers need a null
    /// check before iterating.
    /// </summary>
    public static List<string> GetPopupNameList(string scene_name)
    {
        List<string> l = null;

        switch(scene_name)
        {
        case "BattleNormal":
            // The core type is read at call time, so the same scene name gives different lists in
            // different modes.
            l = GetBattleMain(GlobalData.Instance.CoreType);
        break;
        }

        return l;
    }

    /// <summary>
    /// Builds the mode-specific head, then appends the same 17 shared names. For example, Normal
    /// yields 5 + 17 = 22 names and Colosseum 3 + 17 = 20. A core type without a case leaves l null
    /// and skips the tail.
    /// </summary>
    static List<string> GetBattleMain(ECoreType core_type)
    {
        List<string> l = null;
        switch(core_type)
        {
        // Normal is the only mode here that lists a card-choice popup and a mission info popup.
        case ECoreType.Normal:
            l = new List<string>(){
            "Popup_Pause_Mission", "Popup_Result_Card_Choice",
            "Popup_ResultWin_New_New", "Popup_ResultLose_New"
            ,"Popup_Mission_info"
            };
            break;
        case ECoreType.Colosseum:
            l = new List<string>(){
            "Popup_Pause_Vs", "Popup_ResultWin_PVP_New", "Popup_ResultLose_PVP_New"
            };
            break;
        case ECoreType.FriendRaid:
            l = new List<string>(){
            "Popup_Pause_Friendvs", "Popup_Result_FriendRaid_New"
            };
            break;
        case ECoreType.GuildBattle:
            l = new List<string>(){
            "Popup_Pause_Siege", "Popup_Result_GuildBattle"
            };
            break;
        case ECoreType.GuildRaid:
            l = new List<string>(){
            "Popup_Pause_Raid", "Popup_Result_GuildRaid_New"
            };
            break;
        case ECoreType.GuildWar:
            l = new List<string>(){
            "Popup_Pause_Suppression", "Popup_Result_GuildWar"
            };
            break;
        case ECoreType.GlobalRaid:
            l = new List<string>(){
            "Popup_Pause_Event_Myungkea", "Popup_Result_GlobalRaid_New"
            };
            break;
        // FriendMatch lists only its win and lose popups, with no pause popup, so its list is 2 +
        // 17 names.
        case ECoreType.FriendMatch:
            l = new List<string>(){
                "Popup_ResultWin_Friendvs", "Popup_ResultLose_Friendvs"
            };
            break;
        }

        // The null check keeps unlisted modes returning null instead of a list holding only the
        // shared popups.
        if(l != null)
        {
            // The shared names go after the mode-specific ones, so mode popups always come first
            // in the returned order.
            l.Add("Popup_GameOption");
            l.Add("Popup_HeroDetailEquip");
            l.Add("Popup_HeroDetailEvolution");
            l.Add("Popup_HeroDetailEvolutionPlay");
            l.Add("Popup_HeroDetailEvolutionPlay_B");
            l.Add("Popup_HeroDetailHeroLimitBreak");
            l.Add("Popup_HeroDetailHeroMerge");
            l.Add("Popup_HeroDetailHeroMergePlay");
            l.Add("Popup_HeroDetailHeroUpgrade");
            l.Add("Popup_HeroDetailtranscendencePlay");
            l.Add("Popup_Equiment_Buildup");
            l.Add("Popup_UpgradeEquipItem");
            l.Add("Popup_ProductEquip");
            l.Add("Popup_MonBookHeroGetInfo");
            l.Add("Popup_Achieve");
            l.Add("Popup_Achieve_Reward");
            l.Add("Popup_TodayDungeon");
        }

        return l;
    }

    /// <summary>
    /// Builds a new per-mode list with no shared tail. The common hero-detail and equipment names
    /// are written out in each case, so a change to that set must be repeated in every case. Normal
    /// adds friend choice and the Limlt popups; GuildRaid and GlobalRaid add weapon choice and the
    /// Limlt popups. Colosseum, FriendRaid, GuildBattle and GuildWar share the same 17 names.
    /// </summary>
    static List<string> GetHeroManagement(ECoreType core_type)
    {
        List<string> l = null;
        switch(core_type)
        {
        case ECoreType.Normal:
            l = new List<string>(){
            "Popup_CommandFriendChoice", "Popup_Command_Limlt_Lv", "Popup_Command_Limlt_Money",
            "Popup_ChangeLeader", "Popup_HeroComboSet",
            "Popup_HeroDetailRenewal_New",
            "Popup_HeroDetailEquip",
            "Popup_HeroDetailEvolution",
            "Popup_HeroDetailEvolutionPlay",
            "Popup_HeroDetailEvolutionPlay_B",
            "Popup_HeroDetailHeroLimitBreak",
            "Popup_HeroDetailHeroMerge",
            "Popup_HeroDetailHeroMergePlay",
            "Popup_HeroDetailHeroUpgrade",
            "Popup_HeroDetailtranscendencePlay",
            "Popup_Equiment_Buildup",
            "Popup_UpgradeEquipItem",
            "Popup_Jewel",
            "Popup_ProductEquip",
            "Popup_MonBookHeroGetInfo"
            };
            break;
        case ECoreType.Colosseum:
            l = new List<string>(){"Popup_ChangeLeader", "Popup_HeroComboSet",
            "Popup_HeroDetailRenewal_New",
            "Popup_HeroDetailEquip",
            "Popup_HeroDetailEvolution",
            "Popup_HeroDetailEvolutionPlay",
            "Popup_HeroDetailEvolutionPlay_B",
            "Popup_HeroDetailHeroLimitBreak",
            "Popup_HeroDetailHeroMerge",
            "Popup_HeroDetailHeroMergePlay",
            "Popup_HeroDetailHeroUpgrade",
            "Popup_HeroDetailtranscendencePlay",
            "Popup_Equiment_Buildup",
            "Popup_UpgradeEquipItem",
            "Popup_Jewel",
            "Popup_ProductEquip",
            "Popup_MonBookHeroGetInfo"
            };
            break;
        case ECoreType.FriendRaid:
            l = new List<string>(){"Popup_ChangeLeader", "Popup_HeroComboSet",
            "Popup_HeroDetailRenewal_New",
            "Popup_HeroDetailEquip",
            "Popup_HeroDetailEvolution",
            "Popup_HeroDetailEvolutionPlay",
            "Popup_HeroDetailEvolutionPlay_B",
            "Popup_HeroDetailHeroLimitBreak",
            "Popup_HeroDetailHeroMerge",
            "Popup_HeroDetailHeroMergePlay",
            "Popup_HeroDetailHeroUpgrade",
            "Popup_HeroDetailtranscendencePlay",
            "Popup_Equiment_Buildup",
            "Popup_UpgradeEquipItem",
            "Popup_Jewel",
            "Popup_ProductEquip",
            "Popup_MonBookHeroGetInfo"
            };
            break;
        case ECoreType.GuildBattle:
            l = new List<string>(){"Popup_ChangeLeader", "Popup_HeroComboSet",
            "Popup_HeroDetailRenewal_New",
            "Popup_HeroDetailEquip",
            "Popup_HeroDetailEvolution",
            "Popup_HeroDetailEvolutionPlay",
            "Popup_HeroDetailEvolutionPlay_B",
            "Popup_HeroDetailHeroLimitBreak",
            "Popup_HeroDetailHeroMerge",
            "Popup_HeroDetailHeroMergePlay",
            "Popup_HeroDetailHeroUpgrade",
            "Popup_HeroDetailtranscendencePlay",
            "Popup_Equiment_Buildup",
            "Popup_UpgradeEquipItem",
            "Popup_Jewel",
            "Popup_ProductEquip",
            "Popup_MonBookHeroGetInfo"
            };
            break;
        case ECoreType.GuildRaid:
            l = new List<string>(){"Popup_CommandWeaponChoice",
            "Popup_Command_Limlt_Lv", "Popup_Command_Limlt_Money"
            ,"Popup_ChangeLeader", "Popup_HeroComboSet",
            "Popup_HeroDetailRenewal_New",
            "Popup_HeroDetailEquip",
            "Popup_HeroDetailEvolution",
            "Popup_HeroDetailEvolutionPlay",
            "Popup_HeroDetailEvolutionPlay_B",
            "Popup_HeroDetailHeroLimitBreak",
            "Popup_HeroDetailHeroMerge",
            "Popup_HeroDetailHeroMergePlay",
            "Popup_HeroDetailHeroUpgrade",
            "Popup_HeroDetailtranscendencePlay",
            "Popup_Equiment_Buildup",
            "Popup_UpgradeEquipItem",
            "Popup_Jewel",
            "Popup_ProductEquip",
            "Popup_MonBookHeroGetInfo"
            };
            break;
        case ECoreType.GuildWar:
            l = new List<string>(){"Popup_ChangeLeader", "Popup_HeroComboSet",
            "Popup_HeroDetailRenewal_New",
            "Popup_HeroDetailEquip",
            "Popup_HeroDetailEvolution",
            "Popup_HeroDetailEvolutionPlay",
            "Popup_HeroDetailEvolutionPlay_B",
            "Popup_HeroDetailHeroLimitBreak",
            "Popup_HeroDetailHeroMerge",
            "Popup_HeroDetailHeroMergePlay",
            "Popup_HeroDetailHeroUpgrade",
            "Popup_HeroDetailtranscendencePlay",
            "Popup_Equiment_Buildup",
            "Popup_UpgradeEquipItem",
            "Popup_Jewel",
            "Popup_ProductEquip",
            "Popup_MonBookHeroGetInfo"
            };
            break;
        case ECoreType.GlobalRaid:
            l = new List<string>(){"Popup_CommandWeaponChoice",
            "Popup_Command_Limlt_Lv", "Popup_Command_Limlt_Money"
            ,"Popup_ChangeLeader", "Popup_HeroComboSet",
            "Popup_HeroDetailRenewal_New",
            "Popup_HeroDetailEquip",
            "Popup_HeroDetailEvolution",
            "Popup_HeroDetailEvolutionPlay",
            "Popup_HeroDetailEvolutionPlay_B",
            "Popup_HeroDetailHeroLimitBreak",
            "Popup_HeroDetailHeroMerge",
            "Popup_HeroDetailHeroMergePlay",
            "Popup_HeroDetailHeroUpgrade",
            "Popup_HeroDetailtranscendencePlay",
            "Popup_Equiment_Buildup",
            "Popup_UpgradeEquipItem",
            "Popup_Jewel",
            "Popup_ProductEquip",
            "Popup_MonBookHeroGetInfo"
            };
            break;
        case ECoreType.FriendMatch:
            // FriendMatch gets an empty list, which a caller can tell apart from the null returned
            // for modes with no case.
            l = new List<string>();
            break;
        }
        return l;
    }
}

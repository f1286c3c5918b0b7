/// <summary>
/// Builds the string keys used to save settings and progress on the device. Most keys add the
/// static userNo so values can be kept apart per user. Some keys are fixed literals, and those are
/// shared by every account on the device. A few keys also add slot, group, world or content numbers
/// so one key name can cover many entries.
/// </summary>
public class PlayerPrefsString
{
    /// <summary>
    /// Every key that appends userNo changes when this value changes, so the same call can name
    /// different saved entries at different times.
    /// </summary>
    static string userNo = string.Empty;

    public static string GetSkillAISetting(int slotNo, int heroNo)
    {
        // With userNo "77", slot 1 and hero 45 give "a771_45". The underscore keeps the slot
        // digits apart from the hero digits.
        return "a" + userNo + slotNo + "_" + heroNo;
    }

    public static string GetLastWorldMap()
    {
        return "b" + userNo;
    }
    public static string GetLastField()
    {
        return "c" + userNo;
    }

    public static string GetBattleItem(int slotIndex)
    {
        // With userNo "77" and slot 2, the key is "d772". GlobalItemSetting reads and writes one
        // of these keys per battle item slot.
        return "d" + userNo + slotIndex.ToString();
    }

    public static string GetBattleLoc(int groupIdx, int pos)
    {
        // With userNo "77", group 1 and position 4, the key is "e771_4".
        return "e" + userNo + groupIdx.ToString() + "_" + pos.ToString();
    }

    public static string GetBattleGroup()
    {
        return "f" + userNo;
    }

    /// <summary>
    /// 대장 용병
    /// </summary>
    /// <param name="groupIdx"></param>
    /// <returns></returns>
    public static string GetBattleGroupLeader(int groupIdx)
    {
        // With userNo "77" and group 3, the key is "capt773".
        return "capt" + userNo + groupIdx.ToString();
    }

    public static string GetActionTutorial()
    {
        return "g1" + userNo;
    }

    public static string GetUserGuide1()
    {
        return "h" + userNo;
    }

    public static string GetFriendDeleteDt()
    {
        return "j" + userNo;
    }

    public static string GetFriendDeleteCnt()
    {
        return "k" + userNo;
    }

    public static string GetBattleView()
    {
        return "l" + userNo;
    }

    public static string GetSound()
    {
        // This and the other sound and music keys below take no userNo, so these options apply to
        // every account on the device.
        return "etm_sound";
    }
    public static string GetBGM()
    {
        return "etm_bgm";
    }

    public static string GetSoundVolume()
    {
        return "etm_sound_vol";
    }

    public static string GetBGMVolume()
    {
        return "etm_bgm_vol";
    }
		
	public static string GetBattleGage()
    {
        // The battle display keys from here to GetBattleSpeed put userNo after a readable prefix,
        // for example "battle_speed77" when userNo is "77".
        return "battle_gage" + userNo;
    }
    public static string GetBattleStatus()
    {
        return "battle_status" + userNo;
    }
    public static string GetBattleAI()
    {
        return "battle_ai" + userNo;
    }
    public static string GetBattleSpeed()
    {
        return "battle_speed" + userNo;
    }

    public static string GetBjMessageLastTime()
    {
        return "bj1" + userNo;
    }

    public static string GetBjGiftLastTime()
    {
        return "bj2" + userNo;
    }

    public static string GetBjGiftCount()
    {
        return "bj3" + userNo;
    }

    public static string GetPushKey()
    {
        // GameInfo.SendGCM2Server saves the push key under this fixed key, so only one push key is
        // kept per device.
        return "etm_gcmid";
    }

    public static string GetLastChatCh()
    {
        return "etm_lastChatCH" + userNo;
    }

    public static string GetLastUserID()
    {
        // Fixed key, so only one last-used ID is remembered on the device, not one per user.
        return "etm_lastUseId";
    }

    public static string GetDevicePw()
    {
        return "etm_DevicePw";
    }

    public static string GetLastDisposition()
    {
        return "last_dp" + userNo;
    }

    public static string GetLastMonBookType()
    {
        return "monbk_tp" + userNo;
    }

    public static string GetLastMonBookHeroType()
    {
        return "monbkhero_tp" + userNo;
    }

    public static string GetLastMonBookEquipType()
    {
        return "monbkequip_tp" + userNo;
    }

    public static string GetTermAgree()
    {
        return "cs_tagr";
    }

    public static string GetLastForceTutorial(int tuto_no)
    {
        // With userNo "77" and tutorial 5, the key is "tutorialforce_tp775". GetLastSelectTutorial
        // builds the same shape with its own prefix.
        return "tutorialforce_tp" + userNo + tuto_no.ToString();
    }

    public static string GetLastSelectTutorial(int tuto_no)
    {
        return "tutorialselect_tp" + userNo + tuto_no.ToString();
    }

    public static string GetStageShowLobbyUI()
    {
        return "stage_show_lobbyui" + userNo;
    }

    public static string GetHellMovie()
    {
        return "hell_movie" + userNo;
    }

    public static string GetExperienceFriendUse()
    {
        return "experience_friend_use" + userNo;
    }

    public static string GetExperienceFriendDay()
    {
        return "experience_friend_day" + userNo;
    }

    public static string GetMyFriendUpdateTime(int user_no)
    {
        // This uses the user_no argument instead of the userNo field, so one device can keep an
        // update time for each friend number passed in.
        return "myfriend_update_time" + user_no;
    }

    public static string GetFirstStageClear(int world_no)
    {
        // Here the world number comes before userNo. World 3 with userNo "77" gives
        // "first_stage_clear377".
        return string.Format("first_stage_clear{0}{1}", world_no, userNo);
    }

    public static string GetServerNotice(int noti_type, int noti_seq)
    {
        // The parts are joined with underscores. userNo "77", type 2 and sequence 15 give
        // "noti_seq_77_2_15".
        return string.Format("noti_seq_{0}_{1}_{2}", userNo, noti_type, noti_seq);
    }

    public static string GetNewContent(string content_key)
    {
        // The content key is added as is after the user number. userNo "77" with "shop" gives
        // "nav_77_shop".
        return string.Format("nav_{0}_{1}", userNo, content_key);
    }

    public static string GetSendHonorToFriendUse(int friend_no)
    {
        // With userNo "77" and friend 12, the key is "send_honor_friend_use7712". The matching day
        // key below uses the same order.
        return "send_honor_friend_use" + userNo + friend_no.ToString();
    }

    public static string GetSendHonorToFriendDay(int friend_no)
    {
        return "send_honor_friend_day" + userNo + friend_no.ToString();
    }

    public static string GetFirstField(int field_info_no)
    {
        // With userNo "77" and field 101, the key is "is_first_field77101".
        return "is_first_field" + userNo + field_info_no;
    }

    public static string GetTutorialHeroPosition(int group_no)
    {
        // With userNo "77" and group 2, the key is "tuto_hero_pos77_2".
        return "tuto_hero_pos" + userNo + "_" + group_no;
    }

    public static string GetBattleAnimToolMapName()
    {
        // The tool keys up to GetEffectTestToolHeroInfoNo take no parameters, so each one names a
        // single device-wide entry.
        return "battle_anim_tool_map_name";
    }

    public static string GetBattleAnimToolHeroInfoNo()
    {
        return "battle_anim_tool_hero_info_no";
    }

    public static string GetBattleAnimToolBossInfoNo()
    {
        return "battle_anim_tool_boss_info_no";
    }

    public static string GetKeyframeToolMapName()
    {
        return "keyframe_tool_map_name";
    }

    public static string GetKeyframeToolHeroInfoNo()
    {
        return "keyframe_tool_hero_info_no";
    }

    public static string GetKeyframeToolBossInfoNo()
    {
        return "keyframe_tool_boss_info_no";
    }

    public static string GetEffectTestToolHeroInfoNo()
    {
        return "effect_test_hero_info_no";
    }

    public static string GetBattleAutoMode()
    {
        // The battle option keys from here through GetQualitySetting are fixed. A change saved
        // under one account is seen by any account on the device.
        return "battle_auto_mode";
    }

    public static string GetBattleShowAddtiveIcon()
    {
        return "battle_show_addtive_icon";
    }

    public static string GetBattleSkillReserveCount()
    {
        return "battle_skill_reserve_count";
    }

    public static string GetBattleVibrate()
    {
        return "battle_vibrate";
    }

    public static string GetBattleRandDmg()
    {
        return "battle_rand_damage";
    }

    public static string GetShowScenario()
    {
        return "show_scenario";
    }

    public static string GetTargetFrameRate()
    {
        return "target_frame_rate";
    }

    public static string GetSkillEffect()
    {
        return "skill_effect";
    }

    public static string GetPushRecvYN()
    {
        return "push_yn";
    }

    public static string GetSMSRecvYN()
    {
        return "sms_yn";
    }

    public static string GetAgreePush()
    {
        return "agree_push";
    }

    public static string GetAgreeSMS()
    {
        return "agree_sms";
    }

    public static string GetQualitySetting()
    {
        return "quality_setting";
    }

    public static string GetLockShowEffect(int lock_info_no)
    {
        // This key has no userNo, only the lock number. Lock 8 gives "lock_show_effect8".
        return "lock_show_effect" + lock_info_no;
    }

    public static string GetShowOpeningMovie()
    {
        return "show_opening_movie";
    }

    public static string GetDailyDungeonDifficultyIndex()
    {
        return "daily_dungeon_difficulty_index";
    }

    public static string GetPrevGuildLevel()
    {
        return "prev_guild_level";
    }

    public static string GetRaidShopIndex()
    {
        // The raid shop index is one of the few keys in this later group that is kept per user.
        return "raid_shop_index" + userNo;
    }

    public static string GetMyFavorite()
    {
        return "my_favorite";
    }

    public static string GetSelectMenuIndex()
    {
        return "select_menu_index";
    }

    public static string GetAlignIndex()
    {
        return "align_index";
    }

    public static string GetGachaHeroActionTime()
    {
        // The action time keys from here through GetGuildStruggleActionTime are fixed names, each
        // holding one device-wide value.
        return "gacha_hero_action_time";
    }

    public static string GetGachaEquipActionTime()
    {
        return "gacha_equip_action_time";
    }

    public static string GetHeroUpgradeActionTime()
    {
        return "hero_upgrade_action_time";
    }

    public static string GetEquipUpgradeActionTime()
    {
        return "equip_upgrade_action_time";
    }

    public static string GetPlunderActionTime()
    {
        return "plunder_action_time";
    }

    public static string GetOccupyActionTime()
    {
        return "occupy_action_time";
    }

    public static string GetPVPActionTime()
    {
        return "pvp_action_time";
    }

    public static string GetGuildJoinActionTime()
    {
        return "guild_join_action_time";
    }

    public static string GetGuildAttendanceActionTime()
    {
        return "guild_attendance_action_time";
    }

    public static string GetDailyDungeonActionTime()
    {
        return "daily_dungeon_action_time";
    }

    public static string GetEquipMakeActionTime()
    {
        return "equip_make_action_time";
    }

    public static string GetExploreActionTime()
    {
        return "explore_action_time";
    }

    public static string GetMessageBoxActionTime()
    {
        return "message_box_action_time";
    }

    public static string GetGuildStruggleActionTime()
    {
        return "guild_struggle_action_time";
    }

    public static string GetIsShowNoticeNavigation()
    {
        return "is_show_notice_navigation";
    }

    public static string GetRecentDamageReportTime()
    {
        return "recent_damage_report_time";
    }

    /// <summary>
    /// The history sequence keys are fixed, so the last seen plunder and occupy entries are shared
    /// across accounts on the device.
    /// </summary>
    public static string GetLastLandPlunderHistorySeq()
    {
        return "last_land_plunder_history_seq";
    }

    public static string GetLastLandOccupyHistorySeq()
    {
        return "last_land_occupy_history_seq";
    }

    public static string GetWebReviewReward()
    {
        return "web_review_reward";
    }

    public static string GetIsShowNehterBossAppearEffect()
    {
        return "is_show_nether_boss_appear_effect";
    }

    public static string GetIsShowMyunggeOpenEffect()
    {
        return "is_show_myungge_open_effect";
    }

    public static string GetGuildAttendanceDate()
    {
        return "guild_attendance_date";
    }

    public static string GetMacroFriendBoss()
    {
        return "macro_friend_boss";
    }

    public static string GetMacroNotiNavi()
    {
        return "macro_noti_navi";
    }

    public static string GetOccupyLandList()
    {
        return "occupy_land_list";
    }

    public static string GetIsShowAchieveNoti(int achieve_group_no, int achieve_level)
    {
        // The parts are passed in order to LocalDefine.GetConcatString: prefix, group, an
        // underscore, then level. No userNo is included.
        return LocalDefine.GetConcatString("is_show_achieve_noti", achieve_group_no, "_", achieve_level);
    }

    public static string GetTalentSection()
    {
        // Fixed key with no parameters.
        return "talent_section";
    }
}

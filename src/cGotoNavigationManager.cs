/*
 * Turns a navigation target value into the matching screen change. GotoNavigation first asks
 * CheckGotoImpossible whether the target is blocked, then hands it to one private Goto method.
 * That method either loads a scene by name or adds a popup prefab under the popup event handler's
 * object. Some targets first run server requests: the Goto method assigns Protocol.OnFinish or a
 * query callback and issues the requests, and the Result handlers fill GlobalData or shop data and
 * report 1 or 0 to the queue before any popup is built. ShowGotoImpossible builds the blocked
 * notice from lock menu table conditions, and GetNavigationName gives each target a display label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Declares no fields of its own; everything it reads or writes lives in singletons such as
/// GlobalData, cLockMenuManager, cNavigationManager and Protocol, and this instance is passed only
/// as the owner of the network receivers.
/// </summary>
public class cGotoNavigationManager
{
    #region Variables

    /// <summary>
    /// Navigation targets are numbered in blocks of ten per menu group. A member without an
    /// explicit value takes the previous value plus one, so BattleField_Daily is 12, Achieve_Daily
    /// is 44 and Guild_Popup_Lobby is 76.
    /// </summary>
    public enum ENavigationInfo
    {
        /// <summary>
        /// Sentinel for no target; CheckGotoImpossible reports it as impossible, so GotoNavigation
        /// returns false for it without showing any popup.
        /// </summary>
        None = -1,

        //전투
        BattleField_Mission = 11,
        BattleField_Daily,
        BattleField_Season,
        BattleField_Event,

        //전투>영웅관리
        HeroManagement = 21,

        //전투>몬스터북
        Monbook_Hero = 31,
        Monbook_Set,
        Monbook_Equip,

        //전투>업적
        Achieve_Hero = 41,
        Achieve_Battle,
        Achieve_Equip,
        Achieve_Daily,

        //상단>탐험대
        Explorer = 51,

        //상단>친구
        Friend_MyFriends = 61,
        Friend_FindFriend,
        Friend_SNS,
        Friend_Visit,

        //길드
        Guild_Lobby = 71,
        Guild_AlianceWar,
        Guild_GuildBattle,
        Guild_GuildRaid,
        Guild_GuildWar,
        Guild_Popup_Lobby,

        //콜로세움
        Colosseum = 81,

        //보스리스트
        BossList = 91,

        //무한의 탑
        InfinityTowerOrdeal = 101,
        InfinityTowerChallenge = 102,

        //신대륙
        NewLand = 111,

        //하단 메시지
        MessageBox = 121,

        //하단 레벨업(영주의 재능)
        LordTalent = 131,

        //하단 로비
        Lobby = 141,

        //하단 보상(우편)
        Gift = 151,

        //하단 인벤토리
        Inventory = 161,

        //신대륙(설치완료버전)
        NewLand_New = 171,

        //인벤토리
        Inventory_Hero = 181,
        /// <summary>
        /// Explicit values continue the 181 block; each maps to one fixed inventory tab in
        /// GotoNavigation.
        /// </summary>
        Inventory_UpgradeStone = 182,
        Inventory_Material = 183,
        Inventory_Jewel = 184,
        Inventory_Equip = 185,

		//길드쟁탈전
		Guild_Struggle = 191,

        //상점
        Shop_Gatcha = 201,
        Shop_Star = 202,
        Shop_AP = 203,
        Shop_Gold = 204,
        Shop_Set = 205,
        Shop_Combine = 206,
        Shop_Pvp = 207,

		/// <summary>
		/// Guild and challenge shop sit in the 201 shop block with explicit values, so Shop_Oksae
		/// is 210.
		/// </summary>
		Shop_Guild = 208,
		Shop_Challenge = 209,
        Shop_Oksae=210,

        /// <summary>
        /// Raid_Select takes 211, directly after the shop block, rather than opening a new block of
        /// ten.
        /// </summary>
        Raid_Select=211,



    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns true once a target has been handed to its Goto method, even when that method then
    /// does nothing, for example after a failed guild query or with no daily field. False means
    /// CheckGotoImpossible blocked the target (and may already have shown a notice) or there is no
    /// case for it here. arg is read only for Gift and Inventory.
    /// </summary>
    public bool GotoNavigation(ENavigationInfo navigation_info, params object[] arg)
    {
        // Uses the default is_show_alert of true, so a blocked target shows its notice before this
        // returns false.
        if (CheckGotoImpossible(navigation_info) == true)
            return false;

        // A value with no case below, such as Shop_Oksae (210), drops to the final false even
        // though CheckGotoImpossible let it through.
        switch (navigation_info)
        {
            //전투
            case ENavigationInfo.BattleField_Mission:
            // Mission, Season and Event share GotoBattleField, which branches again on the value.
            case ENavigationInfo.BattleField_Season:
            case ENavigationInfo.BattleField_Event:
                GotoBattleField(navigation_info);
                return true;

            //일일던전
            case ENavigationInfo.BattleField_Daily:
                // The daily dungeon opens a popup rather than a scene, so it has its own method
                // and lock check.
                GotoDailyDungeon(navigation_info);
                return true;

            //영웅관리
            case ENavigationInfo.HeroManagement:
                GotoHeroManagement(navigation_info);
                return true;

            //몬스터북
            case ENavigationInfo.Monbook_Hero:
            case ENavigationInfo.Monbook_Set:
            case ENavigationInfo.Monbook_Equip:
                // All three Monbook values load the same scene; the specific value is not passed
                // on.
                GotoMonbook(navigation_info);
                return true;

            //업적
            case ENavigationInfo.Achieve_Hero:
            case ENavigationInfo.Achieve_Battle:
            case ENavigationInfo.Achieve_Equip:
            case ENavigationInfo.Achieve_Daily:
                // The four achievement values open the same popup; GotoAchieve does not branch on
                // the value.
                GotoAchieve(navigation_info);
                return true;

            //탐험대
            case ENavigationInfo.Explorer:
                GotoExplorer(navigation_info);
                return true;

            //친구
            case ENavigationInfo.Friend_MyFriends:
            case ENavigationInfo.Friend_FindFriend:
            case ENavigationInfo.Friend_SNS:
            case ENavigationInfo.Friend_Visit:
                // The four friend values share one popup and differ only in the tab GotoFriend
                // selects.
                GotoFriend(navigation_info);
                return true;

            //길드
            case ENavigationInfo.Guild_Lobby:
            case ENavigationInfo.Guild_AlianceWar:
            case ENavigationInfo.Guild_GuildBattle:
            case ENavigationInfo.Guild_GuildRaid:
            case ENavigationInfo.Guild_GuildWar:
                // These five values reach GotoGuild. Each has its own check in
                // CheckGotoImpossible, and Guild_Lobby's check uses lock id 5.
                GotoGuild(navigation_info);
                return true;

            // The popup lobby is separate from the scene-based guild entries above, and
            // CheckGotoImpossible has no case for it, so it is never blocked there.
            case ENavigationInfo.Guild_Popup_Lobby:
                GoToGuildPopupLobby(navigation_info);
                return true;

            //콜로세움
            case ENavigationInfo.Colosseum:
                GotoColosseum(navigation_info);
                return true;

            //보스리스트
            case ENavigationInfo.BossList:
                GotoBossList(navigation_info);
                return true;

            //무한의탑 모의전
            case ENavigationInfo.InfinityTowerOrdeal:
                GotoInfinityTowerOrdeal(navigation_info);
                return true;

            //무한의탑 공략전
            case ENavigationInfo.InfinityTowerChallenge:
                GotoInfinityTowerChallenge(navigation_info);
                return true;

            //신대륙
            case ENavigationInfo.NewLand:
                GotoNewLand(navigation_info);
                return true;

            //우편함
            case ENavigationInfo.MessageBox:
                GotoMessageBox(navigation_info);
                return true;

            //영주의 재능
            case ENavigationInfo.LordTalent:
                GotoLordTalent(navigation_info);
                return true;

            //메인로비
            case ENavigationInfo.Lobby:
                GotoLobby(navigation_info);
                return true;

            //우편함
            case ENavigationInfo.Gift:
                // arg[0] must be a boxed int: the unboxing cast throws InvalidCastException for
                // any other boxed type, such as a long or an enum value. Without an argument,
                // GotoGift uses its default menu index of 1.
                if (arg != null && arg.Length > 0)
                    GotoGift(navigation_info, (int)arg[0]);
                else
                    GotoGift(navigation_info);
                return true;

            //인벤토리
            case ENavigationInfo.Inventory:
                // arg[0] is unboxed as int and then cast to the tab enum, so callers pass the
                // tab's integer value. An int with no matching tab member still casts without
                // error, and with no argument the hero piece tab opens.
                if (arg != null && arg.Length > 0)
                    GotoInventory(navigation_info, (cUIInventory.TapType)(int)arg[0]);
                else
                    GotoInventory(navigation_info, cUIInventory.TapType.HeroPiece);
                return true;

            //신대륙 본부와 데이터 동일
            case ENavigationInfo.NewLand_New:
                // NewLand_New loads the same scene and clears the same new-content marker as
                // NewLand.
                GotoNewLand(navigation_info);
                return true;

            //인벤토리 영웅조각
            case ENavigationInfo.Inventory_Hero:
                // Each Inventory_* value fixes the first tab and, unlike Inventory, ignores arg.
                GotoInventory(navigation_info, cUIInventory.TapType.HeroPiece);
                return true;

            //인벤토리 강화석
            case ENavigationInfo.Inventory_UpgradeStone:
                GotoInventory(navigation_info, cUIInventory.TapType.StrengthenStone);
                return true;

            //인벤토리 재료
            case ENavigationInfo.Inventory_Material:
                GotoInventory(navigation_info, cUIInventory.TapType.Material);
                return true;

            //인벤토리 보석
            case ENavigationInfo.Inventory_Jewel:
                GotoInventory(navigation_info, cUIInventory.TapType.Jewel);
                return true;

            //인벤토리 장비
            case ENavigationInfo.Inventory_Equip:
                GotoInventory(navigation_info, cUIInventory.TapType.Equip);
                return true;

			// Runs two chained server queries before any scene change, so true here only means the
			// queries were started.
			case ENavigationInfo.Guild_Struggle:
				GotoGuildStruggle(navigation_info);
				return true;

            //소환
            case ENavigationInfo.Shop_Gatcha:
                // The summon shop only instantiates its popup; no data request comes first.
                GotoSummonShop(navigation_info);
                return true;

            //상점/일반
            case ENavigationInfo.Shop_Star:
            // These six values share one popup and differ only in the tab chosen after the shop
            // data request finishes.
            case ENavigationInfo.Shop_AP:
            case ENavigationInfo.Shop_Gold:
            case ENavigationInfo.Shop_Pvp:
			case ENavigationInfo.Shop_Guild:
			case ENavigationInfo.Shop_Challenge:
                GotoShopNormal(navigation_info);
                return true;

            //상점/스페셜
            case ENavigationInfo.Shop_Set:
                // Shop_Set is the only target routed to the special shop.
                GotoShopSpecial(navigation_info);
                return true;

            //상점/오싹응모
            case ENavigationInfo.Shop_Combine:
                GotoCombineShop(navigation_info);
                return true;

            // CheckGotoImpossible has no case for Raid_Select, so this scene load is never
            // blocked.
            case ENavigationInfo.Raid_Select:
                GotoRaidSelect(navigation_info);
                return true;
        }

        // Reached only for values with no case above; CheckGotoImpossible returns false for those
        // without showing a notice, so the caller gets false with nothing shown.
        return false;
    }

    /// <summary>
    /// Writes the static stage number and entry type on cFieldData and cBattleField before
    /// requesting the BattleField scene, so they already hold the new values when the load is asked
    /// for. Values other than the three battle targets do nothing here.
    /// </summary>
    private void GotoBattleField(ENavigationInfo navigation_info)
    {
        switch (navigation_info)
        {
            //전투-이벤트던전
            case ENavigationInfo.BattleField_Event:
                // Looks up the field whose type is 9. If none exists the method returns without
                // loading a scene, while GotoNavigation still returns true.
                DataFormField info = GameData.Instance.mField.GetWithFieldType(9);

                if (info == null)
                    return;

                cFieldData.mSelectStageNo = info.fieldInfoNo;
                // Only the event branch sets CoreType to Normal and calls ShowSubContent; the
                // mission branch leaves CoreType as it was.
                cBattleField.EnterType = cBattleField.eEnterType.Special;
                GlobalData.Instance.CoreType = ECoreType.Normal;
                ATManager.getInstance().ShowSubContent();
                SceneChanger.LoadLevel("BattleField");
                break;

            //전투-미션
            case ENavigationInfo.BattleField_Mission:
            case ENavigationInfo.BattleField_Season:
                // Mission and Season both write stage 0 and the Mission entry type, so the two
                // values enter the same way.
                cFieldData.mSelectStageNo = 0;
                cBattleField.EnterType = cBattleField.eEnterType.Mission;
                SceneChanger.LoadLevel("BattleField");
                break;
        }
    }

    /// <summary>
    /// Resets the core type to None before building the hero management UI in its Mission group;
    /// navigation_info is not read.
    /// </summary>
    private void GotoHeroManagement(ENavigationInfo navigation_info)
    {
        GlobalData.Instance.CoreType = ECoreType.None;

        cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission);
    }

    private void GotoMonbook(ENavigationInfo navigation_info)
    {
        SceneChanger.LoadLevel("MonBook");
    }

    /// <summary>
    /// Finds the daily special field and opens the daily dungeon popup for it at the difficulty
    /// index the player last stored.
    /// </summary>
    private void GotoDailyDungeon(ENavigationInfo navigation_info)
    {
        List<MetaData.cSpecialFieldDataInfo> info = MetaData.SpecialFieldDataList;

        MetaData.cSpecialFieldDataInfo special_field_info = null;

        // The loop does not break, so with several daily entries the last one in the list is used.
        // With none, the method returns without opening anything.
        for (int i = 0; i < info.Count; ++i)
        {
            if (info[i].field_type == Types.FIELD_TYPE_DAILY)
            {
                special_field_info = info[i];
            }
        }

        if (special_field_info == null)
            return;

        // Parented to the popup event handler's object, like the other popups here except
        // GotoExplorer's.
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_TodayDungeon");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cUIDailyDungeon setter = go.GetComponent<cUIDailyDungeon>();

        // Falls back to difficulty index 0 when no value has been stored yet.
        int difficulty_index = cCustomPrefs.GetInt(PlayerPrefsString.GetDailyDungeonDifficultyIndex(), 0);

        setter.SetData(special_field_info, difficulty_index, 0);
        // After the wait, the listener that is handed in gets CreateFinished. Every call of this
        // helper in this class passes false as its third argument.
        LocalDefine.WaitFrameDropWithTweenAutoTouchLock(go, setter, false, new LocalDefine.ICreateListenerDelegate((ICreateListener listener) => 
        { 
            listener.CreateFinished();
        }));
    }

    /// <summary>
    /// Locks the screen without an image while the achievement list is fetched. The popup is
    /// created and the lock released only inside the AchieveList callback, so the screen stays
    /// locked until that callback runs.
    /// </summary>
    private void GotoAchieve(ENavigationInfo navigation_info)
    {
        ScreenLock.Instance.LockWithoutImg();

        GlobalData.Instance.UserInfo.mAchieve.AchieveList(delegate()
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Achieve");
            GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

            cUIAchieve competition = go.GetComponent<cUIAchieve>();
            // setData is called before the unlock, so the popup is filled in by the time input
            // returns.
            competition.setData();

            ScreenLock.Instance.UnLock();

        });
    }

    /// <summary>
    /// This popup is added with a null parent, unlike the others in this class.
    /// </summary>
    private void GotoExplorer(ENavigationInfo navigation_info)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Explore_New");
        GameObject go = NGUITools.AddChild(null, prefab);

        cExplore explore = go.GetComponent<cExplore>();
        explore.setData();
    }

    /// <summary>
    /// Opens the friends popup with null data, then picks the tab from the target. The tab numbers
    /// do not follow enum order: MyFriends gives 0, FindFriend 1, Visit 2 and SNS 3, so Friend_SNS
    /// (63) opens tab 3.
    /// </summary>
    private void GotoFriend(ENavigationInfo navigation_info)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_LobbyFriends");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cUILobbyFriends friend = go.GetComponent<cUILobbyFriends>();
        friend.setData(null);

        switch (navigation_info)
        {
            case ENavigationInfo.Friend_MyFriends:
                friend.setTab(0);
                break;

            case ENavigationInfo.Friend_FindFriend:
                friend.setTab(1);
                break;

            case ENavigationInfo.Friend_Visit:
                friend.setTab(2);
                break;

            case ENavigationInfo.Friend_SNS:
                friend.setTab(3);
                break;
        }
    }

    /// <summary>
    /// Plain scene load; navigation_info is not read.
    /// </summary>
    void GotoRaidSelect(ENavigationInfo navigation_info)
    {
        SceneChanger.LoadLevel("RaidSelect");
    }

    /// <summary>
    /// Needs a guild number and returns silently when it is 0. It queries struggle info for the
    /// guild and, only on success, the player's own struggle info. Only when both succeed does it
    /// set CoreType to GuildStruggle and load the lobby scene; any failure leaves the player where
    /// they are, with no message from this method.
    /// </summary>
    void GotoGuildStruggle(ENavigationInfo navigation_info)
	{
		int guild_no = GlobalData.Instance.UserInfo.mGuildNo;

		if (guild_no == 0)
			return;

		cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleInfo(guild_no, delegate(cGuildStruggleQuery.EResult result)
		{
			if (result == cGuildStruggleQuery.EResult.Success)
			{
				cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo(delegate(cGuildStruggleQuery.EResult result2)
				{
					if (result2 == cGuildStruggleQuery.EResult.Success)
					{
						GlobalData.Instance.CoreType = ECoreType.GuildStruggle;
						SceneChanger.LoadLevel("GuildStruggleLobby");
					}
				});
			}
		});
	}

	/// <summary>
	/// Without a guild (number 0), every guild target loads GuildLobby and the switch is skipped.
	/// With a guild, Guild_Lobby, GuildBattle and GuildRaid load scenes, GuildWar runs
	/// GoToGuildWar, and AlianceWar only shows a notice.
	/// </summary>
	private void GotoGuild(ENavigationInfo navigation_info)
    {
        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
        {
            SceneChanger.LoadLevel("GuildLobby");
            return;
        }

        switch (navigation_info)
        {
            case ENavigationInfo.Guild_Lobby:
                SceneChanger.LoadLevel("GuildLobby");
                break;

            case ENavigationInfo.Guild_GuildBattle:
                SceneChanger.LoadLevel("GuildBattleTeamLobby");
                break;

            case ENavigationInfo.Guild_GuildRaid:
                SceneChanger.LoadLevel("GuildRaidSelect");
                break;

            case ENavigationInfo.Guild_GuildWar:
                GoToGuildWar();
                break;

            case ENavigationInfo.Guild_AlianceWar:
                // Alliance war shows a notice popup and does not move anywhere.
                Popup.Show(DataString.Get("UI_ALERT_IS_UPDATE_ALIENCE_WAR"));
                break;
        }
    }
    /// <summary>
    /// Clears the GuildWar new-content marker, then runs the same two chained struggle queries as
    /// GotoGuildStruggle and ends in the GuildStruggleLobby scene only if both succeed.
    /// </summary>
    void GoToGuildWar()
    {
		int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
		if (guild_no == 0)
		{
			return;
		}

        // When GuildWar is still flagged as new content, unlocks it and saves the Battle content
        // flags locally. This happens before the queries, whatever their results.
        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.GuildWar))
        {
            cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildWar);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
        }

		// 길드 쟁탈전을 보여줍니다.
		cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleInfo(guild_no, delegate(cGuildStruggleQuery.EResult result)
		{
			if (result == cGuildStruggleQuery.EResult.Success)
			{
				cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo(delegate(cGuildStruggleQuery.EResult result2)
				{
					if (result2 == cGuildStruggleQuery.EResult.Success)
					{
						GlobalData.Instance.CoreType = ECoreType.GuildStruggle;
						SceneChanger.LoadLevel("GuildStruggleLobby");
					}
				});
			}
		});

		// Runs right after the query call returns, not from its callbacks, so it runs whether or
		// not the scene change happens later.
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.ScrambleClick);
	}

    /// <summary>
    /// Has two paths. Without a guild it opens the guild lobby popup at once unless lock 5 is set.
    /// With a guild it assigns Protocol.OnFinish and issues the guild requests, and the popup is
    /// built only when they finish successfully.
    /// </summary>
    private void GoToGuildPopupLobby(ENavigationInfo navigation_info)
    {
        int guild_no = GlobalData.Instance.UserInfo.mGuildNo;

        if (guild_no == 0)
        {
            // Same lock id 5 that CheckGotoImpossibleGuild checks; here a set lock returns
            // silently, with no notice.
            if (cLockMenuManager.Instance.IsLock(5) == true)
                return;

            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Lobby");
            GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            LocalDefine.WaitFrameDropWithTweenAutoTouchLock(go, go.GetComponent<cGuildPopup>(), false, new LocalDefine.ICreateListenerDelegate((ICreateListener listener) =>
            {
            }));

        }
        else
        {
            // OnFinish is assigned before the requests below are issued. When is_success is false,
            // nothing is shown and no popup is created.
            Protocol.OnFinish = (bool is_success) =>
            {
                if (is_success == true)
				{
					// The connect time is recorded before the lock check, so it is updated even
					// when lock 5 then stops the popup.
					GlobalData.Instance.GuildDataInfo.GuildProtocolTimeCheck.SetPrevConnectTime();

                    if (cLockMenuManager.Instance.IsLock(5) == true)
                        return;

                    GameObject prefab_guild = LocalDefine.GetPopupPrefab("Popup_Guild_Lobby");
                    GameObject go_guild = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab_guild);

                    cGuildPopup setter_guild = go_guild.GetComponent<cGuildPopup>();
                    // On close, runs the navigation manager's pending close callback once and
                    // clears it, so a later close does not call it again.
                    setter_guild.prevCloseCallback = delegate()
                    {
                        if (cNavigationManager.Instance.NavigationPrevClosedCallback != null)
                        {
                            cNavigationManager.Instance.NavigationPrevClosedCallback();
                            cNavigationManager.Instance.NavigationPrevClosedCallback = null;
                        }
                    };

                    LocalDefine.WaitFrameDropWithTweenAutoTouchLock(go_guild, go_guild.GetComponent<cGuildPopup>(), false, new LocalDefine.ICreateListenerDelegate((ICreateListener listener) =>
                    {
                    }));
                }
            };

            // Only the day of the month is stored and compared, so a stored 5 matches the 5th of
            // any month. Attendance is sent when the days differ or no attendance data is held.
            int attendance_date = cCustomPrefs.GetInt(PlayerPrefsString.GetGuildAttendanceDate(), 0);
            bool is_attendance_today = (attendance_date == DateTime.Now.Day) ? true : false;

            // When needed, attendance is issued before GuildMyInfo and GuildInfo.
            if (is_attendance_today == false || GlobalData.Instance.GuildDataInfo.GuildAttendanceData == null)
                Protocol.GuildSetAttendance(new tNetworkReceiver(this, ResultGuildSetAttendance, cNetworkManager.ERetryType.ForceRetry));

            Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
            // Issued after GuildMyInfo; ResultGuildInfo compares against the MyGuildInfo that
            // ResultGuildMyInfo replaces.
            Protocol.GuildInfo(guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
        }

		// Reached on both paths, except when the no-guild path returned early because of lock 5.
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.GuildClick);
	}

    /// <summary>
    /// On status 200, replaces MyGuildInfo with a new object built from the response and reports 1
    /// to continue the queue. For other statuses, a global error reports 0 at once; otherwise an
    /// error popup is shown and 0 is reported only when its OK is clicked.
    /// </summary>
    private void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                {
                    JsonData root = res.ResultJson;

                    GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
                    GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(root);

                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = delegate()
                {
                    next_step_callback(0);
                };
                break;
        }
    }

    /// <summary>
    /// Builds a GuildInfo from the response. If its guild number equals MyGuildInfo's, MyGuildInfo
    /// is rebuilt from the same JSON and the GuildInfo is also kept as MyGuildDetailInfo.
    /// CurrentGuildDetailInfo is set on every success, and errors are handled as in
    /// ResultGuildMyInfo.
    /// </summary>
    private void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                {
                    JsonData root = res.ResultJson;

                    GuildInfo guild_info = new GuildInfo();
                    guild_info.Build(root);

                    // Reads MyGuildInfo.guild_no, so MyGuildInfo must already be set; a null
                    // MyGuildInfo here throws NullReferenceException.
                    if (guild_info.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no)
                    {
                        GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(root);
                        GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = guild_info;
                    }

                    GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = guild_info;

                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = delegate()
                {
                    next_step_callback(0);
                };
                break;
        }
    }

    /// <summary>
    /// On success, stores cTime.Now_Unix as the action time and today's day of month, saves user
    /// prefs, and replaces the attendance data from the response. The stored day is what
    /// GoToGuildPopupLobby compares to skip the request later. Errors are handled as in the other
    /// guild handlers.
    /// </summary>
    private void ResultGuildSetAttendance(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                {
                    JsonData root = res.ResultJson;

                    cCustomPrefs.SetInt(PlayerPrefsString.GetGuildAttendanceActionTime(), cTime.Now_Unix, true);
                    cCustomPrefs.SetInt(PlayerPrefsString.GetGuildAttendanceDate(), DateTime.Now.Day, true);
                    cCustomPrefs.Save_UserData();

                    GlobalData.Instance.GuildDataInfo.GuildAttendanceData = new tGuildAttendanceData();
                    GlobalData.Instance.GuildDataInfo.GuildAttendanceData.Build(root);

                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = delegate()
                {
                    next_step_callback(0);
                };
                break;
        }
    }

    private void GotoColosseum(ENavigationInfo navigation_info)
    {
        SceneChanger.LoadLevel("ColosseumLobby");
    }

    /// <summary>
    /// Sends a SetNotify request for notify type 11 under an imageless screen lock. OnFinish
    /// releases the lock, clears the FriendBossRaid new-content marker if it is set, and loads
    /// FriendRaidList whatever is_success is.
    /// </summary>
    private void GotoBossList(ENavigationInfo navigation_info)
    {
        int noti_type = 11;

        ScreenLock.Instance.LockWithoutImg();

        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();

            if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.FriendBossRaid) == true)
            {
                cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.FriendBossRaid);
                cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
            }

            SceneChanger.LoadLevel("FriendRaidList");
        };

        Protocol.SetNotify(noti_type, new tNetworkReceiver(this, ResultSetNotify, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// On 200, reads noti_type from res.Input, the request's own JSON rather than the response, and
    /// clears that notify type in the local notify info. Every other status reports 0 with no
    /// popup, global error or not.
    /// </summary>
    void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                {
                    JsonData json_root = JsonMapper.ToObject(res.Input);
                    int notifyType = (int)json_root["noti_type"];

                    GlobalData.Instance.mNotifyInfo.clearNotifyType(notifyType);
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }

                next_step_callback(0);
                break;
        }
    }




    /// <summary>
    /// Both tower methods clear the same InfinityTower new-content marker, so entering either one
    /// clears it for both.
    /// </summary>
    private void GotoInfinityTowerOrdeal(ENavigationInfo navigation_info)
    {
        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.InfinityTower))
        {
            cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.InfinityTower);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
        }

        SceneChanger.LoadLevel("InfiniteOrdeal");
    }

    private void GotoInfinityTowerChallenge(ENavigationInfo navigation_info)
    {
        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.InfinityTower))
        {
            cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.InfinityTower);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
        }

        SceneChanger.LoadLevel("InfiniteChallenge");
    }

    /// <summary>
    /// Sets CoreType to NewLand before loading NewLandLobby_New; both NewLand and NewLand_New come
    /// here.
    /// </summary>
    private void GotoNewLand(ENavigationInfo navigation_info)
    {
        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.NewLand))
        {
            cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.NewLand);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
        }

        GlobalData.Instance.CoreType = ECoreType.NewLand;
        SceneChanger.LoadLevel("NewLandLobby_New");
    }

    private void GotoMessageBox(ENavigationInfo navigation_info)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Message");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        // Checks go for null before reading its component, which none of the other popup methods
        // here do.
        if (go != null)
        {
            cUIMessage message = go.GetComponent<cUIMessage>();
            message.setData();
        }
    }

    /// <summary>
    /// Init is called right after creation, with no tween wait in between.
    /// </summary>
    private void GotoLordTalent(ENavigationInfo navigation_info)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_LordTalent");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cCallevoLordTalent lordTalent = go.GetComponent<cCallevoLordTalent>();
        lordTalent.Init();
    }

    /// <summary>
    /// Only instantiates the shop select popup, with no setup call and no data request.
    /// </summary>
    private void GotoCombineShop(ENavigationInfo navigation_info)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Select");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
    }

    private void GotoSummonShop(ENavigationInfo navigation_info)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Hero");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
    }

    /// <summary>
    /// Locks the screen in network mode, assigns OnFinish, then asks ShopData for the normal shop
    /// trade infos. OnFinish always unlocks; only on success does it open the normal shop popup on
    /// the tab for the target, so Shop_Gold ends in SetData with ETabType.Gold.
    /// </summary>
    private void GotoShopNormal(ENavigationInfo navigation_info)
    {
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();

            if (is_success == true)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Normal");
                GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

                // Places the popup at its parent's origin.
                go.transform.localPosition = Vector3.zero;

                cUINormalShop shop = go.GetComponent<cUINormalShop>();

                switch (navigation_info)
                {
                    case ENavigationInfo.Shop_Star:
                        shop.SetData(cUINormalShop.ETabType.Star);
                        break;

                    case ENavigationInfo.Shop_AP:
                        shop.SetData(cUINormalShop.ETabType.Ap);
                        break;

                    case ENavigationInfo.Shop_Gold:
                        shop.SetData(cUINormalShop.ETabType.Gold);
                        break;

                    case ENavigationInfo.Shop_Pvp:
                        shop.SetData(cUINormalShop.ETabType.Pvp);
                        break;

					case ENavigationInfo.Shop_Guild:
						shop.SetData(cUINormalShop.ETabType.Guild);
						break;

					case ENavigationInfo.Shop_Challenge:
						shop.SetData(cUINormalShop.ETabType.ChallengeTower);
						break;
                    case ENavigationInfo.Shop_Oksae:
                        shop.SetData(cUINormalShop.ETabType.Oksae);
                        break;

                }
            }
        };

        // Issued last, after OnFinish is assigned.
        GlobalData.Instance.ShopData.GetNormalShopTradeShopInfos();
    }

    /// <summary>
    /// Same lock and OnFinish pattern as GotoShopNormal, but it fetches the event shop list and
    /// opens the special shop on its Always tab on success.
    /// </summary>
    private void GotoShopSpecial(ENavigationInfo navigation_info)
    {
        ScreenLock.Instance.LockNetwork();
        
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();

            if (is_success == true)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Special");
                GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

                cUISpecialShop shop = go.GetComponent<cUISpecialShop>();
                shop.SetData(cUISpecialShop.ETabType.Always);
            }
        };

        Protocol.GetEventShopList(new tNetworkReceiver(this, ResultEventShopList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200, clears the event shop list and adds each entry of the response's list array in
    /// order, so the list then holds just the response entries; an empty array leaves it empty.
    /// </summary>
    private void ResultEventShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                {
                    JsonData root = res.ResultJson["list"];

                    GameInfo.Instance.netShopManager.EventShopList.Clear();

                    for (int i = 0; i < root.Count; ++i)
                    {
                        GameInfo.Instance.netShopManager.AddEventShopList(root[i]);
                    }

                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }
                else if (status == 401 || status == 403)
                {
                    // Status 401 and 403 report 1 to the queue and leave the event shop list
                    // unchanged.
                    next_step_callback(1);
                }
                else
                {
                    // Other errors show a popup whose OK does nothing and report 0 at once,
                    // without waiting for OK as the guild handlers do.
                    Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                    popup.clickOk = delegate()
                    {
                    };
                    next_step_callback(0);
                }
                break;
        }
    }

    private void GotoLobby(ENavigationInfo navigation_info)
    {
        SceneChanger.LoadLevel("Lobby");
    }

    /// <summary>
    /// menu_index is 1 when GotoNavigation got no argument and is passed straight to the reward
    /// popup's Init.
    /// </summary>
    private void GotoGift(ENavigationInfo navigation_info, int menu_index = 1)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_RewardSystem");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cPopupReward rewardPopup = go.GetComponent<cPopupReward>();
        rewardPopup.Init(menu_index);
    }

    /// <summary>
    /// Sets the first tab before the tween wait, then calls CreateFinished on the inventory when
    /// the wait ends.
    /// </summary>
    private void GotoInventory(ENavigationInfo navigation_info, cUIInventory.TapType first_tab = cUIInventory.TapType.HeroPiece)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Inventory");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cUIInventory ui = go.GetComponent<cUIInventory>();
        ui.SetData(first_tab);
        LocalDefine.WaitFrameDropWithTweenAutoTouchLock(go, ui, false, new LocalDefine.ICreateListenerDelegate((ICreateListener listener) => 
        { 
            ui.CreateFinished();
        }));
    }

    /// <summary>
    /// Returns true when navigation must be blocked, showing a notice first unless is_show_alert is
    /// false. Only the targets listed here are checked. Any other value, such as Lobby, Gift, the
    /// Inventory values, Friend, Monbook, Achieve, MessageBox, Raid_Select or Guild_Popup_Lobby,
    /// returns false.
    /// </summary>
    public bool CheckGotoImpossible(ENavigationInfo navigation_info, bool is_show_alert = true)
    {
        switch (navigation_info)
        {
            //일일던전
            case ENavigationInfo.BattleField_Daily:
                return CheckGotoImpossibleBattleFieldDaily(is_show_alert);

            //탐험대
            case ENavigationInfo.Explorer:
                return CheckGotoImpossibleExplorer(is_show_alert);

            //길드
            case ENavigationInfo.Guild_Lobby:
                return CheckGotoImpossibleGuild(is_show_alert);

            case ENavigationInfo.Guild_AlianceWar:
                return CheckGotoImpossibleGuildAlianceWar(is_show_alert);

            case ENavigationInfo.Guild_GuildRaid:
                return CheckGotoImpossibleGuildRaid(is_show_alert);

            case ENavigationInfo.Guild_GuildWar:
                return CheckGotoImpossibleGuildGuildWar(is_show_alert);

            case ENavigationInfo.Guild_GuildBattle:
                return CheckGotoImpossibleGuildBattle(is_show_alert);

            //콜로세움
            case ENavigationInfo.Colosseum:
                return CheckGotoImpossibleColosseum(is_show_alert);

            //보스리스트
            case ENavigationInfo.BossList:
                return CheckGotoImpossibleBossList(is_show_alert);

            //무한의탑 모의전
            case ENavigationInfo.InfinityTowerOrdeal:
                return CheckGotoImpossibleInfinityTowerOrdeal(is_show_alert);

            //무한의탑 공략전
            case ENavigationInfo.InfinityTowerChallenge:
                return CheckGotoImpossibleInfinityTowerChallenge(is_show_alert);

            //신대륙
            case ENavigationInfo.NewLand:
            case ENavigationInfo.NewLand_New:
                // Both NewLand values share the lock 57 check.
                return CheckGotoImpossibleNewLand(is_show_alert);

            //영주의 재능
            case ENavigationInfo.LordTalent:
                return CheckGotoImpossibleLordTalent(is_show_alert);

            case ENavigationInfo.Guild_Struggle:
                return CheckGotoImpossibleGuildStruggle(is_show_alert);

            //전체 상점
            case ENavigationInfo.Shop_Gatcha:
            // All nine shop targets listed here share lock 16; Shop_Oksae is not listed, so it
            // falls to the default.
            case ENavigationInfo.Shop_Star:
            case ENavigationInfo.Shop_AP:
            case ENavigationInfo.Shop_Gold:
            case ENavigationInfo.Shop_Set:
            case ENavigationInfo.Shop_Combine:
            case ENavigationInfo.Shop_Pvp:
			case ENavigationInfo.Shop_Guild:
			case ENavigationInfo.Shop_Challenge:
                return CheckGotoImpossibleShop(is_show_alert);

            case ENavigationInfo.HeroManagement:
                return CheckGotoImpossibleHeroManagement(is_show_alert);

            case ENavigationInfo.None:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Builds the notice from the GOTO_IMPOSSIBLE_TEXT format, with word as the first argument and
    /// the string from HangulJongsungChecker as the second. Only when IsLock reports lock_info_no
    /// as not locked are the unlock conditions from the lock menu table added. The notice is shown
    /// under UI_TITLE_NOTICE.
    /// </summary>
    public void ShowGotoImpossible(string word, int lock_info_no)
    {
        string josa = HangulJongsungChecker.Get(word, EHangulJongsungChecker.I_Ga);
        string message = string.Format(DataString.Get("GOTO_IMPOSSIBLE_TEXT"), word, josa);

        if (cLockMenuManager.Instance.IsLock(lock_info_no) == false)
        {
            string lock_info_alert = string.Empty;
            DataFormLockMenu data = GameData.Instance.mLockMenuInfo.Get(lock_info_no);

            if (data != null)
            {
                // Reads condition and value as parallel arrays at the same index; a condition of 0
                // or below is skipped and adds no separator.
                for (int i = 0; i < data.condition.Length; ++i)
                {
                    if (data.condition[i] <= 0)
                        continue;

                    // The separator is added before the switch runs, whatever the switch then
                    // appends for this condition.
                    if (string.IsNullOrEmpty(lock_info_alert) == false)
                        lock_info_alert += LocalDefine.GetConcatString(", ");

                    // For example, a LordLevel condition with value 20 followed by a StageClear
                    // condition whose stage exists gives the formatted lord level text, then ", ",
                    // then the stage name, a space and the clear text.
                    switch ((cLockMenuManager.ECondition)data.condition[i])
                    {
                        case cLockMenuManager.ECondition.LordLevel:
                            lock_info_alert += LocalDefine.GetConcatString(string.Format(DataString.Get("UI_TEXT_LORD_LEVEL_REWARD_TEXT"), data.value[i]));
                            break;

                        case cLockMenuManager.ECondition.StageClear:
                            // A StageClear value with no matching stage appends nothing.
                            DataFormStage stage_data = GameData.Instance.mStages.GetStage(data.value[i]);
                            if (stage_data != null)
                            {
                                lock_info_alert += LocalDefine.GetConcatString(stage_data.stage_name, " ", DataString.Get("UI_TEXT_CLEAR"));
                            }
                            break;

                        case cLockMenuManager.ECondition.GuildLevel:
                            lock_info_alert += LocalDefine.GetConcatString(DataString.Get("UI_GUILD_LEVEL_UP_NUM"), " ", data.value[i]);
                            break;

                        case cLockMenuManager.ECondition.TutorialClear:
                            break;

                        case cLockMenuManager.ECondition.VipLevel:
                            lock_info_alert += LocalDefine.GetConcatString(string.Format(DataString.Get("UI_TEXT_VIP_LEVEL_REWARD_TEXT"), data.value[i]));
                            break;

                        case cLockMenuManager.ECondition.DayofWeek:
                            // Value 1 adds the weekday text and 2 the holiday text; any other
                            // value adds nothing.
                            if (data.value[i] == 1)
                                lock_info_alert += LocalDefine.GetConcatString(DataString.Get("UI_TEXT_WEEKDAY"));
                            else if (data.value[i] == 2)
                                lock_info_alert += LocalDefine.GetConcatString(DataString.Get("UI_TEXT_HOLIDAY"));
                            break;
                    }
                }

                if (string.IsNullOrEmpty(lock_info_alert) == false)
                {
                    // Wraps the conditions as "( conditions word open-text )" and puts them on a
                    // new line after the base message.
                    lock_info_alert = LocalDefine.GetConcatString("( ", lock_info_alert, " ", word, " ", DataString.Get("UI_TEXT_OPEN"), " )");
                    message = LocalDefine.GetConcatString(message, "\n", lock_info_alert);
                }
            }
        }

        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), message);
    }

    /// <summary>
    /// Blocks the daily dungeon while lock id 2 is set.
    /// </summary>
    private bool CheckGotoImpossibleBattleFieldDaily(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(2) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_BATTLE_FIELD_DAILY"), 2);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Always blocks Explorer, showing the dev lock popup only when alerts are on.
    /// </summary>
    private bool CheckGotoImpossibleExplorer(bool is_show_alert)
    {
        if (is_show_alert == true)
        {
            Util.ShowMenuLockDevPopup();
        }

        return true;
    }

	/// <summary>
	/// Checks guild membership before the struggle menu lock, so a player without a guild sees the
	/// no-guild notice even when the menu is also locked. A guild number of 0 or below counts as no
	/// guild.
	/// </summary>
	private bool CheckGotoImpossibleGuildStruggle(bool is_show_alert)
	{
		if (GlobalData.Instance.UserInfo.mGuildNo <= 0)
		{
			if (is_show_alert == true)
			{
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_ALERT_NONE_JOIN_GUILD"));
			}
			return true;
		}

		if (cLockMenuManager.Instance.IsLock(cLockMenuManager.ELockMenu.MENU_GuildStruggle))
		{
			if (is_show_alert == true)
			{
				ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_GUILD"), (int)cLockMenuManager.ELockMenu.MENU_GuildStruggle);
			}
			return true;
		}

		return false;
	}

    /// <summary>
    /// Guards only Guild_Lobby; the other guild targets have their own checks.
    /// </summary>
    private bool CheckGotoImpossibleGuild(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(5) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_GUILD"), 5);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks two locks in order, id 19 and then MENU_GuildBattleAttack; the first one set decides
    /// the notice.
    /// </summary>
    private bool CheckGotoImpossibleGuildBattle(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(19) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("UI_TEXT_GUILD_BATTLE"), 19);
            }
            return true;
        }

        if (cLockMenuManager.Instance.IsLock(cLockMenuManager.ELockMenu.MENU_GuildBattleAttack))
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("UI_TEXT_GUILD_BATTLE"), (int)cLockMenuManager.ELockMenu.MENU_GuildBattleAttack);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Always blocks the guild raid target, with the dev lock popup when alerts are on.
    /// </summary>
    private bool CheckGotoImpossibleGuildRaid(bool is_show_alert)
    {

        if (is_show_alert == true)
        {
            Util.ShowMenuLockDevPopup();
        }

        return true;
    }

    /// <summary>
    /// Always blocks alliance war, so GotoGuild's alliance war notice is reached only through calls
    /// that skip this check.
    /// </summary>
    private bool CheckGotoImpossibleGuildAlianceWar(bool is_show_alert)
    {

        if (is_show_alert == true)
        {
            Util.ShowMenuLockDevPopup();
        }

        return true;
    }

    /// <summary>
    /// Same membership test and MENU_GuildStruggle lock as the struggle check, but the notice uses
    /// the guild war label.
    /// </summary>
    private bool CheckGotoImpossibleGuildGuildWar(bool is_show_alert)
    {
        if (GlobalData.Instance.UserInfo.mGuildNo <= 0)
        {
            if (is_show_alert == true)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_ALERT_NONE_JOIN_GUILD"));
            }
            return true;
        }

        if (cLockMenuManager.Instance.IsLock(cLockMenuManager.ELockMenu.MENU_GuildStruggle))
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("UI_TEXT_GUILD_WAR"), (int)cLockMenuManager.ELockMenu.MENU_GuildStruggle);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Blocks the colosseum while lock id 18 is set.
    /// </summary>
    private bool CheckGotoImpossibleColosseum(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(18) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_COLOSSEUM"), 18);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Blocks the boss list while lock id 17 is set.
    /// </summary>
    private bool CheckGotoImpossibleBossList(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(17) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_BOSS_LIST"), 17);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// The ordeal and challenge towers use different lock ids, 11 and 13, though they share one
    /// new-content marker.
    /// </summary>
    private bool CheckGotoImpossibleInfinityTowerOrdeal(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(11) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_INFINITE_TOWER_ORDEAL"), 11);
            }
            return true;
        }

        return false;
    }

    private bool CheckGotoImpossibleInfinityTowerChallenge(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(13) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_INFINITE_TOWER_CHALLENGE"), 13);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Blocks lord talent while lock id 1 is set.
    /// </summary>
    private bool CheckGotoImpossibleLordTalent(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(1) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_TALENT"), 1);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// One lock id, 16, covers every shop target routed here.
    /// </summary>
    private bool CheckGotoImpossibleShop(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(16) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_SHOP"), 16);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Blocks hero management while lock id 25 is set.
    /// </summary>
    private bool CheckGotoImpossibleHeroManagement(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(25) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_HEROMANAGEMENT"), 25);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Blocks both NewLand targets while lock id 57 is set.
    /// </summary>
    private bool CheckGotoImpossibleNewLand(bool is_show_alert)
    {
        if (cLockMenuManager.Instance.IsLock(57) == true)
        {
            if (is_show_alert == true)
            {
                ShowGotoImpossible(DataString.Get("GOTO_IMPOSSIBLE_TEXT_NEWLAND"), 57);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 네비게이션에서 별도로 사용되는 이름가 있으면 반환해 줍니다.
    /// </summary>
    /// <param name="navigation_info"></param>
    /// <returns></returns>
    public string GetNavigationName(ENavigationInfo navigation_info)
    {
        // Several targets share a label; for example, Guild_Lobby and Guild_GuildWar both give
        // UI_LABEL_GUILD. Targets with no case here, such as Shop_Pvp, Shop_Guild, Shop_Challenge,
        // Shop_Combine, Shop_Oksae, Raid_Select or Guild_Popup_Lobby, get the empty string.
        switch (navigation_info)
        {
            //전투
            case ENavigationInfo.BattleField_Mission:
            case ENavigationInfo.BattleField_Season:
            case ENavigationInfo.BattleField_Event:
                return DataString.Get("UI_LABEL_MISSION");    

            //데일리
            case ENavigationInfo.BattleField_Daily:
                return DataString.Get("UI_LABEL_DUNGEON_DAILY");

            //영웅관리
            case ENavigationInfo.HeroManagement:
                return DataString.Get("UI_LABEL_HERO");

            //몬스터북
            case ENavigationInfo.Monbook_Hero:
            case ENavigationInfo.Monbook_Set:
            case ENavigationInfo.Monbook_Equip:
                return DataString.Get("UI_LABEL_MONBOOK");

            //업적
            case ENavigationInfo.Achieve_Hero:
            case ENavigationInfo.Achieve_Battle:
            case ENavigationInfo.Achieve_Equip:
            case ENavigationInfo.Achieve_Daily:
                return DataString.Get("UI_LABEL_ACHIEVE");

            //탐험대
            case ENavigationInfo.Explorer:
                return DataString.Get("UI_LABEL_EXPLORE");

            //친구
            case ENavigationInfo.Friend_MyFriends:
            case ENavigationInfo.Friend_FindFriend:
            case ENavigationInfo.Friend_SNS:
            case ENavigationInfo.Friend_Visit:
                return DataString.Get("UI_LABEL_FRIEND");

            //길드
            case ENavigationInfo.Guild_Lobby:
                return DataString.Get("UI_LABEL_GUILD");

            case ENavigationInfo.Guild_AlianceWar:
                return DataString.Get("UI_TEXT_GUILD_WAR");

            case ENavigationInfo.Guild_GuildBattle:
                return DataString.Get("UI_TEXT_GUILD_BATTLE");

            case ENavigationInfo.Guild_GuildRaid:
                return DataString.Get("UI_TEXT_BOSS_RAID");

            case ENavigationInfo.Guild_GuildWar:
                return DataString.Get("UI_LABEL_GUILD");

            //콜로세움
            case ENavigationInfo.Colosseum:
                return DataString.Get("UI_TEXT_COLOSSEUM");

            //보스리스트
            case ENavigationInfo.BossList:
                return DataString.Get("UI_TEXT_FRIEND_RAID");

            //무한의탑 모의실전
            case ENavigationInfo.InfinityTowerOrdeal:
                return DataString.Get("UI_LABEL_INFINITE_TRIAL");

            //무한의탑 도전을 시작하기
            case ENavigationInfo.InfinityTowerChallenge:
                return DataString.Get("UI_LABEL_INFINITE_CHALLENGE");

            //신대륙(구버전 설치X)
            case ENavigationInfo.NewLand:
            //신대륙 설치후 버전
            case ENavigationInfo.NewLand_New:
                return DataString.Get("UI_TEXT_NEWLAND");

            //우편함

            case ENavigationInfo.MessageBox:
                return DataString.Get("UI_LABEL_POST");

            //영주의 재능
            case ENavigationInfo.LordTalent:
                return DataString.Get("UI_LABEL_LORD");
            //로비
            case ENavigationInfo.Lobby:
                return DataString.Get("UI_TEXT_LOBBY");

            //보상함
            case ENavigationInfo.Gift:
                return DataString.Get("UI_LOBBY_REWARD");

            //인벤토리 각 메뉴
            case ENavigationInfo.Inventory_Hero:
            case ENavigationInfo.Inventory_UpgradeStone:
            case ENavigationInfo.Inventory_Material:
            case ENavigationInfo.Inventory_Jewel:
            case ENavigationInfo.Inventory_Equip:
            case ENavigationInfo.Inventory:
                return DataString.Get("UI_TEXT_INVENTORY");

			//길드쟁탈전
			case ENavigationInfo.Guild_Struggle:
				return DataString.Get("UI_TEXT_GUILD_STRUGGLE");

            //소환
            case ENavigationInfo.Shop_Gatcha:
                return DataString.Get("UI_TEXT_SHOP_HERO_TITLE");

            //상점/일반
            case ENavigationInfo.Shop_Star:
            case ENavigationInfo.Shop_AP:
            case ENavigationInfo.Shop_Gold:
            //상점/스페셜
            case ENavigationInfo.Shop_Set:
                return DataString.Get("UI_LABEL_SHOP");
        }

        // The empty string is the result for every target without a case above, including None.
        return string.Empty;
    }

    #endregion
}

// The guild screens: the guild centre's scenes (their lists, tabs and inputs), its popups, raids and guild battles.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Prefabs
{
	static partial void FillGuilds()
	{
		Popup("UI/Popup_ChoiceGuild", typeof(cUIChoiceGuild));
		Popup("UI/Popup_GuildMarkSelect_Free", go => Row(go.GetComponent<cUIGuildMarkSelect>().ScrollView, typeof(cUIGuildMarkSelectListItem)), typeof(cUIGuildMarkSelect));
		// One stamp a day of the week.
		Popup("UI/Popup_guild_Attendance_Info_New", go => go.GetComponent<cUIGuildAttendanceInfoNew>().DailyRewardItem = Items<cUIGuildDailyAttendanceRewardItem>(go, "Day", 7),
			typeof(cUIGuildAttendanceInfoNew));
		// Each row: the atlases of items, equipment and heroes; the one- and two-reward layouts; a slot for each reward of them.
		Popup("UI/Popup_Guild_Reward_Info", go =>
		{
			UIDraggablePanel2 list = go.GetComponent<cGuildAttendanceRewardInfo>().InfoScrollView;
			Row(list, typeof(cGuildAttendanceRewardInfoListItem));
			GameObject row = list.Template;
			cGuildAttendanceRewardInfoListItem item = row.GetComponent<cGuildAttendanceRewardInfoListItem>();
			item.Atlas = Items<UIAtlas>(row, "Atlas", 3);
			item.RewardKind = Children(row, "RewardKind", 2);
			item.RewardItem = Enumerable.Range(0, 3).Select(i => new cGuildAttendanceRewardInfoListItem.cRewardItem {
				RewardIcon = Child(row, "RewardIcon" + i).AddComponent<UISprite>(), RewardCount = Child(row, "RewardCount" + i).AddComponent<UILabel>() }).ToArray();
		}, typeof(cGuildAttendanceRewardInfo));
		// This week's and last week's ranks of guilds and of members; a row of the rank rewards.
		Popup("UI/Popup_Guild_Ranking", go =>
		{
			cUIGuildRanking ranking = go.GetComponent<cUIGuildRanking>();
			Rows(new[] { ranking.mThisWeek_Guild_ScrollView, ranking.mLastWeek_Guild_ScrollView }, typeof(cUIGuildBattleGuildRankListItem));
			Rows(new[] { ranking.mThisWeek_Member_ScrollView, ranking.mLastWeek_Member_ScrollView }, typeof(cUIGuildRaidUserRankListItem));
			ranking.mRewardObj = Resources.Load<GameObject>(RankRewardItem);
		}, typeof(cUIGuildRanking));
		Prefab(RankRewardItem, typeof(cUIGuildRewardItemInfo));
		Popup("UI/Popup_Guild_Levelup", typeof(cUIGuildLevelUpPopup));
		// Today's attendance of the members: a row a member.
		Popup("UI/Popup_Guild_Member_Board", go => Row(go.GetComponent<cUIGuildAttendanceMemberBoard>().ScrollView, typeof(cUIGuildAttendanceMemberListItem)),
			typeof(cUIGuildAttendanceMemberBoard));
		// A rank's rewards (the guild ranking's reward rows; the struggle's): a row a reward, its icon's atlas by kind.
		foreach (string name in new[] { "Popup_GuildRewardDetail", "Popup_Guild_Struggle_Reward" })
			Popup("UI/" + name, go =>
			{
				UIDraggablePanel2 list = go.GetComponent<cGuildRankingRewardPopup>().InfoScrollView;
				Row(list, typeof(cGuildRewardDetailItem));
				list.Template.GetComponent<cGuildRewardDetailItem>().Atlas = Items<UIAtlas>(list.Template, "Atlas", 3);
			}, typeof(cGuildRankingRewardPopup));

		// Raid weapons (catapults): a row a weapon of the table, each with its two stat lines; the question before making one; its receipt.
		Popup("UI/Popup_WeaponMake", go =>
		{
			cUIWeaponMakePopup make = go.GetComponent<cUIWeaponMakePopup>();
			make.Items = Items<cUIWeaponMakeListItem>(go, "Weapon", 3);
			foreach (cUIWeaponMakeListItem item in make.Items)
			{
				item.DescParent = Children(item.gameObject, "Desc", 2);
				item.DescStatTitle = Enumerable.Range(0, 2).Select(i => item.DescParent[i].AddComponent<UILabel>()).ToArray();
				item.DescPercent = Enumerable.Range(0, 2).Select(i => Child(item.DescParent[i], "Percent").AddComponent<UILabel>()).ToArray();
			}
		}, typeof(cUIWeaponMakePopup));
		Popup("UI/Popup_AskWeaponMake", typeof(cUIAskWeaponMake));
		Popup("UI/Popup_Weapon_Receipt", typeof(cUIWeaponReceipt));
		// A weapon made: its making's play, the weapon shown, the one received. The choice of a weapon before a raid (a row a weapon
		// of the table, each with its two stat lines).
		Popup("UI/Popup_Equiment_catapult", typeof(cPopupEquipCatapultMakingPlay));
		Prefab("UI/Popup_GetCatapult", typeof(cGetCatapult));
		Popup("UI/Popup_Weapon_Complete", typeof(cUIWeaponComplete));
		Popup("UI/Popup_WeaponSelect", go =>
		{
			cUIWeaponSelectPopup select = go.GetComponent<cUIWeaponSelectPopup>();
			select.Items = Items<cUIWeaponSelectListItem>(go, "Weapon", 3);
			foreach (cUIWeaponSelectListItem item in select.Items)
			{
				item.DescParent = Children(item.gameObject, "Desc", 2);
				item.DescPercent = Array.ConvertAll(item.DescParent, d => Child(d, "Percent").AddComponent<UILabel>());
			}
		}, typeof(cUIWeaponSelectPopup));

		// The guild battle's result: a box a reward (a prefab of its own) and the clips it plays.
		Prefab(BattleRewardBox, typeof(cUIGuildBattleRewardBox));
		Popup("UI/Popup_Result_GuildBattle", go => go.GetComponent<cUIGuildBattlePopup>().ItemPrefab = Resources.Load<GameObject>(BattleRewardBox),
			typeof(cUIGuildBattlePopup), typeof(Animation));
		// The guild battle's rewards by the guild's score (a step each of its six); the guild war's result.
		Popup("UI/Popup_guildbattle_Reward", go =>
		{
			cUIGuildBattleReward reward = go.GetComponent<cUIGuildBattleReward>();
			reward.GuildBattleRewardInfo = new cUIGuildBattleRewardInfo[6];
			SceneTable.FillPlaceholders(reward);
		}, typeof(cUIGuildBattleReward));
		Popup("UI/Popup_Result_GuildWar", typeof(cUIGuildWarPopup), typeof(Animation));

		// Raids: a guild boss's call for guild points; the commands and the raid weapons before the battle (a row a weapon); the
		// results of guild and nether raids with the three first ranks.
		Popup("UI/Popup_Raid_Summons", typeof(cUIGlobalRaidSummon));
		Popup("UI/Popup_CommandWeaponChoice", go =>
		{
			Deep(go, 2);
			cCommandWeaponChoice choice = go.GetComponent<cCommandWeaponChoice>();
			choice.mCommandUI.Name = Items<UILabel>(choice.mCommandUI.gameObject, "Name", (int)cUserInfo.COMMAND_TYPE.MAX);
			choice.mCommandSelect.gameObject.AddComponent<Animation>();
			Row(choice.mWeaponList.mScrollView, typeof(cWeaponListItem));
		}, typeof(cCommandWeaponChoice), typeof(Animation));
		Popup("UI/Popup_Result_GuildRaid_New", go => RankCards(go.GetComponent<cUIGuildRaidWinPopup>()), typeof(cUIGuildRaidWinPopup), typeof(Animation));
		Popup("UI/Popup_Result_FriendRaid_New", go => RankCards(go.GetComponent<cUIFriendRaidWinPopup>()), typeof(cUIFriendRaidWinPopup), typeof(Animation));
		Popup("UI/Popup_Result_GlobalRaid_New", go => RankCards(go.GetComponent<cUIGlobalRaidWinPopup>()), typeof(cUIGlobalRaidWinPopup), typeof(Animation));

		// The guild struggle: the map of the castles (a city a main castle, the player's two spaces), a castle's page (its guilds, a
		// mark a grade), a castle's field (its map, a marker a space and the castle's own), a space's page, the attack's team lobby
		// (the team, the defenders' five heroes), the results and the battles' history (defences and attacks).
		Popup("UI/Popup_GuildStruggle_Map", go =>
		{
			cUIGuildStruggleMap map = go.GetComponent<cUIGuildStruggleMap>();
			map.CityItem = Items<cUIGuildStruggleCityItem>(go, "City", Table("guild_castle_info").Count);
			map.MyOccupySpace = new cUIGuildStruggleMap.cMyOccupySpace[2];
			SceneTable.FillPlaceholders(map);
		}, typeof(cUIGuildStruggleMap));
		Popup("UI/Popup_GuildStruggle_City_Info", go =>
		{
			cUIGuildStruggleCityInfo info = go.GetComponent<cUIGuildStruggleCityInfo>();
			Row(info.RepresentGuildMulti, typeof(cUIGuildStruggleCityInfoListItem));
			info.CityGradeText = Children(go, "Grade", 3);
		}, typeof(cUIGuildStruggleCityInfo));
		Prefab(StruggleSpaceItem, typeof(cUI3DMapStruggleSpaceItem));
		Prefab(StruggleCastleItem, typeof(cUI3DMapStruggleCastleItem));
		Popup("UI/Popup_GuildStruggleSpaceField", go =>
		{
			cUIGuildStruggleSpaceField field = go.GetComponent<cUIGuildStruggleSpaceField>();
			field.SpacePrefab = Resources.Load<GameObject>(StruggleSpaceItem);
			field.CastlePrefab = Resources.Load<GameObject>(StruggleCastleItem);
			field.MyOccupySpace = new cUIGuildStruggleMap.cMyOccupySpace[2];
			SceneTable.FillPlaceholders(field);
			field.FlagGrade = Children(go, "Grade", 3);
		}, typeof(cUIGuildStruggleSpaceField));
		foreach (string[] castle in Table("guild_castle_info"))
			if (castle.Length == 15) Prefab(AssetBundleDefine.ASSET_FILE_DIR + "fieldmap/" + castle[12] + ".prefab", StruggleMap, typeof(cStruggleFieldScrollMap3D));
		Popup("UI/Popup_GuildStruggle_City_attack", typeof(cUIGuildStruggleSpaceInfo));
		Popup("UI/Popup_GuildStruggleTeamLobby", go =>
		{
			cUIGuildStruggleTeamLobby lobby = go.GetComponent<cUIGuildStruggleTeamLobby>();
			cUIHeroManagementController controller = lobby.HeroManagementController;
			Deep(controller.gameObject, 1);
			HeroTeam(controller.TeamUI);
			HeroRow(controller.HeroListUI.HeroListScrollView);
			controller.HeroListUI.gameObject.AddComponent<Animation>();	// its multi-sale mode's animations
			lobby.GuildStruggleTeamLobbyInfo.Heros = Items<cUIStruggleSpaceHeroInfo>(lobby.GuildStruggleTeamLobbyInfo.gameObject, "Hero", 5);
		}, typeof(cUIGuildStruggleTeamLobby));
		Popup("UI/Popup_ResultWin_Struggle", typeof(cUIResultWinGuildStruggle), typeof(Animation));
		Popup("UI/Popup_ResultLose_Struggle", typeof(cUIResultLoseGuildStruggle), typeof(Animation));
		// A space of the guild's (its page's management, the map's and the field's own spaces): the castle's grade marks, the five
		// defenders, the hired soldier, wired inside; the soldiers to hire (a row each). The castles' ranks (today's, yesterday's)
		// and their rewards; the season's rewards received.
		Popup("UI/Popup_GuildStruggle_City_Manager", go =>
		{
			cUIGuildStruggleSpaceManagement space = go.GetComponent<cUIGuildStruggleSpaceManagement>();
			space.CastleGradeText = Children(go, "Grade", 3);
			space.Heros = Items<cUIStruggleSpaceHeroInfo>(go, "Hero", 5);
			Deep(space.Mercenary.gameObject, 1);
		}, typeof(cUIGuildStruggleSpaceManagement));
		Popup("UI/Popup_BuyMercenary_GuildStruggle", go => Row(go.GetComponent<cUIBuyMercenaryGuildStruggle>().ScrollView, typeof(cUIGuildStruggleMercenaryListItem)),
			typeof(cUIBuyMercenaryGuildStruggle));
		Popup("UI/Popup_Guild_Struggle_Ranking", go =>
		{
			cUIGuildStruggleRanking ranking = go.GetComponent<cUIGuildStruggleRanking>();
			ranking.CityRankName = Items<UILabel>(go, "CityRankName", 2);
			Rows(new[] { ranking.CityRankScrollView, ranking.YesterdayRankScrollView }, typeof(cUICityGuildRankListItem));
		}, typeof(cUIGuildStruggleRanking));
		Popup("UI/Popup_Guild_Struggle_Ranking_Reward", go => Row(go.GetComponent<cUIGuildStruggleRankingReward>().ScrollView, typeof(cUIGuildStruggleRankingRewardListItem)),
			typeof(cUIGuildStruggleRankingReward));
		Popup("UI/Popup_Guild_Struggle_Reward_Acquisition", go =>
		{
			cUIGuildStruggleRewardAcquistion rewards = go.GetComponent<cUIGuildStruggleRewardAcquistion>();
			foreach (UIDraggablePanel2 list in new[] { rewards.IndividualRewardScrollView, rewards.GuildRewardScrollView })
			{
				Row(list, typeof(cUIRewardSystemDetailItem));
				list.Template.GetComponent<cUIRewardSystemDetailItem>().Atlas = Items<UIAtlas>(list.Template, "Atlas", 3);
			}
		}, typeof(cUIGuildStruggleRewardAcquistion));
		Popup("UI/Popup_Guild_Struggle_History", go =>
		{
			cUIGuildStruggleHistory history = go.GetComponent<cUIGuildStruggleHistory>();
			Rows(new[] { history.DefenceScrollView, history.OffenceScrollView }, typeof(cUIGuildStruggleHistoryListItem));
		}, typeof(cUIGuildStruggleHistory));
	}

	const string StruggleSpaceItem = "cUIGuildStruggleSpaceField.SpacePrefab", StruggleCastleItem = "cUIGuildStruggleSpaceField.CastlePrefab";

	// A castle's field map (the "fieldmap" bundle's file, by its path: the world maps are the same bundle's by name): a circle a
	// space of the castles drawn on it, and one for the castle.
	static void StruggleMap(GameObject go)
	{
		cStruggleFieldScrollMap3D map = go.GetComponent<cStruggleFieldScrollMap3D>();
		int spaces = 0;
		foreach (string[] castle in Table("guild_castle_info"))
			if (castle.Length == 15 && castle[12] == go.name)
				spaces += Table("guild_castle_space_info").Count(f => f.Length == 11 && f[2] == castle[1]);
		map.mCircles.mCircles = Children(map.mCircles.gameObject, "Circle", spaces);
		map.Castles.mCircles = Children(map.Castles.gameObject, "Castle", 1);
	}

	// The guild struggle (GuildStruggleLobby): the members and castles of the guild, the castles' guild ranks and the members' points.
	public static void GuildStruggleLobby(GameObject root)
	{
		cUIGuildStruggleLobby lobby = root.GetComponent<cUIGuildStruggleLobby>();
		Row(lobby.MemberOccupyScrollView, typeof(cUIGuildStruggleMemberListItem));
		cUIGuildStruggleMemberListItem member = lobby.MemberOccupyScrollView.Template.GetComponent<cUIGuildStruggleMemberListItem>();
		member.CityParent = Children(member.gameObject, "City", 2);
		member.CityName = member.CityParent.Select(c => Child(c, "Name").AddComponent<UILabel>()).ToArray();
		member.CityOccupyTime = member.CityParent.Select(c => Child(c, "Time").AddComponent<UILabel>()).ToArray();
		Row(lobby.CityOccupyScrollView, typeof(cUICityOccupyListItem));
		Row(lobby.CityGuildRankScrollView, typeof(cUICityGuildRankListItem));
		Row(lobby.OccupyPointRankScrollView, typeof(cUIStruggleOccupyPointRankListItem));
	}

	// A raid result's cards of the three first ranks.
	static void RankCards(cUIRankResultPopupBase result)
	{
		result.ListItem = new cUIRankResultPopupBase.cListItem[3];
		SceneTable.FillPlaceholders(result);
	}

	// The hidden bosses (FriendRaidList): a row a boss.
	public static void FriendRaidList(GameObject root)
	{
		Row(root.GetComponent<cUIFriendRaidList>().RaidScrollView, typeof(cUIFriendRaidBossListItem));
	}

	// The raids open to the player (RaidSelect): a row a boss.
	public static void RaidSelect(GameObject root)
	{
		Row(root.GetComponent<cUIRaidList>().RaidScrollView, typeof(cUIRaidBossListItem));
	}

	// A nether raid's team lobby: the team (the host's wiring), the boss's ranks and the clip that shows them.
	public static void GlobalRaidTeamLobby(GameObject root)
	{
		TeamLobby(root);
		Row(root.GetComponent<cGlobalRaidTeamLobby>().RankScrollView, typeof(cUIGuildRaidUserRankListItem));
		root.AddComponent<Animation>();
	}

	// The guild's raid bosses (GuildRaidSelect): a row a boss.
	public static void GuildRaidSelect(GameObject root)
	{
		Row(root.GetComponent<cUIGuildRaidList>().RaidScrollView, typeof(cUIGuildRaidBossListItem));
	}

	// A guild raid's team lobby: the team (the host's wiring), the boss's ranks and the clip that shows them.
	public static void GuildRaidTeamLobby(GameObject root)
	{
		TeamLobby(root);
		Row(root.GetComponent<cGuildRaidTeamLobby>().RankScrollView, typeof(cUIGuildRaidUserRankListItem));
		root.AddComponent<Animation>();
	}

	const string RankRewardItem = "cUIGuildRanking.mRewardObj", BattleRewardBox = "cUIGuildBattlePopup.ItemPrefab";

	// The guild battle's team lobby: the team (the host's wiring), today's and yesterday's ranks of members and guilds, each
	// day's two tabs, the reward icons of its info (each in a box of its own) and the clip that shows the ranks.
	public static void GuildBattleTeamLobby(GameObject root)
	{
		TeamLobby(root);
		cGuildBattleTeamLobby lobby = root.GetComponent<cGuildBattleTeamLobby>();
		Rows(new[] { lobby.MemberRankScrollView, lobby.MemberRankScrollView_PrevDay }, typeof(cUIGuildBattleUserRankListItem));
		Rows(new[] { lobby.GuildRankScrollView, lobby.GuildRankScrollView_PrevDay }, typeof(cUIGuildBattleGuildRankListItem));
		lobby.RankListRoot = Children(lobby.RankParent, "RankList", 2);
		lobby.Tabs = Items<UIImageButton>(lobby.RankParent, "Tab", 2).Select(t => t.gameObject).ToArray();
		lobby.Parents = Children(lobby.RankListRoot[0], "Parent", 2);
		lobby.Parents_PrevDay = Children(lobby.RankListRoot[1], "Parent", 2);
		Under(lobby.Parents[0], lobby.MemberRankScrollView);
		Under(lobby.Parents[1], lobby.GuildRankScrollView);
		Under(lobby.Parents_PrevDay[0], lobby.MemberRankScrollView_PrevDay);
		Under(lobby.Parents_PrevDay[1], lobby.GuildRankScrollView_PrevDay);
		cGuildBattleLobbyInfo info = lobby.GuildBattleLobbyInfo;
		info.RewardIcons = Children(info.gameObject, "Reward", 8).Select(box => Child(box, "Icon").AddComponent<UISprite>()).ToArray();
		root.AddComponent<Animation>();
	}

	// The guild centre (cUIGuildLobby): four tabs (info, search, make, manage) over their panels, each tab's lists and inputs in
	// its panel; the search field hands its text on when submitted; the manage tab's two join types.
	public static void GuildLobby(GameObject root)
	{
		cUIGuildLobby lobby = root.GetComponent<cUIGuildLobby>();
		lobby.Tabs = Items<UIImageButton>(root, "Tab", 4).Select(t => t.gameObject).ToArray();
		lobby.Parents = Children(root, "Parent", 4);
		Under(lobby.Parents[0], lobby.GuildMemberScrollView, lobby.MemberSortMenu);
		Under(lobby.Parents[1], lobby.JoinRequestScrollView, lobby.RecommendScrollView);
		Under(lobby.Parents[2], lobby.MakeGuildName, lobby.MakeGuildDescription, lobby.MakeGuildIcon);
		Under(lobby.Parents[3], lobby.JoinRequestUserScrollView, lobby.ManageDescription, lobby.ManageNotice, lobby.ManageGuildMessage, lobby.JoinTypeSelectionParent.transform);
		UIInput search = Child(lobby.Parents[1], "Search").AddComponent<UIInput>();
		search.onSubmit.Add(new EventDelegate(lobby.OnGuildSearchSubmit));
		Row(lobby.JoinRequestScrollView, typeof(cUIGuildJoinRequestListItem));
		Row(lobby.RecommendScrollView, typeof(cUIRecommendGuildListItem));
		Row(lobby.GuildMemberScrollView, typeof(cUIGuildMemberListItem));
		Row(lobby.JoinRequestUserScrollView, typeof(cUIGuildJoinRequestUserListItem));
		lobby.JoinTypeSelection = Items<UIImageButton>(lobby.JoinTypeSelectionParent, "JoinType", 2);
		for (int i = 0; i < 2; i++)
		{
			GameObject button = lobby.JoinTypeSelection[i].gameObject;
			cUIGuildManageGuildJoinTypeItem type = button.AddComponent<cUIGuildManageGuildJoinTypeItem>();
			SceneTable.FillPlaceholders(type);
			type.Text.text = DataString.Get("UI_TEXT_GUILD_JOIN_TYPE_" + (i + 1));
			UIButtonMessage message = button.AddComponent<UIButtonMessage>();
			message.target = root;
			message.functionName = "OnGuildTypeSelectionChange";
		}
	}

	// A guild's page (cUIGuildInfo): its member list.
	public static void GuildInfo(GameObject root)
	{
		Row(root.GetComponent<cUIGuildInfo>().GuildMemberScrollView, typeof(cUIGuildMemberListItem));
	}

	static void Under(GameObject parent, params Component[] parts)
	{
		foreach (Component part in parts) part.transform.parent = parent.transform;
	}
}

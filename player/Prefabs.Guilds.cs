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
		lobby.MemberSortMenu.MenuPrefab = Template(lobby.MemberSortMenu.transform, typeof(cUISortMenuItem));
		lobby.JoinTypeSelection = Items<UIImageButton>(lobby.JoinTypeSelectionParent, "JoinType", 2);
		for (int i = 0; i < 2; i++)
		{
			cUIGuildManageGuildJoinTypeItem type = lobby.JoinTypeSelection[i].gameObject.AddComponent<cUIGuildManageGuildJoinTypeItem>();
			SceneTable.FillPlaceholders(type);
			type.Text.text = DataString.Get("UI_TEXT_GUILD_JOIN_TYPE_" + (i + 1));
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

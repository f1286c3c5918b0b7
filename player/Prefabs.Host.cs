// The host's part of the prefab table: what every screen's wiring needs (sub-popups, sort menus), the reward screen, the team lobbies.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Prefabs
{
	static partial void FillHost()
	{
		// A popup that a prefab holds (a sub-screen) has its own panel and starts inactive, until the code opens it.
		SceneTable.Placed = (go, type) =>
		{
			if (!typeof(PopupBase).IsAssignableFrom(type)) return;
			go.AddComponent<UIPanel>();
			go.SetActive(false);
		};
		// The items that a sort menu and a team's group-type menu copy for each entry: prefabs of their own.
		Prefab(SortMenuItem, typeof(cUISortMenuItem));
		Prefab(GroupTypeMenuItem, typeof(cUIGroupTypeMenuItem));

		// A term's text (the terms' detail buttons).
		Popup("UI/Popup_Terms_Text", typeof(cTermsDetail));
		// The top bar's favourites: for each place the navigation goes (a favourite's number is its ENavigationInfo), a toggle that
		// adds it to my favourites and a shortcut shown while it is one.
		Popup("UI/Popup_Favorites", go =>
		{
			cUIFavoritePopup favorites = go.GetComponent<cUIFavoritePopup>();
			cGotoNavigationManager.ENavigationInfo[] places = Array.FindAll((cGotoNavigationManager.ENavigationInfo[])Enum.GetValues(typeof(cGotoNavigationManager.ENavigationInfo)),
				p => p != cGotoNavigationManager.ENavigationInfo.None);
			cFavoriteListItem[] toggles = Items<cFavoriteListItem>(go, "Favorite", places.Length);
			favorites.MyFavoriteItems = Items<cMyFavoriteListItem>(favorites.MyFavoriteGrid.gameObject, "MyFavorite", places.Length);
			for (int i = 0; i < places.Length; i++)
			{
				toggles[i].mType = favorites.MyFavoriteItems[i].mType = (cFavoriteStorage.FavorateType)(int)places[i];
				toggles[i].name = favorites.MyFavoriteItems[i].name = places[i].ToString();
			}
		}, typeof(cUIFavoritePopup));
		// A reward row's bundle: a row an item, its icon's atlas by kind (item, equipment, hero).
		Popup("UI/Popup_RewardSystemDetail", go =>
		{
			UIDraggablePanel2 list = go.GetComponent<cUIRewardSystemDetail>().ScrollView;
			Row(list, typeof(cUIRewardSystemDetailItem));
			list.Template.GetComponent<cUIRewardSystemDetailItem>().Atlas = Items<UIAtlas>(list.Template, "Atlas", 3);
		}, typeof(cUIRewardSystemDetail));

		// The reward screen: a tab a reward kind (indexed by cPopupReward.EReward), each list with the row its build method reads.
		Popup("UI/Popup_RewardSystem", go =>
		{
			cPopupReward reward = go.GetComponent<cPopupReward>();
			reward.Menu = new cPopupReward.cMenuItem[(int)cPopupReward.EReward.JunReward + 1];
			SceneTable.FillPlaceholders(reward);
			Deep(go, Levels);
			RewardRows(reward, typeof(cUIOpenRewardListItem), cPopupReward.EReward.OpenReward);
			RewardRows(reward, typeof(cUIKeepAliveRewardListItem), cPopupReward.EReward.KeepAlive);
			RewardRows(reward, typeof(cUILordLevelRewardListItem), cPopupReward.EReward.LordLevel);
			RewardRows(reward, typeof(cUIVipLevelRewardListItem), cPopupReward.EReward.VIPLevel);
			RewardRows(reward, typeof(cUIVipDailyRewardListItem), cPopupReward.EReward.VIPDaily);
			RewardRows(reward, typeof(cUIGrowthLordLevelRewardListItem), cPopupReward.EReward.GrowthLordLevel,
				cPopupReward.EReward.GrowthLordLevel2, cPopupReward.EReward.GrowthLordLevel3);
			RewardRows(reward, typeof(cUIRewardSeasonLimitListItem), cPopupReward.EReward.MayReward, cPopupReward.EReward.YeopoReward,
				cPopupReward.EReward.JunReward);
		}, typeof(cPopupReward), typeof(Animation));
	}

	static void RewardRows(cPopupReward reward, Type row, params cPopupReward.EReward[] tabs)
	{
		foreach (cPopupReward.EReward tab in tabs) Row(reward.Menu[(int)tab].ScrollView, row);
	}

	const string SortMenuItem = "cUISortMenu.MenuPrefab", GroupTypeMenuItem = "cUIGroupTypeMenu.MenuPrefab";

	// A team lobby scene (cUIHeroManagementBaseByScene): its team controller shows the team of the party the scene gives it;
	// the scene gives it no hero list, so it has none (SetData(..., null)).
	public static void TeamLobby(GameObject root)
	{
		cUIHeroManagementController controller = root.GetComponent<cUIHeroManagementBaseByScene>().HeroManagementController;
		UnityEngine.Object.DestroyImmediate(controller.HeroListUI.gameObject);
		controller.HeroListUI = null;
		HeroTeam(controller.TeamUI);
	}

	// The stage team lobby: its own team field is the controller's team.
	public static void MissionLobby(GameObject root)
	{
		TeamLobby(root);
		cMissionLobby lobby = root.GetComponent<cMissionLobby>();
		UnityEngine.Object.DestroyImmediate(lobby.mTeamUI.gameObject);
		lobby.mTeamUI = lobby.HeroManagementController.TeamUI;
	}

	// The scene form of hero management (guild war, friend raid): its list of the player's heroes.
	public static void HeroManagement(GameObject root)
	{
		Row(root.GetComponent<cHeroManagement2D>().mScrollViewMyHeros, typeof(cHeroChoice));
	}

	// A team's parts: its five slots, a button a group (at most five: the new-land teams), the three talent sections and the
	// item its group-type menu copies for each entry.
	public static void HeroTeam(cUIHeroManagementTeam team)
	{
		Deep(team.gameObject, Levels + 1);
		team.HeroItems = Items<cUIHeroManagementTeamHero>(team.gameObject, "Hero", 5);
		team.GroupButtons = Items<cUIHeroManagementGroupButton>(team.gameObject, "Group", 5);
		team.TalentSectionMenu.SectionToggle = Items<UIToggle>(team.TalentSectionMenu.gameObject, "Section", 3);
		UnityEngine.Object.DestroyImmediate(team.GroupTypeMenu.MenuPrefab);
		team.GroupTypeMenu.MenuPrefab = Resources.Load<GameObject>(GroupTypeMenuItem);
	}

	// A sort menu's parts as its prefab holds them: the background widget it sizes, and the menu item it copies for each entry.
	static void SortMenus(GameObject go)
	{
		foreach (cUISortMenu menu in go.GetComponentsInChildren<cUISortMenu>(true))
		{
			if (menu.ActiveBackground == null) SceneTable.FillPlaceholders(menu);
			if (menu.ActiveBackground.GetComponent<UIWidget>() == null) menu.ActiveBackground.AddComponent<UIWidget>();
			if (menu.MenuPrefab.GetComponent<cUISortMenuItem>() != null) continue;
			UnityEngine.Object.DestroyImmediate(menu.MenuPrefab);
			menu.MenuPrefab = Resources.Load<GameObject>(SortMenuItem);
		}
	}
}

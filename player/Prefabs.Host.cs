// The host's part of the prefab table: what every screen's wiring needs (sub-popups, sort menus), the reward screen.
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
		// The item a sort menu copies for each entry: a prefab of its own.
		Prefab(SortMenuItem, typeof(cUISortMenuItem));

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

	const string SortMenuItem = "cUISortMenu.MenuPrefab";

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

// The colosseum's, the friendly match's, the event PvP's and the infinite tower's screens.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Prefabs
{
	static partial void FillPvp()
	{
		// Colosseum (cColosseum_New): three enemy leaders, the chosen enemy's five heroes.
		Popup("UI/Popup_PVPGetEnemyList", go =>
		{
			cPopupPVPGetEnemyList list = go.GetComponent<cPopupPVPGetEnemyList>();
			list.mEnemyLeader = Items<cPVPEnemyLeader>(go, "EnemyLeader", 3);
			list.mEnemyPartyHero = Items<cPVPEnemyHero>(list.mEHeroGrid.gameObject, "EnemyHero", LocalDefine.PositionLength);
		}, typeof(cPopupPVPGetEnemyList));
		Popup("UI/Popup_PVPRankInfo", go => Row(go.GetComponent<cPopupPVPRankInfo>().RankInfoScrollView, typeof(cUIPVPRankInfoListItem)), typeof(cPopupPVPRankInfo));
		Popup("UI/Popup_PVPHistory", go => Row(go.GetComponent<cPopupPVPHistory>().HistoryScrollView, typeof(cUIPVPHistoryListItem)), typeof(cPopupPVPHistory));
		Popup("UI/Popup_PVPRewardInfo", go => Row(go.GetComponent<cPVPRewardInfo>().InfoScrollView, typeof(cRewardInfoListItem)), typeof(cPVPRewardInfo));
		Popup("UI/Popup_FriendRaidRewardInfo", go =>
		{
			cUIFriendRaidRewardInfo info = go.GetComponent<cUIFriendRaidRewardInfo>();
			Row(info.ScrollView, typeof(cUIFriendRaidRewardItem));
			info.ItemPrefab = Template(info.Grid.transform, typeof(cUIFriendRaidRewardItem));
		}, typeof(cUIFriendRaidRewardInfo));
		Popup("UI/Popup_PVPRestartTime", typeof(cUIPVPRestartAsk));
		// A raid's rewards in detail: a reward list (a guild battle's ranks, a land's rewards, a rank of a raid's rewards); the
		// friend raid's three boss levels, a list each; a nether or guild raid's ranks with a tab of rewards for each of its four
		// groups.
		Popup("UI/Popup_FriendRaidRewardDetail", go => Row(go.GetComponent<cUIFriendRaidRewardDetail>().ScrollView, typeof(cUIFriendRaidRewardDetailItem)),
			typeof(cUIFriendRaidRewardDetail));
		Popup("UI/Popup_FriendRaidRewardDetail_New", go =>
		{
			cUIFriendRaidRewardDetailNew detail = go.GetComponent<cUIFriendRaidRewardDetailNew>();
			int levels = cUIFriendRaidRewardDetailNew.MAX_REWARD_GROUP_COUNT;
			detail.BossLevelCheck = Items<UIToggle>(go, "BossLevelCheck", levels);
			detail.BossLevel = Items<UILabel>(go, "BossLevel", levels);
			detail.Select = Children(go, "Select", levels);
			detail.RewardScrollView = Items<UIDraggablePanel2>(go, "Rewards", levels);
			Rows(detail.RewardScrollView, typeof(cUIFriendRaidRewardDetailItemNew));
		}, typeof(cUIFriendRaidRewardDetailNew));
		Popup("UI/Popup_FriendRaidRewardDetail_Boss", go =>
		{
			cUINetherRaidRewardDetail detail = go.GetComponent<cUINetherRaidRewardDetail>();
			Row(detail.RankScrollView, typeof(cUINetherRaidRankingItem));
			detail.TapParent = Children(go, "Tap", 4);
			detail.TapName = Items<UILabel>(go, "TapName", 4);
			detail.CheckTapName = Items<UILabel>(go, "CheckTapName", 4);
			detail.RewardScrollView = new UIDraggablePanel2[4];
			for (int i = 0; i < 4; i++) detail.RewardScrollView[i] = Items<UIDraggablePanel2>(detail.TapParent[i], "Rewards", 1)[0];
			Rows(detail.RewardScrollView, typeof(cUINetherRaidRewardDetailItem));
		}, typeof(cUINetherRaidRewardDetail));
		// The result: the enemy's card and the player's (a loss shows the player's only).
		Popup("UI/Popup_ResultWin_PVP_New", go => ResultCards(go.GetComponent<cUIColosseumWinPopup_New>(), 2), typeof(cUIColosseumWinPopup_New), typeof(Animation));
		Popup("UI/Popup_ResultLose_PVP_New", go => ResultCards(go.GetComponent<cUIColosseumLosePopup_New>(), 1), typeof(cUIColosseumLosePopup_New), typeof(Animation));

		// The friendly match's result (cFriendMatchBCLoader): the player's card and the opponent's.
		Popup("UI/Popup_ResultWin_Friendvs", go =>
		{
			cUIFriendMatchWinPopup popup = go.GetComponent<cUIFriendMatchWinPopup>();
			popup.ListItem = new cUIFriendMatchWinPopup.cListItem[2];
			SceneTable.FillPlaceholders(popup);
		}, typeof(cUIFriendMatchWinPopup), typeof(Animation));
		Popup("UI/Popup_ResultLose_Friendvs", typeof(cUIFriendMatchLosePopup), typeof(Animation));

		// Event PvP (cUIChoicePVP, cEventPVPLobby): the events' list, the enemies (as the colosseum's), the ranking, the result.
		Popup("UI/Popup_EventPVPInfoList", go =>
		{
			cUIEventPVPInfoList list = go.GetComponent<cUIEventPVPInfoList>();
			Row(list.EventScrollView, typeof(cUIEventPVPInfoListItem));
			cUIEventPVPInfoListItem item = list.EventScrollView.Template.GetComponent<cUIEventPVPInfoListItem>();
			item.Name = Items<UILabel>(item.gameObject, "Name", 1);
			item.RemainTime = Items<UILabel>(item.gameObject, "RemainTime", 2);		// until the start, until the end
		}, typeof(cUIEventPVPInfoList));
		Popup("UI/Popup_EventPVPGetEnemyList", go =>
		{
			cUIEventPVPGetEnemyList list = go.GetComponent<cUIEventPVPGetEnemyList>();
			list.mEnemyLeader = Items<cEventPVPEnemyLeader>(go, "EnemyLeader", 3);
			list.mEnemyPartyHero = Items<cEventPVPEnemyHero>(list.mEHeroGrid.gameObject, "EnemyHero", LocalDefine.PositionLength);
			list.SwordAP = Items<UILabel>(list.SwordAPParent, "SwordAP", 1);
		}, typeof(cUIEventPVPGetEnemyList));
		Popup("UI/Popup_EventPVPRankInfo", go => Row(go.GetComponent<cUIEventPVPRankInfo>().RankInfoScrollView, typeof(cUIEventPVPRankInfoListItem)), typeof(cUIEventPVPRankInfo));
		Popup("UI/Popup_ResultWin_EventPVP", go => EventResultCards(go.GetComponent<cUIResultWinEventPVP>(), 2), typeof(cUIResultWinEventPVP), typeof(Animation));
		Popup("UI/Popup_ResultLose_EventPVP", go => EventResultCards(go.GetComponent<cUIResultLoseEventPVP>(), 1), typeof(cUIResultLoseEventPVP), typeof(Animation));

		// The replay's mark over the battle's versus bar (cReplayBCLoader).
		Prefab("UI/Popup_Replay");

		// The battle maps the PvP loaders pick at random (colosseum, friendly match, event PvP, replay: "Stage1".."Stage9";
		// the challenge: "War_InfinitTower_03", "_04"), each a root tagged "BattleMap" as the maps of the tables.
		for (int i = 1; i <= 9; i++) SceneTable.Add("Stage" + i, root => root.tag = "BattleMap");
		foreach (string map in new[] { "War_InfinitTower_03", "War_InfinitTower_04" }) SceneTable.Add(map, root => root.tag = "BattleMap");

		// Infinite tower: the battle's end banner with the floor's name; a lost floor.
		foreach (string name in new[] { "BattleEndInfinityOrdeal", "BattleEndInfinityChallenge" })
			Prefab("UI/centertext/" + name, go => go.GetComponent<cUICenterTextBattleEndInfinite>().AnimName = "BattleEnd", typeof(cUICenterTextBattleEndInfinite), typeof(Animation));
		Popup("UI/Popup_Infinity_Dungeon_ResultLose_Ordeal", typeof(cUIInfiniteLosePopup), typeof(Animation));
		Popup("UI/Popup_Infinity_Dungeon_ResultLose_Challenge", typeof(cUIInfiniteLosePopup), typeof(Animation));
		// The challenge's floor rewards (its lobby's reward info) and a challenger's lord (the challenge's list).
		Popup("UI/Popup_Reward_Info_Infinity", go => Row(go.GetComponent<cUIInfiniteTowerRewardInfo>().RewardScrollView, typeof(cInfiniteChallengeRewardListItem)),
			typeof(cUIInfiniteTowerRewardInfo));
		Popup("UI/Popup_CommonLordInfo", typeof(cUICommonLordInfo));
		// The challenge's team lobby: the team (the host's wiring), its info panel's three rewards of the floor and the enemy's heroes.
		Scenes.Scene(SceneLevel.INFINITE_CHALLENGE_LOBBY, root =>
		{
			TeamLobby(root);
			cInfiniteChallengeLobbyInfo info = root.GetComponent<cInfiniteChallengeLobby>().InfiniteChallengeLobbyInfo;
			info.Rewards = Items<cUIInfiniteTowerRewardItem>(info.gameObject, "Reward", 3);
			Row(info.EnemyHeroListView, typeof(cUIInfiniteTowerChallengeEnemyInfo));
		}, typeof(cInfiniteChallengeLobby));
	}

	// The event PvP's team lobby (scene EventPVPLobby): its team and its list of every hero of the account.
	public static void EventPvpLobby(GameObject root)
	{
		cUIHeroManagementController controller = root.GetComponent<cEventPVPLobby>().HeroManagementController;
		Deep(controller.gameObject, 1);
		HeroTeam(controller.TeamUI);
		HeroRow(controller.HeroListUI.HeroListScrollView);
		controller.HeroListUI.gameObject.AddComponent<Animation>();	// its multi-sale mode's animations
	}

	// The duel's loading screen (SceneLoaderColosseum, SceneLoaderEventPVP): each side's talent points (O, D, U).
	public static void PvpLoader(GameObject root)
	{
		SceneLoaderPVPBase loader = root.GetComponent<SceneLoaderPVPBase>();
		loader.MyTalents = Items<UILabel>(root, "MyTalent", 3);
		loader.EnemyTalents = Items<UILabel>(root, "EnemyTalent", 3);
	}

	static void ResultCards(cUIResultPVPPopupBase popup, int count)
	{
		popup.ListItem = new cUIResultPVPPopupBase.cListItem[count];
		SceneTable.FillPlaceholders(popup);
	}

	static void EventResultCards(cUIResultEventPVPPopupBase popup, int count)
	{
		popup.ListItem = new cUIResultEventPVPPopupBase.cListItem[count];
		SceneTable.FillPlaceholders(popup);
	}

	// The ordeal's floor list (scene InfiniteOrdeal): the floors' rows (up to six friends' faces a floor, a light for the
	// top, middle and bottom floor), and the detail panels the slide animation moves, the second showing the floor.
	public static void OrdealList(GameObject root)
	{
		cPopupInfiniteTowerOrdealList list = root.GetComponent<cPopupInfiniteTowerOrdealList>();
		Row(list.StageListView, typeof(cUIInfiniteTowerOrdealInfoListItem));
		cUIInfiniteTowerOrdealInfoListItem item = list.StageListView.Template.GetComponent<cUIInfiniteTowerOrdealInfoListItem>();
		item.Rewards = new cUIInfiniteTowerOrdealInfoListItem.cUIReward[2];
		item.Friends = Children(item.gameObject, "Friend", 6);
		item.FriendFace = new UITexture[6];
		item.GuildMember = new UISprite[6];
		item.GuildString = new UILabel[6];
		item.LightEffect = Children(item.gameObject, "LightEffect", 3);
		SceneTable.FillPlaceholders(item);
		list.DetailItems = Items<cUIInfiniteTowerOrdealDetailListItem>(root, "DetailItem", 2);
		list.DetailItems[0].gameObject.SetActive(false);
		foreach (cUIInfiniteTowerOrdealDetailListItem detail in list.DetailItems)
		{
			Row(detail.FriendListView, typeof(cUIInfiniteTowerChallenger));
			Row(detail.EnemyHeroListView, typeof(cUIInfiniteTowerInfoHero));
			detail.Rewards = Items<cUIInfiniteTowerRewardItem>(detail.OneRewardParent, "Reward", 2);
			detail.SelectRewards = Items<cUIInfiniteTowerRewardItem>(detail.SelectRewardParent, "SelectReward", 2);
		}
	}

	// The challenge's floor list (scene InfiniteChallenge), the same way, with three rewards a floor.
	public static void ChallengeList(GameObject root)
	{
		cPopupInfiniteTowerChallengeList list = root.GetComponent<cPopupInfiniteTowerChallengeList>();
		Row(list.StageListView, typeof(cUIInfiniteTowerChallengeInfoListItem));
		cUIInfiniteTowerChallengeInfoListItem item = list.StageListView.Template.GetComponent<cUIInfiniteTowerChallengeInfoListItem>();
		item.Rewards = new cUIInfiniteTowerChallengeInfoListItem.cUIReward[3];
		item.Friends = Children(item.gameObject, "Friend", 6);
		item.FriendFace = new UITexture[6];
		item.Particles = Children(item.gameObject, "Particle", 3);
		SceneTable.FillPlaceholders(item);
		list.DetailItems = Items<cUIInfiniteTowerChallengelDetailListItem>(root, "DetailItem", 2);
		list.DetailItems[0].gameObject.SetActive(false);
		foreach (cUIInfiniteTowerChallengelDetailListItem detail in list.DetailItems)
		{
			Row(detail.EnemyHeroListView, typeof(cUIInfiniteTowerChallengeEnemyInfo));
			detail.Rewards = Items<cUIInfiniteTowerRewardItem>(detail.gameObject, "Reward", 3);
		}
	}
}

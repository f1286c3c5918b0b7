// The new land's screens (NewLandLobby_New's cUIPlunderLobby and the popups it opens).
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Prefabs
{
	static partial void FillNewLand()
	{
		Popup("UI/Popup_Message_Taunt", typeof(cUIReclaimMessageInfo));
		Popup("UI/Popup_Plunder_Ax", typeof(cUINewlandAxReward));
		// The battles' history, and the damage report of those lost: each row a battle (a plunder's five kinds of pieces).
		Popup("UI/Popup_Plunder_DamgeHistory", go => HistoryRow(go.GetComponent<cUIPopupNewLandDamageHistory>().HistoryScrollView), typeof(cUIPopupNewLandDamageHistory));
		Popup("UI/Popup_Plunder_History", go =>
		{
			cUIPopupNewLandHistory history = go.GetComponent<cUIPopupNewLandHistory>();
			HistoryRow(history.HistoryScrollView);
			Tabs(history, 2, history.PlunderButton, history.OccupyButton);
		}, typeof(cUIPopupNewLandHistory));
		// The hot lands: each row a land with its three buffs; the landmark and rare tabs.
		Popup("UI/Popup_Plunder_Hot_Land", go =>
		{
			cUIPopupNewLandHotList hot = go.GetComponent<cUIPopupNewLandHotList>();
			Tabs(hot, 1, hot.LandMarkButton, hot.RareButton);
			UIDraggablePanel2 list = hot.HotScrollView;
			Row(list, typeof(cUINewLandHotListItem));
			list.Template.GetComponent<cUINewLandHotListItem>().BuffInfo = Items<cUILandBuffInfo>(list.Template, "Buff", 3);
		}, typeof(cUIPopupNewLandHotList));
		Popup("UI/Popup_Plunder_Main_Lv_Up", typeof(cUIHomeLandLevelUP));
		Popup("UI/Popup_Plunder_Search_Select", typeof(cUIPlunderSearchSelect));
		Popup("UI/Popup_Terms_GPS", typeof(cTermsGPS));
		Popup("UI/Popup_Plunder_Lobby_Match", PlunderTarget, typeof(cUIPlunderTargetInfo));

		// The new land's battles (cNewLandBCLoader, and their replays): the territory maps, each a root tagged "BattleMap"; the
		// result of a plunder (its axes, a box for each reward), of a land taken, and of a land not taken.
		foreach (string map in new[] { "war_territory_01", "war_territory_02", "park_01" }) SceneTable.Add(map, root => root.tag = "BattleMap");
		foreach (string name in new[] { "Popup_ResultWin_Plunder_New", "Popup_ResultWin_Plunder_Occupat", "Popup_Result_Reclaim" })
			Popup("UI/" + name, LandResult, typeof(cUINewLandResultPopup), typeof(Animation));
		Popup("UI/Popup_ResultLose_Occupation", typeof(cGameResultPopupBase), typeof(Animation));
		Popup("UI/Popup_Pause_NewLand", typeof(cUIPopupPause));

		// Occupy: the search's range, then a land to occupy (its three buffs, five defenders, up to three lands near it, three
		// buffs to buy); its stars and its gold cost each stand in a tag of their own, which the popup switches.
		Popup("UI/Popup_Plunder_GpsSetup", typeof(cUIGPSSearchRange));
		Popup("UI/Popup_Plunder_Land_Search_By_LocalOccupy_New", go =>
		{
			cUIOccupyTargetInfo target = go.GetComponent<cUIOccupyTargetInfo>();
			target.Buff = Items<cUILandBuffInfo>(go, "Buff", 3);
			target.Heros = Items<cUILandHeroInfo>(go, "Hero", 5);
			target.LandIconMark = Items<cUILandIconMark>(go, "LandIconMark", 3);
			target.ItemSelect = Children(go, "ItemSelect", 3);
			target.StartCostLabel.transform.parent = Child(go, "StartCost").transform;
			target.StartCostGoldLabel.transform.parent = Child(go, "StartCostGold").transform;
		}, typeof(cUIOccupyTargetInfo));

		// A land's detail (its three buffs, five defenders) and its upgrades: three towers and three protections, each asked.
		Popup("UI/Popup_LandDetailInfo_New", go =>
		{
			cUILandDetailInfo detail = go.GetComponent<cUIPopupLandDetailInfo>().DetailInfo;
			detail.BuffInfo = Items<cUILandBuffInfo>(detail.gameObject, "Buff", 3);
			detail.Heros = Items<cUILandHeroInfo>(detail.gameObject, "Hero", 5);
			Deep(go, Levels + 1);
			Row(go.GetComponent<cUIPopupLandDetailInfo>().HireSoldierInfo.ScrollView, typeof(cUILandHireSoldierListItem));
		}, typeof(cUIPopupLandDetailInfo));
		Popup("UI/Popup_Plunder_BuyStrengthen", go =>
		{
			cUIPopupNewLandUpgrade upgrade = go.GetComponent<cUIPopupNewLandUpgrade>();
			upgrade.UpgradeItems = new cUIPopupNewLandUpgrade.UpgradeItem[3];
			upgrade.ProtectItems = new cUIPopupNewLandUpgrade.ProtectItem[3];
			SceneTable.FillPlaceholders(upgrade);
		}, typeof(cUIPopupNewLandUpgrade));
		Popup("UI/Popup_Plunder_StranghLand", typeof(cUIPopupNewLandUpgradeAsk));

		// The home land's detail: three buffs, its social team on the 3x3 grid, four kinds of stones gained and five held (the
		// gauges' sprites change with the amount); its five upgrades, each asked.
		Popup("UI/Popup_Plunder_Main_New", go =>
		{
			cUIHomeLandDetailInfo home = go.GetComponent<cUIHomeLandDetailInfo>();
			home.Buff = Items<cUILandBuffInfo>(go, "Buff", 3);
			home.Heros = Items<cUILandHeroInfo>(go, "Hero", 9);
			home.ResourceGain = Items<UILabel>(go, "ResourceGain", 4);
			home.HaveResourceInfo = new cUIHomeLandDetailInfo.cUIHomeLandResourceInfo[5];
			SceneTable.FillPlaceholders(home);
			foreach (cUIHomeLandDetailInfo.cUIHomeLandResourceInfo held in home.HaveResourceInfo)
				held.AmountSlider.foregroundWidget = Child(held.AmountSlider.gameObject, "Foreground").AddComponent<UISprite>();
			Deep(home.HireSoldierInfo.gameObject, 1);
			Row(home.HireSoldierInfo.ScrollView, typeof(cUILandHireSoldierListItem));
		}, typeof(cUIHomeLandDetailInfo));
		Popup("UI/Popup_Plunder_Main_Upgrade", go =>
		{
			cUIPopupMainUpgrade upgrade = go.GetComponent<cUIPopupMainUpgrade>();
			upgrade.UpgardeInfo = new cUIPopupMainUpgrade.cUIPopupMainUpgradeInfo[HomeUpgrades];
			for (int i = 0; i < HomeUpgrades; i++)
				upgrade.UpgardeInfo[i] = new cUIPopupMainUpgrade.cUIPopupMainUpgradeInfo { CurrentValue = new UILabel[2], NextValue = new UILabel[2] };
			SceneTable.FillPlaceholders(upgrade);
		}, typeof(cUIPopupMainUpgrade));
		Popup("UI/popup_plunder_upgrade_ask", go =>
		{
			cUIPopupMainUpgradeAsk ask = go.GetComponent<cUIPopupMainUpgradeAsk>();
			ask.UpgardeInfo = new cUIPopupMainUpgradeAsk.cUIUpgradeInfo[HomeUpgrades];
			for (int i = 0; i < HomeUpgrades; i++)
				ask.UpgardeInfo[i] = new cUIPopupMainUpgradeAsk.cUIUpgradeInfo { CurrentValue = new UILabel[2], NextValue = new UILabel[2] };
			SceneTable.FillPlaceholders(ask);
		}, typeof(cUIPopupMainUpgradeAsk));

		// Mercenaries: a guild member's soldier asked to hire; the player's heroes to register for its guild (two at most), each
		// asked.
		Popup("UI/Popup_Plunder_Buy_Mercenary", typeof(cUIPopupNewLandHireSoldierAsk));
		Popup("UI/Popup_Mercenary", go =>
		{
			cUIPopupNewLandRegisterHireSoldier register = go.GetComponent<cUIPopupNewLandRegisterHireSoldier>();
			Row(register.ScrollView, typeof(cUILandRegisterHireSoldierListItem));
			register.RegisteredHeroInfo = Items<cUILandRegisterHireSoldierInfo>(go, "Registered", 2);
		}, typeof(cUIPopupNewLandRegisterHireSoldier));
		Popup("UI/Popup_Mercenary_Apply", typeof(cUIPopupNewLandRegisterHireSoldierAsk));

		// The event lands to plunder: the event area's and the society's, three each.
		foreach (string name in new[] { "Popup_ChoiceEvent", "Popup_ChoiceEvent_Society" })
			Popup("UI/" + name, go => go.GetComponent<cUIChoiceEventPlunder>().TitleText = Items<UILabel>(go, "Title", 3), typeof(cUIChoiceEventPlunder));

		// The home land's provocation message and a land's new name, typed in.
		Popup("UI/Popup_Message_Input", typeof(cUIPopupNewLandNameChange));
		Popup("UI/Popup_Plunder_LandName", typeof(cUIPopupNewLandNameChange));
		// The home land's pieces of a kind exchanged: three rows of the pieces' exchanges (and of gold's), each with its lock.
		Popup("UI/Popup_Inventory_Exchange_New", go =>
		{
			cUIPopupNewLandItemExchange exchange = go.GetComponent<cUIPopupNewLandItemExchange>();
			exchange.ItemInfo = new cUIPopupNewLandItemExchange.cUINewlandItemExchageInfo[3];
			exchange.ItemExchangeLock = new cUIPopupNewLandItemExchange.cItemLock[3];
			exchange.ItemTargetInfo = new cUIPopupNewLandItemExchange.cUIExchangeTargetInfo[3];
			exchange.GoldTargetInfo = new cUIPopupNewLandItemExchange.cUIExchangeTargetInfo[3];
			exchange.GoldExchangeLock = new cUIPopupNewLandItemExchange.cItemLock[3];
			SceneTable.FillPlaceholders(exchange);
		}, typeof(cUIPopupNewLandItemExchange));

		// Explore: the search's effect over three map images (their default sprites: no map is downloaded), then the land found
		// with its five defenders and up to three lands near it, and the slot to register it on.
		Popup("UI/Popup_Plunder_Search_New", go =>
		{
			cUIPopupNewLandExplorerEffect effect = go.GetComponent<cUIPopupNewLandExplorerEffect>();
			effect.MapTexture = Items<UITexture>(go, "MapTexture", 3);
			effect.DefaultMapTexture = Items<UISprite>(go, "DefaultMapTexture", 3);
		}, typeof(cUIPopupNewLandExplorerEffect), typeof(Animation));
		Popup("UI/Popup_Plunder_Area_Register", go =>
		{
			cUIPopupNewLandRegister register = go.GetComponent<cUIPopupNewLandRegister>();
			register.Heros = Items<cUILandHeroInfo>(go, "Hero", 5);
			register.LandIconMark = Items<cUILandIconMark>(go, "LandIconMark", 3);
		}, typeof(cUIPopupNewLandRegister));
		Popup("UI/Popup_Plunder_Occupy_Select", go => go.GetComponent<cUISelectMyLand>().MyLandInfo =
			Items<cUISearchNewLandPosition>(go, "MyLand", cUIHeroManagementController.New_Land_Tab_Max), typeof(cUISelectMyLand));
	}

	// Plunder's target (cUIPlunderTargetInfo): three of its lands, five defenders' kinds, its talents (attack, defence, utility),
	// the defenders' averages (attack, defence), its three buffs, four kinds of stones, three buffs to buy; an event's five
	// defenders and five level marks. The stars a plunder costs stand in a tag of their own, which the popup hides.
	static void PlunderTarget(GameObject go)
	{
		cUIPlunderTargetInfo target = go.GetComponent<cUIPlunderTargetInfo>();
		target.StartCostLabel.transform.parent = Child(go, "StartCost").transform;
		// The plunder's start, its label the plunders left.
		Target(target.StartRemainLabel.gameObject, "TUTORIAL19", target, "OnPlunder");
		target.LandInfo = new cUIPlunderLandInfo[3];
		target.HeroAttributes = new UISprite[5];
		target.TargetTalents = new UILabel[3];
		target.AverageInfo = new UILabel[2];
		target.Buff = new cUILandBuffInfo[3];
		target.GetResourceCount = new cUIPlunderResourceInfo[4];
		target.ItemSelect = new GameObject[3];
		target.UIEventPlunderInfo.HeroInfo = new cUILandHeroInfo[5];
		target.UIEventPlunderInfo.LevelObject = new GameObject[5];
		SceneTable.FillPlaceholders(target);
		Deep(go, Levels + 1);
	}

	// A popup's tabs: toggles of one group, the first on, each change calling the popup's OnChangeTab.
	static void Tabs(MonoBehaviour popup, int group, params UIToggle[] tabs)
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i].group = group;
			tabs[i].startsActive = i == 0;
			tabs[i].onChange.Add(new EventDelegate(popup, "OnChangeTab"));
		}
	}

	static void HistoryRow(UIDraggablePanel2 list)
	{
		Row(list, typeof(cUINewLandHistoryListItem));
		cUINewLandHistoryListItem row = list.Template.GetComponent<cUINewLandHistoryListItem>();
		row.PlunderAttackInfo.PlunderItems = new UILabel[5];
		row.PlunderDefenceInfo.PlunderItems = new UILabel[5];
		SceneTable.FillPlaceholders(row);
	}

	const int HomeUpgrades = 5;	// mining, storage, attack, defence, hp

	static void LandResult(GameObject go)
	{
		cUINewLandResultPopup result = go.GetComponent<cUINewLandResultPopup>();
		result.Axe = Children(go, "Axe", 3);
		result.AxeEffect = Children(go, "AxeEffect", 3);
		result.RewardBoxParent = Children(go, "RewardBox", 6);
		result.RewardBox = new cUIMissionRewardBoxNew[6];
		for (int i = 0; i < result.RewardBox.Length; i++)
		{
			result.RewardBox[i] = Items<cUIMissionRewardBoxNew>(result.RewardBoxParent[i], "Box", 1)[0];
			result.RewardBox[i].RewardTypeBoxs = Children(result.RewardBox[i].gameObject, "RewardType", 4);
		}
		// The plunder's second clip's events: the animation done (OnAnimationPause), the rewards' effect or the empty text.
		Clip(go, "mission_result_win_new_2", 0f, 0f, "OnAnimationPause", "ShowResultEffect");
	}

	// The new-land lobby: one land slot per land tab (its stone's mark moves with a tween; one mark per kind of stone), the
	// five marks a plunder of the player's lands lights, one "new" mark per kind of battle.
	public static void PlunderLobby(GameObject root)
	{
		cUIPlunderLobby lobby = root.GetComponent<cUIPlunderLobby>();
		lobby.MyLand = Items<cUIMyLandInfo>(root, "MyLand", cUIHeroManagementController.New_Land_Tab_Max);
		foreach (cUIMyLandInfo land in lobby.MyLand)
		{
			land.ResourceType.gameObject.AddComponent<TweenPosition>();
			land.ResourceObject = Children(land.gameObject, "ResourceObject", 4);
		}
		lobby.PlunderEffect = Children(root, "PlunderEffect", 5);
		lobby.NewIcon = Children(root, "NewIcon", 2);
		// The stones stored, a count a kind (water, fire, wood, none).
		lobby.StrengthenStoneCountInfo.StrengthenStone = new cUIStrengthenStoneCountInfo.cStrengthenStoneInfo[4];
		SceneTable.FillPlaceholders(lobby.StrengthenStoneCountInfo);
		// The explore button, its label the searches left.
		Target(lobby.SearchLabel.gameObject, "TUTORIAL17", lobby, "OnNewSearchByNoneSelectLandPosition");
	}
}

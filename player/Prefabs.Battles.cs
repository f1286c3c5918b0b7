// The PvE battles' screens: the world map and its stage popup, the field maps of the "fieldmap" bundle.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Prefabs
{
	static partial void FillBattles()
	{
		// Battle UIs (cBattleControllerLoader.LoadBattleUI, by each loader's GetUIScene); the info panels of the other modes are off.
		foreach (string name in new[] { "BattleUINormal", "BattleUITutorialRaid", "BattleUIFriendRaid", "BattleUIGlobalRaid", "BattleUIGuildRaid",
			"BattleUIInfiniteTowerChallenge", "BattleUIInfiniteTowerOrdeal", "BattleUIColosseum", "BattleUIGuildStruggle", "BattleUIEventPVP",
			"BattleUIFriendMatch", "BattleUIGuildBattle", "BattleUIGuildWar", "BattleUINewLand" })
		{
			string mode = name;
			Prefab("UI/BattleUI/" + name, go =>
			{
				cUIBattleMain ui = go.GetComponent<cUIBattleMain>();
				bool colosseum = mode == "BattleUIColosseum" || mode == "BattleUINewLand" || mode == "BattleUIGuildStruggle" || mode.StartsWith("BattleUIInfiniteTower");
				ui.ColosseumInfo.gameObject.SetActive(colosseum);
				if (colosseum) Deep(ui.ColosseumInfo.gameObject, 1);	// its gauges' bars, wired inside
				ui.EventPVPGaugeInfo.gameObject.SetActive(mode == "BattleUIEventPVP");
				if (mode == "BattleUIEventPVP") Deep(ui.EventPVPGaugeInfo.gameObject, 1);	// the teams' gauges, wired inside as the colosseum's
				ui.FriendMatchGaugeInfo.gameObject.SetActive(mode == "BattleUIFriendMatch");
				if (mode == "BattleUIFriendMatch") Deep(ui.FriendMatchGaugeInfo.gameObject, 1);	// its HP bars, wired inside
				ui.GuildBattleGaugeInfo.gameObject.SetActive(mode == "BattleUIGuildBattle");
				ui.GuildWarGaugeInfo.gameObject.SetActive(mode == "BattleUIGuildWar");
				ui.PlunderInfo.gameObject.SetActive(false);
				// One box per hero (a template the manager copies); both sides' skill names; the defence mission's gauge, wired inside.
				GameObject box = ui.HeroBoxManager.HeroBoxPrefab = Template(ui.HeroBoxManager.transform, typeof(cUIHeroBox));
				box.GetComponent<cUIHeroBox>().BurstAni = Children(box, "BurstAni", 4);
				box.GetComponent<cUIHeroBox>().BurstUpObjects = Children(box, "BurstUp", 2);
				ui.SkillInfoName = Items<cUISkillName>(go, "SkillInfoName", 2);
				ui.UICommand.Commands = Items<cUIBattleCommandItem>(ui.UICommand.gameObject, "Command", 3);
				Target(ui.UICommand.Commands[0].gameObject, "TUTORIAL09", ui.UICommand.Commands[0], "OnCommandClick", ui.UICommand.Commands[0].Icon);
				SceneTable.FillPlaceholders(ui.BattleInfo.MissionDefenceGauge);
				// A marker for each wave (a stage has up to ten).
				ui.BattleInfo.WaveIcon = Items<cUIWaveIcon>(ui.BattleInfo.gameObject, "WaveIcon", 10);
				// A panel for each mission type past the plain one, in the types' order (cUIMissionManager.Init).
				Type[] missions = { typeof(cUIMissionTimeAttack), typeof(cUIMissionDefence), typeof(cUIMissionProtectHero), typeof(cUIMissionTargetKill),
					typeof(cUIMissionCommandBlock), typeof(cUIMissionSkillBlock), typeof(cUIMissionObjectKill), typeof(cUIMissionPenalty),
					typeof(cUIMissionDeathCounter), typeof(cUIMissionHideAndSeek), typeof(cUIMissionOverkill) };
				ui.MissionManager.Missions = new cUIMissionBase[missions.Length];
				for (int i = 0; i < missions.Length; i++)
				{
					GameObject panel = Child(ui.MissionManager.gameObject, missions[i].Name);
					ui.MissionManager.Missions[i] = (cUIMissionBase)panel.AddComponent(missions[i]);
					Deep(panel, Levels + 1);
				}
				// The defence mission's gauge finds its icon in the icon's atlas.
				cUIMissionDefence defence = (cUIMissionDefence)ui.MissionManager.Missions[1];
				defence.DefenceGauge.MyBoxIcon.atlas = defence.DefenceGauge.MyBoxIcon.gameObject.AddComponent<UIAtlas>();
				// Raids: the boss's gauge, wired inside. The guild battle: its score gauge wired inside, with its members' boxes (a
				// template), a slot (in a box of its own) for each kind of reward the waves drop.
				if (mode.Contains("Raid")) Deep(ui.RaidBossInfo.gameObject, 1);
				if (mode == "BattleUIGuildBattle")
				{
					Deep(ui.GuildBattleGaugeInfo.gameObject, 1);
					ui.GuildBattleGaugeInfo.FriendPrefab = Template(ui.GuildBattleGaugeInfo.FriendListParent.transform, typeof(cUIGuildBattleGaugeInfoFriendBox));
					GameObject[] rewards = Children(go, "Reward", 4);
					ui.RewardIcons = System.Array.ConvertAll(rewards, r => Child(r, "Icon").AddComponent<UISprite>());
					ui.RewardCount = System.Array.ConvertAll(rewards, r => Child(r, "Count").AddComponent<UILabel>());
				}
				// The UI finds the scene's view by its tag when it wakes.
				UnityEngine.Object.DestroyImmediate(ui.View.gameObject);
				ui.View = null;
			}, typeof(cUIBattleMain));
		}

		// The battle's centre banners (cUIBattleMain.LoadCenterText), each playing its clip; only the start banner shows the leader's
		// skill. Then its focus layers.
		foreach (string name in new[] { "BattleStart", "BossBattle", "NextBattle" })
		{
			string clip = name;
			Prefab("UI/centertext/" + name, go =>
			{
				cUICenterTextBattleStart banner = go.GetComponent<cUICenterTextBattleStart>();
				banner.AnimName = clip;
				if (clip == "BattleStart") return;
				UnityEngine.Object.DestroyImmediate(banner.LeaderSkillParent);
				banner.LeaderSkillParent = null;
			}, typeof(cUICenterTextBattleStart), typeof(Animation));
		}
		Prefab("UI/centertext/BattleEnd", go => go.GetComponent<cUICenterTextBattleEnd>().AnimName = "BattleEnd", typeof(cUICenterTextBattleEnd), typeof(Animation));
		Prefab("UI/centertext/Tag", go => go.GetComponent<cUICenterTextTag>().AnimName = "Tag", typeof(cUICenterTextTag), typeof(Animation));
		// The banner of each kind of lord command (command_info's parent_info_no) that the battle's command buttons load.
		foreach (int command in new[] { 101, 102, 103, 104, 201, 202, 203, 204, 301, 302, 303, 304 })
		{
			string name = "Command" + command;
			Type banner = Type.GetType("cUICenterText" + name + ", Game");
			Prefab("UI/centertext/" + name, go => ((cUICenterTextAnimationClipBase)go.GetComponent(banner)).AnimName = name, banner, typeof(Animation));
		}
		Prefab("FocusLayerParent", typeof(cBattleFocusLayerManager));
		Prefab("BattleEffectCameraFront", typeof(Camera));
		Prefab("BattleEffectCameraBack", typeof(Camera));

		// The pooled battle texts (cBattleControllerLoader._LoadHudUI): damage numbers, overkill, additive names in their colours
		// (one a hud type); the fury that flies to a hero.
		Prefab("UI/NewHUDRoot", typeof(cUINewHudUI));
		Prefab("UI/Over_Kill", typeof(cUIOverKillUI));
		Prefab("UI/AdditiveRoot", go =>
		{
			cUIAdditiveUI additive = go.GetComponent<cUIAdditiveUI>();
			additive.TypeColor = new cUIAdditiveUI.ColorType[5];
			for (int i = 0; i < additive.TypeColor.Length; i++) additive.TypeColor[i] = new cUIAdditiveUI.ColorType();
		}, typeof(cUIAdditiveUI));
		Prefab("Effect/FuryObject", typeof(cFuryObjectAction));

		// A stage's mission banner (a colour set for each mission type past the plain one) and the pause popup.
		Popup("UI/Popup_Mission_title", go =>
		{
			cUIMissionTitle title = go.GetComponent<cUIMissionTitle>();
			title.Missions = new cUIMissionTitle.ColorSet[(int)DataFormMission.EMissionType.Overkill - 1];
			for (int i = 0; i < title.Missions.Length; i++) title.Missions[i] = new cUIMissionTitle.ColorSet { ColorSets = new cUIMissionTitle.WidgetColor[0] };
		}, typeof(cUIMissionTitle), typeof(Animation));
		// The other modes' pauses (cUIBattleMain.GetPopupPrefab by core type): the same script, each with the exits of its mode.
		foreach (string mode in new[] { "Mission", "Vs", "Friendvs", "Siege", "Raid", "Suppression", "Event_Myungkea", "FriendMatch", "InfiniteOrdeal",
			"InfiniteChallenge", "NewLand", "EventPVP", "Guild_Struggle" })
			Popup("UI/Popup_Pause_" + mode, typeof(cUIPopupPause));
		// A mission's info (cUIMissionManager); the stage popup's chart of the attributes.
		Popup("UI/Popup_Mission_info", typeof(cUIMissionInfoPopup));
		Popup("UI/Popup_Attribute", typeof(cUIPopupAttribute));

		// A stage battle's result: won (its three stars, a box for each reward), lost (a box for each reward already dropped); the
		// lord's level-up.
		Popup("UI/Popup_ResultWin_New_New", go =>
		{
			cUIMissionSuccessPopupNew win = go.GetComponent<cUIMissionSuccessPopupNew>();
			win.Stars = Children(go, "Star", 3);
			win.StarEffects = Children(go, "StarEffect", 3);
			win.RewardBoxParent = Children(go, "RewardBox", RewardBoxes);
			win.RewardBox = new cUIMissionRewardBoxNew[RewardBoxes];
			for (int i = 0; i < RewardBoxes; i++)
			{
				win.RewardBox[i] = Items<cUIMissionRewardBoxNew>(win.RewardBoxParent[i], "Box", 1)[0];
				win.RewardBox[i].RewardTypeBoxs = Children(win.RewardBox[i].gameObject, "RewardType", 4);
			}
			win.SwitchButtons = Children(go, "SwitchButton", 2);
			// The second clip's events: the gold counts up to the total (OnAnimationPause), the rewards' effect or the empty text.
			Clip(go, "mission_result_win_new_2", 0f, 0f, "OnAnimationPause", "ShowResultEffect");
		}, typeof(cUIMissionSuccessPopupNew), typeof(Animation));
		Popup("UI/Popup_ResultLose_New", go =>
		{
			cUIMissionFailPopup lose = go.GetComponent<cUIMissionFailPopup>();
			lose.RewardBox = Items<cUIMissionRewardBox>(go, "RewardBox", RewardBoxes);
			lose.SwitchButtons = Children(go, "SwitchButton", 2);
		}, typeof(cUIMissionFailPopup), typeof(Animation));
		Popup("UI/Popup_King_Levelup", typeof(cUILordLevelUp), typeof(Animation));
		// What a won stage shows after its result: the first perfect clear's stars, a hero's max level reward, a field's last
		// stage's reward (a daily field's, the world's), the helper offered as a friend.
		Popup("UI/Popup_Perfect_Clear", typeof(cUIPerfectClearRewardNew), typeof(Animation));
		Popup("UI/Popup_Max_Level_Reward", typeof(cUIMaxLevelReward), typeof(Animation));
		Popup("UI/Popup_Day_Dungeon_Reward", typeof(cUIPopupRewardItem), typeof(Animation));
		Popup("UI/Popup_Worldmap_Reward", typeof(cUIPopupWorldmapReward));
		Popup("UI/Popup_Friend_Register", typeof(cPopupRecommendFriendAddAsk));
		// A sweep's and a clear ticket's result: a row for each reward of the stages swept; the sweep clip's event pauses it while
		// the gold and the exp count up (PauseAnimation).
		Popup("UI/Popup_Result_Sweep", go =>
		{
			RewardRows(go.GetComponent<cUIPopupForceClearResult>().RewardScrollView);
			Clip(go, "Popup_Result_sweep", 0f, 0f, "PauseAnimation");
		}, typeof(cUIPopupForceClearResult), typeof(Animation));
		Popup("UI/Popup_Result_Clear_Ticket", go =>
		{
			RewardRows(go.GetComponent<cUIPopupClearTicketResult>().RewardScrollView);
			Clip(go, "Popup_Result_sweep", 0f, 0f, "PauseAnimation");
		}, typeof(cUIPopupClearTicketResult), typeof(Animation));

		// Expeditions (cGotoNavigationManager.GotoExplorer): the list of regions (the item, hero and equipment icons' atlases) and the
		// hero pick with its reward; a region's three levels; an expedition under way; its reward (a box for each).
		Popup("UI/Popup_Explore_New", go =>
		{
			cExplore explore = go.GetComponent<cExplore>();
			// The steps' scripts are found on their objects when the list first comes (mStep1, mStep2 start empty).
			UnityEngine.Object.DestroyImmediate(explore.mStep1.gameObject);
			UnityEngine.Object.DestroyImmediate(explore.mStep2.gameObject);
			explore.mStep1 = null;
			explore.mStep2 = null;
			cExploreStep1 regions = Script<cExploreStep1>(explore.mStep1Object);
			regions.mAtlas = Items<UIAtlas>(explore.mStep1Object, "Atlas", 3);
			// A region's hero figure is made when a hero is away there.
			foreach (cExploreItem region in regions.mRegionItems)
			{
				UnityEngine.Object.DestroyImmediate(region.mActor[0].gameObject);
				region.mActor[0] = null;
			}
			cExploreStep2 pick = Script<cExploreStep2>(explore.mStep2Object);
			Row(pick.mScrollViewMyHeros, typeof(cExploreHeroItem));
			pick.RewardItems = Items<cUIExploreRewardItem>(explore.mStep2Object, "Reward", 1);
		}, typeof(cExplore));
		Popup("UI/Popup_ExploreSelectArea", typeof(cExploreStep1SelectArea));
		Popup("UI/Popup_Explore_Info", go => go.GetComponent<cExploreInfo>().mAtlas = Items<UIAtlas>(go, "Atlas", 3), typeof(cExploreInfo));
		Popup("UI/Popup_Explore_Result_New3", go => go.GetComponent<cExploreResult_New>().mRewardBox = Items<cExploreRewardBox>(go, "RewardBox", 4),
			typeof(cExploreResult_New), typeof(Animation));

		// The daily dungeon (cGotoNavigationManager.GotoDailyDungeon): a tab for each day (Saturday and Sunday share one), its
		// three difficulties, the rewards' and the monsters' rows. The auto-repeat's setup (cCommandFriendChoice.doMacroAutoPlay).
		Popup("UI/Popup_TodayDungeon", go =>
		{
			cUIDailyDungeon daily = go.GetComponent<cUIDailyDungeon>();
			daily.mDailyTap = Items<cUIDailyTap>(go, "Day", 6);
			daily.mDifficultyTap = Items<cUIDailyDifficultyTap>(go, "Difficulty", 3);
			daily.mAtlas = Items<UIAtlas>(go, "Atlas", 2);
			Row(daily.mRewardItemScrollView, typeof(cUIRewardInfo));
			Row(daily.mAppearEnemyScrollView, typeof(cUIStageInfoRewardHero));
		}, typeof(cUIDailyDungeon), typeof(Animation));
		Popup("UI/Popup_Auto_Misson_Setup", typeof(cMacroSetting));
		// The daily field's play bought with stars once the free ones are used (cCommandFriendChoice.BattleStartNormal).
		Popup("UI/Popup_Vip_Wastage", typeof(cUIPopupVIPWastage));
		// The daily dungeon's team lobby: its info panel's five difficulty marks (the daily fields show the fourth, the others
		// the fifth).
		Scenes.Scene(SceneLevel.DAILY_DUNGEON_LOBBY, root =>
		{
			TeamLobby(root);
			cDailyDungeonLobbyInfo info = root.GetComponent<cDailyDungeonLobby>().DailyDungeonLobbyInfo;
			info.mDifficulty = new cDailyDungeonLobbyInfo.cDifficulty[5];
			for (int i = 0; i < info.mDifficulty.Length; i++)
				info.mDifficulty[i] = new cDailyDungeonLobbyInfo.cDifficulty { DifficultyParent = Child(info.gameObject, "Difficulty" + i),
					None = Child(info.gameObject, "None" + i), Inselect = Child(info.gameObject, "Inselect" + i) };
		}, typeof(cDailyDungeonLobby));
		// The elite dungeon's team lobby: its info panel's monster and reward rows.
		Scenes.Scene(SceneLevel.ELITE_DUNGEON_LOBBY, root =>
		{
			TeamLobby(root);
			cEliteDungeonLobbyInfo info = root.GetComponent<cEliteDungeonLobby>().EliteDungeonLobbyInfo;
			Row(info.RewardHeroScrollView, typeof(cUIRewardHero));
			Row(info.RewardItemScrollView, typeof(cUIRewardItem));
		}, typeof(cEliteDungeonLobby));

		// The penalty mission's arrows and fire (cBattleCommandAtk3): effects timed by their particles (effect bundle).
		foreach (string arrow in new[] { "mission_arrow_area", "mission_arrow_area_fire", "mission_firestone" })
			foreach (string side in new[] { "_L", "_R" })
				Prefab(arrow + side, typeof(ParticleSystem));
		// The ballista mission's turn counter over its ballista.
		Prefab("ballista_count", typeof(cUIBallistaCount));

		Scenes.Scene(SceneLevel.FIELD, Field, typeof(cBattleField));
		// The prefabs the world map copies (its scene's prefab references, loaded as assets).
		Prefab(StageItem, go =>
		{
			c3DMapStageInfoItem item = go.GetComponent<c3DMapStageInfoItem>();
			item.mTouchObject.AddComponent<UIForwardEvents>();
			// A tutorial's step on the stage: its focus mark, under the item's own collider and message.
			item.gameObject.AddComponent<BoxCollider>();
			UIButtonMessage message = item.gameObject.AddComponent<UIButtonMessage>();
			message.functionName = "doSelectItem";
		}, typeof(c3DMapStageInfoItem));
		Popup(StagePopup, StageInfo, typeof(cUIStageInfo));
		Popup("UI/Popup_Map_Open", typeof(cUIFirstFieldPopup));

		// The "fieldmap" bundle: each world's map (cBattleField.loadFieldMap), its camera and the circles the stages stand on.
		string maps = Path.Combine(Application.dataPath, "bundles", "fieldmap");
		if (Directory.Exists(maps))
			foreach (string file in Directory.GetFiles(maps, "*.prefab"))
				Prefab(Path.GetFileNameWithoutExtension(file), FieldMap, typeof(cFieldScrollMap3D));
	}

	const int RewardBoxes = 8;
	const string StageItem = "BattleField/StageInfoItem", StagePopup = "BattleField/Popup_02ChoiceMap";

	// The world map: the world list's rows, its five panels (mUIs 3 is the mission map's), the stage marker and popup, the special fields' buttons (cBattleField.SpecialField numbers them 0-6) and the hard worlds' items.
	static void Field(GameObject root)
	{
		cBattleField field = root.GetComponent<cBattleField>();
		Row(field.mScrollView, typeof(c3DMapWorldItem));
		field.mUIs = Children(root, "UI", 5);
		// The item and equipment icons' atlases that the stage popup's rewards use.
		field.mAtlas = Items<UIAtlas>(root, "Atlas", 2);
		field.mStageInfoPrefab = (GameObject)Resources.Load(StageItem);
		field.mStageInfoPopupPrefab = (GameObject)Resources.Load(StagePopup);
		c3DMapWorldItem[] special = Items<c3DMapWorldItem>(root, "SpecialField", 7);
		field.mSpecialFieldButtons = new GameObject[special.Length];
		for (int i = 0; i < special.Length; i++)
		{
			field.mSpecialFieldButtons[i] = special[i].gameObject;
			special[i].gameObject.SetActive(false);
		}
		field.mLblSpecialFieldName = Items<UILabel>(root, "SpecialFieldName", 7);
		field.HardModeItem = Items<c3DMapWorldItem>(root, "HardWorld", 8);
		// The reward grid sits in a panel of its own, which the map shows only when the world has rewards to collect.
		field.mRewardCollectGrid.transform.parent = Child(root, "RewardCollect").transform;
	}

	// The stage popup: its lists' rows, the clear grade of each star count (0-3) and the force clear's two locks.
	static void StageInfo(GameObject go)
	{
		cUIStageInfo info = go.GetComponent<cUIStageInfo>();
		Target(info.OKButton, "TUTORIAL03", info, "OnStartButton");
		Row(info.mScrollViewRewardHeros, typeof(cUIStageInfoRewardHero));
		Row(info.mScrollViewRewardItems, typeof(cUIStageInfoRewardItem));
		info.ClearGradeObjects = Children(go, "ClearGrade", 4);
		info.ForceClearLockObject = Children(go, "ForceClearLock", 2);
	}

	// A field map: the moving map, its camera and a circle for each stage of the fields drawn on it (field_info column 28).
	static void FieldMap(GameObject go)
	{
		cFieldScrollMap3D map = go.GetComponent<cFieldScrollMap3D>();
		List<string> fields = new List<string>();
		foreach (string[] row in Table("field_info"))
			if (row.Length == 29 && row[28] == go.name) fields.Add(row[0]);
		int stages = 0;
		foreach (string[] row in Table("stage_info"))
			if (row.Length == 61 && fields.Contains(row[1])) stages++;
		map.mCircles.mCircles = Children(map.mCircles.gameObject, "Circle", stages);
		for (int i = 0; i < map.mCircles.mCircles.Length; i++)
			map.mCircles.mCircles[i].transform.localPosition = new Vector3(i - 5, 0f, -8f);
	}

	// A reward list's row: a reward box, with a mark for each kind of reward it can show (card, first clear, mission, daily).
	static void RewardRows(UIDraggablePanel2 list)
	{
		Row(list, typeof(cUIMissionRewardBoxNew));
		list.Template.GetComponent<cUIMissionRewardBoxNew>().RewardTypeBoxs = Children(list.Template, "RewardType", 4);
	}

	// A screen's part that carries its own script (a GameObject field of the screen), wired inside.
	static T Script<T>(GameObject part) where T : Component
	{
		T script = part.AddComponent<T>();
		Deep(part, Levels + 1);
		return script;
	}

	// The rows of a db table (data/bundles/db/<name>.txt), each split into its columns.
	static List<string[]> Table(string name)
	{
		List<string[]> rows = new List<string[]>();
		string path = Path.Combine(Application.dataPath, "bundles", "db", name + ".txt");
		if (File.Exists(path))
			foreach (string line in File.ReadAllLines(path))
				if (line.Trim().Length > 0) rows.Add(line.Split('|'));
		return rows;
	}
}

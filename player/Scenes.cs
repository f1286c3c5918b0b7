// The build's scene list, as Unity's build settings would hold it: each scene with the controller(s) on its root object.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	// The pre-logo scene (build index 0); its name is none of SceneLevel's.
	public const string PRE_LOGO = "PreLogo";

	// Fills the scene table (scenes, then the prefabs opened by path) and returns the first scene.
	public static string Fill()
	{
		Scene(PRE_LOGO, KeptObjects, typeof(cPreLogo));
		Scene(SceneLevel.LOGO, PopupRoot, typeof(cCallevoLogo));
		Scene(SceneLevel.TITLE, TitleText, typeof(cCallevoTitle), typeof(cTitleNetwork));
		Scene("Patch", typeof(PatchManager));
		Scene(SceneLevel.REGISTER, typeof(cRegister));
		Scene(SceneLevel.LOBBY, Lobby, typeof(cLobby));
		Scene(SceneChanger.LOADER_SIMPLES, typeof(SceneLoader));
		Scene(SceneChanger.LOADER_TIP, typeof(SceneLoaderTip));
		Scene(SceneChanger.LOADER_PPL, typeof(SceneLoaderPPL));
		Scene(SceneChanger.LOADER_PPL2, typeof(SceneLoaderPPL2));
		Scene(SceneChanger.LOADER_COLOSSEUM, Prefabs.PvpLoader, typeof(SceneLoaderColosseum));
		Scene(SceneChanger.LOADER_EVENTPVP, Prefabs.PvpLoader, typeof(SceneLoaderEventPVP));
		Scene(SceneChanger.LOADER_RAID_BOSS, typeof(SceneLoaderRaidBoss));
		SceneTable.Add("EmptyScene");
		Scene(SceneLevel.OPENING_CUTSCENE, typeof(cCutSceneManager));
		Scene(SceneLevel.NEWLAND_LOBBY_NEW, Prefabs.PlunderLobby, typeof(cUIPlunderLobby), typeof(cNewLandLobbyRoot));
		Scene(SceneLevel.NEWLAND_LOBBY_NEW_TUTO, Prefabs.PlunderLobby, typeof(cUIPlunderLobby), typeof(cNewLandLobbyTutoCheck));
		Scene(SceneLevel.MON_BOOK, Prefabs.MonBook, typeof(cMonBook));
		Scene(SceneLevel.HERO_MANAGEMENT, Prefabs.HeroManagement, typeof(cHeroManagement2D));
		Scene(SceneLevel.FIELD, typeof(cBattleField));
		Scene(SceneLevel.MISSION_LOBBY, Prefabs.MissionLobby, typeof(cMissionLobby));
		Scene(SceneLevel.COLOSSEUM_LOBBY, Prefabs.ColosseumLobby, typeof(cColosseum_New));
		Scene(SceneLevel.EVENT_PVP_LOBBY, Prefabs.EventPvpLobby, typeof(cEventPVPLobby));
		Scene(SceneLevel.INFINITE_ORDEAL_LOBBY, Prefabs.TeamLobby, typeof(cInfiniteOrdealLobby));
		Scene(SceneLevel.DAILY_DUNGEON_LOBBY, Prefabs.TeamLobby, typeof(cDailyDungeonLobby));
		Scene(SceneLevel.ELITE_DUNGEON_LOBBY, Prefabs.TeamLobby, typeof(cEliteDungeonLobby));
		Scene(SceneLevel.BATTLE_MAIN, Battle, typeof(cBattleView), typeof(cBattleController), typeof(cObjectPoolManager));
		Scene(SceneLevel.FRIEND_BOSS_FOUND, typeof(cFriendBossFound));
		Scene(SceneLevel.FRIEND_RAID_BOSS_LIST, Prefabs.FriendRaidList, typeof(cUIFriendRaidList));
		Scene(SceneLevel.FRIEND_BOSS_TEAM_LOBBY, Prefabs.HeroManagement, typeof(cHeroManagement2D), typeof(cUIFriendRaidLobbyInfo));
		Scene(SceneLevel.GLOBAL_BOSS_LOBBY, typeof(cUIGlobalRaidInfo));
		Scene(SceneLevel.GLOBAL_BOSS_TEAM_LOBBY, Prefabs.GlobalRaidTeamLobby, typeof(cGlobalRaidTeamLobby));
		Scene(SceneLevel.INFINITE_ORDEAL, Prefabs.OrdealList, typeof(cPopupInfiniteTowerOrdealList), typeof(Animation));
		Scene(SceneLevel.INFINITE_CHALLENGE, Prefabs.ChallengeList, typeof(cPopupInfiniteTowerChallengeList), typeof(Animation));
		Scene(SceneLevel.GUILD_LOBBY, Prefabs.GuildLobby, typeof(cUIGuildLobby));
		Scene(SceneLevel.GUILD_INFO, Prefabs.GuildInfo, typeof(cUIGuildInfo));
		Scene(SceneLevel.GUILD_BATTLE_LOBBY, typeof(cUIGuildBattleLobby));
		Scene(SceneLevel.GUILD_BATTLE_TEAM_LOBBY, Prefabs.GuildBattleTeamLobby, typeof(cGuildBattleTeamLobby));
		Scene(SceneLevel.GUILD_RAID_SELECT, Prefabs.GuildRaidSelect, typeof(cUIGuildRaidList));
		Scene(SceneLevel.GUILD_RAID_PREPARE, typeof(cUIGuildRaidPrepare));
		Scene(SceneLevel.GUILD_RAID_LOBBY, typeof(cUIGuildRaidLobby));
		Scene(SceneLevel.GUILD_RAID_TEAM_LOBBY, Prefabs.GuildRaidTeamLobby, typeof(cGuildRaidTeamLobby));
		Scene(SceneLevel.GUILD_WAR_SELECT, typeof(cUIGuildWarSelect));
		Scene(SceneLevel.GUILD_WAR_LOBBY, typeof(cUIGuildWarLobby));
		Scene(SceneLevel.GUILD_WAR_INFO, typeof(cUIGuildWarInfo));
		Scene(SceneLevel.RAID_SELECT, Prefabs.RaidSelect, typeof(cUIRaidList));
		Scene(SceneLevel.GUILD_STRUGGLE_LOBBY, Prefabs.GuildStruggleLobby, typeof(cUIGuildStruggleLobby));
		Scene(SceneLevel.CHEAT_SHOP, typeof(cCallevoCheatShop));
		Scene(SceneLevel.TEST_EQUIP, typeof(cCallevoEquipment));
		Scene(SceneLevel.EFFECT_PERFORMANCE_TEST, typeof(cEffectPerformanceController));
		foreach (string map in MapNames())
			SceneTable.Add(map, root => root.tag = "BattleMap");
		Prefabs.Fill();
		return PRE_LOGO;
	}

	// A scene with its controller(s) on the root object, which also holds the scene's UI camera ("Camera", as NGUI's UI Root has it).
	static void Scene(string name, params Type[] controllers) { Scene(name, null, controllers); }

	internal static void Scene(string name, Action<GameObject> build, params Type[] controllers)
	{
		SceneTable.Add(name, root =>
		{
			GameObject camera = new GameObject("Camera");
			camera.transform.parent = root.transform;
			camera.AddComponent<Camera>();
			camera.AddComponent<UICamera>();
			Prefabs.Wire(root, build);
		}, controllers);
	}

	// The objects kept for the whole run that only a scene can make, found by their names: the chat socket's (SocketIOController +
	// SocketIOManager) and the day-change check's (cNewDateCheckManager: the login's connection time and the keep-alive time it holds
	// last the session).
	static void KeptObjects(GameObject root)
	{
		GameObject socket = new GameObject("SocketIOController", typeof(SocketIOController), typeof(SocketIOManager));
		UnityEngine.Object.DontDestroyOnLoad(socket);
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("NewDateCheckManager", typeof(cNewDateCheckManager)));
	}

	// The logo scene (the first that calls cUIRootPopup.Init) holds the popup root that stays for the whole run (cUIRootPopup
	// keeps it): the parent of every popup and loading screen, with the session keeper beside it.
	static void PopupRoot(GameObject root)
	{
		if (cUIRootPopup.Instance != null) return;
		GameObject popups = new GameObject("UI Root (Popup)", typeof(UIRoot), typeof(Camera), typeof(UICamera));
		UICamera.popupEventHandler = popups.GetComponent<UICamera>();
		popups.AddComponent<cUIRootPopup>().mCamera = popups.GetComponent<Camera>();
		popups.AddComponent<cSessionManager>();
	}

	// The lobby: each hero's HUD gets its actor at run time (cLobbyHUD.setData), not from the scene.
	static void Lobby(GameObject root)
	{
		foreach (cLobbyHUD hud in root.GetComponent<cLobby>().mHUD)
			if (hud.mActor != null)
			{
				UnityEngine.Object.DestroyImmediate(hud.mActor.gameObject);
				hud.mActor = null;
			}
		Prefabs.LobbyLocks(root);
		Prefabs.LobbyTargets(root.GetComponent<cLobby>());
	}

	// The battle scene: its UI is the loader's "UI/BattleUI/..." prefab (cBattleView.SetBattleUI), not part of the scene;
	// that UI finds the view by its tag. The camera script's custom target is set at run time.
	internal static void Battle(GameObject root)
	{
		root.tag = "BattleView";
		cBattleView view = root.GetComponent<cBattleView>();
		UnityEngine.Object.DestroyImmediate(view.BattleUI.gameObject);
		view.BattleUI = null;
		UnityEngine.Object.DestroyImmediate(view.AnimationManager.CustomTargetActor.gameObject);
		view.AnimationManager.CustomTargetActor = null;
	}

	// The battle maps (art scenes loaded beside the battle, each a root tagged "BattleMap") that the stage and boss tables name.
	static List<string> MapNames()
	{
		List<string> maps = new List<string>();
		AddColumn(maps, "stage_info.txt", 2);
		AddColumn(maps, "boss_Battle_info.txt", 1);
		return maps;
	}

	static void AddColumn(List<string> values, string table, int column)
	{
		string path = Path.Combine(Application.dataPath, "bundles", "db", table);
		if (!File.Exists(path)) return;
		foreach (string row in File.ReadAllLines(path))
		{
			string[] columns = row.Split('|');
			if (columns.Length > column && !values.Contains(columns[column])) values.Add(columns[column]);
		}
	}

	// The title scene's built-in strings (its Text field): the strings table of the data.
	static void TitleText(GameObject root)
	{
		string file = Path.Combine(Application.dataPath, "bundles", "db", "strings.txt");
		if (File.Exists(file)) root.GetComponent<cCallevoTitle>().Text = new TextAsset(File.ReadAllText(file));
	}
}

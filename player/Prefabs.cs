// The prefabs the start path and the lobby open by path (Resources.Load "UI/..."), each with the component(s) its callers
// GetComponent<> on the instantiated object (player/prefabs.py lists them from src); a popup's root also carries its UIPanel.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Prefabs
{
	// Each area's screens, from its own file (Prefabs.<Area>.cs).
	static partial void FillHost();
	static partial void FillHeroes();
	static partial void FillEquipment();
	static partial void FillPvp();
	static partial void FillGuilds();
	static partial void FillNewLand();
	static partial void FillShops();
	static partial void FillSocial();
	static partial void FillBattles();
	static partial void FillTutorials();

	public static void Fill()
	{
		// Hero models of the "avatar" bundle: each a model (Animation, a skinned mesh) as the bundle's files carry no components.
		string avatars = Path.Combine(Application.dataPath, "bundles", "avatar");
		if (Directory.Exists(avatars))
			foreach (string file in Directory.GetFiles(avatars, "*.prefab", SearchOption.AllDirectories))
				Prefab(Path.GetFileNameWithoutExtension(file), Model, typeof(Animation));

		// Title, patch, register
		Prefab("UI/UIPatch", typeof(cUIPatchManager));
		Popup("UI/Popup_Terms_New", typeof(cTermsNew));
		Popup("UI/Popup_NoticeVersionCheck", typeof(cPopupVersionCheck));
		Popup("UI/Register/GooglePlayMenu", typeof(cGooglePlayMenu));
		Popup("UI/Register/Popup_LordSelector_New_2D", go =>
		{
			// One slot per starting lord.
			cRegisterLordSelector2D selector = go.GetComponent<cRegisterLordSelector2D>();
			selector.mSupportBase = Children(go, "SupportBase", 3);
			selector.mSupportEffect = Children(go, "SupportEffect", 3);
			selector.SupportInfo1 = Children(go, "SupportInfo1", 3);
			selector.SupportInfo2 = Children(go, "SupportInfo2", 3);
		}, typeof(cRegisterLordSelector2D), typeof(Animation));
		foreach (string name in new[] { "Popup_NoticeOK", "Popup_NoticeOkCancel", "Popup_NoticeYes", "Popup_NoticeYesNo", "Popup_NoticeYesLink", "Popup_ServerNoticeOKNoSee" })
			Popup("UI/" + name, typeof(Popup));

		foreach (string name in new[] { "Popup_NetworkYesNo", "Popup_NetworkOK", "Popup_Network_RetryOrGotoLobby" })
			Popup("UI/" + name, typeof(NetworkPopup));
		Prefab("ScreenLock", typeof(ScreenLock));

		// Loading screens (SceneLoaderBase, cUIRootPopup)
		Prefab("UI/loading_default", typeof(UIPanel));
		Prefab("UI/loading_struggle", typeof(cLoadingPPL), typeof(UIPanel));
		for (int i = 1; i <= 7; i++) Prefab("UI/loading_fullscreen_00" + i, typeof(cLoadingPPL), typeof(UIPanel));
		Popup("UI/GameToastAlarm", typeof(cGameToastAlarm));
		Prefab("UI/Auto_Misson", typeof(cMacroLoading));
		Popup("UI/chat_New", go =>
		{
			cUINormalChat chat = go.GetComponent<cChat_New>().NormalChat;
			Row(chat.ChatView, typeof(cChattingLine_New));
			Row(chat.NoticeView, typeof(cChattingLine_New));
			// The full view's channel field: the number submitted is the channel joined.
			Child(chat.gameObject, "ChannelInput").AddComponent<UIInput>().onSubmit.Add(new EventDelegate(chat, "OnChannelChange"));
		}, typeof(cChat_New));

		// Tutorial
		Prefab("UI/UISkipEvent", typeof(cUISkipEvent));
		Popup("UI/Popup_Tutorial_Reward_Get", typeof(cUIPopupTutorialReward));

		// An actor's HUD: its actor is set at run time.
		Prefab("UI/ActorUI_New", go =>
		{
			cUIActorUI hud = go.GetComponent<cUIActorUI>();
			UnityEngine.Object.DestroyImmediate(hud.Actor.gameObject);
			hud.Actor = null;
		}, typeof(cUIActorUI));

		// The "battle" bundle: each map's hero positions and its camera (cBattleView.MakeBattlePosition / MakeBattleCamera).
		string battle = Path.Combine(Application.dataPath, "bundles", "battle");
		foreach (string kind in new[] { "position", "camera" })
			if (Directory.Exists(Path.Combine(battle, kind)))
				foreach (string file in Directory.GetFiles(Path.Combine(battle, kind), "*.prefab"))
				{
					string path = AssetBundleDefine.ASSET_FILE_DIR + "battle/" + kind + "/" + Path.GetFileName(file);
					if (kind == "position") Prefab(path, Position, typeof(cBattlePosition));
					else Prefab(path, typeof(Camera), typeof(Animation));
				}

		// The money bar many popups add at their top (Util.makeTopAdd).
		Prefab("UI/Top_Add", typeof(cTopAddInfo));

		// Lobby (cLobby); the guild flag comes from the "lobby" bundle.
		Prefab("Actor/shadow");
		Prefab("Lobby_flag_01", go => go.GetComponent<cLobbyFlag>().mSymbolRenderer.sharedMaterial = new Material(Shader.Find("Diffuse")), typeof(cLobbyFlag));
		Popup("UI/Popup_01ChoiceType", typeof(cUIBattleTypeChoice));
		Popup("UI/Popup_ChoiceMission", go =>
		{
			cChoiceMissionPopup choice = go.GetComponent<cChoiceMissionPopup>();
			choice.UnlockButtons = Children(go, "Unlock", 4);
			Target(choice.UnlockButtons[0], "TUTORIAL12", choice, "OnMission");
		}, typeof(cChoiceMissionPopup));
		// Only the first button's "new" mark is used.
		Popup("UI/Popup_ChoicePVP", go => go.GetComponent<cUIChoicePVP>().NewIcon = Children(go, "NewIcon", 1), typeof(cUIChoicePVP));
		Popup("UI/Popup_Costume", go =>
		{
			cUICostume costume = go.GetComponent<cUICostume>();
			Row(costume.IndividualHeroScrollView, typeof(cUICostumeHeroListItem));
			Row(costume.PackageHeroScrollView, typeof(cUICostumePackageListItem));
			Row(costume.BannerScrollView, typeof(cUICostumeBannerListItem));
		}, typeof(cUICostume));
		Popup("UI/Popup_Guild_Lobby", typeof(cGuildPopup));
		Popup("UI/Popup_HeroBuff", go => Row(go.GetComponent<cUIHeroBuff>().mScrollView, typeof(cUIHeroBuffItem)), typeof(cUIHeroBuff));
		Popup("UI/Popup_HeroPiece", go => Row(go.GetComponent<cUIHeroPiece>().mScrollView, typeof(cUIHeroPieceListItem)), typeof(cUIHeroPiece));
		Popup("UI/Popup_HotTime", go => Row(go.GetComponent<cUIPopupHotTime>().mScrollView, typeof(cUIHotTimeItem)), typeof(cUIPopupHotTime));
		Popup("UI/Popup_Infinity_Select", typeof(cPopupInfiniteTowerChoice));
		Popup("UI/Popup_JumpingReward", go => Row(go.GetComponent<cUIJumpingReward>().RewardSetScrollView, typeof(cUIJumpingRewardListItem)), typeof(cUIJumpingReward));
		Popup("UI/Popup_Shop_Hero", go =>
		{
			cUISummonShop shop = go.GetComponent<cUISummonShop>();
			Row(shop.BannerScrollView, typeof(cUISummonShopBannerListItem));
			Row(shop.ShopScrollView, typeof(cUISummonShopListItem));
			cUISummonShopListItem row = shop.ShopScrollView.Template.GetComponent<cUISummonShopListItem>();
			Target(row.NormalGachaButton1, null, row, "OnNormalGacha1", row.NormalBG1);
		}, typeof(cUISummonShop));
		Popup("UI/Popup_Shop_Select", typeof(cUIShopSelect));
		Popup("UI/Popup_UnderWorld_End", typeof(cUINetherWorldEnd));
		Popup("UI/Popup_Underworld_Boss", typeof(cUINetherBossAppear));

		FillHost();
		FillHeroes();
		FillEquipment();
		FillPvp();
		FillGuilds();
		FillNewLand();
		FillShops();
		FillSocial();
		FillBattles();
		FillTutorials();
	}

	// A 3x3 grid a side, laid out by the prefab's own Set; the formations stand on the plain grid.
	static void Position(GameObject go)
	{
		cBattlePosition p = go.GetComponent<cBattlePosition>();
		p.Positioning = new Vector2(3, 3);
		p.Gap = new Vector2(2.5f, 2.5f);
		p.CenterDistance = 5f;
		p.MiddleDistance = 2f;
		p.Ally = Children(p.AllyParent, "Ally", 9);
		p.AllyMiddle = Children(p.AllyParent, "AllyMiddle", 3);
		p.AllyFormationAtk = Children(p.AllyFormationAtkParent, "AllyAtk", 9);
		p.AllyFormationDef = Children(p.AllyFormationDefParent, "AllyDef", 9);
		p.Enemy = Children(p.EnemyParent, "Enemy", 9);
		p.EnemyMiddle = Children(p.EnemyParent, "EnemyMiddle", 3);
		p.EnemyFormationAtk = Children(p.EnemyFormationAtkParent, "EnemyAtk", 9);
		p.EnemyFormationDef = Children(p.EnemyFormationDefParent, "EnemyDef", 9);
		p.Combo2Position = Children(p.ComboSkillParent, "Combo2", 2);
		p.Combo3Position = Children(p.ComboSkillParent, "Combo3", 3);
		p.Set();
		for (int i = 0; i < 9; i++)
		{
			p.AllyFormationAtk[i].transform.position = p.AllyFormationDef[i].transform.position = p.Ally[i].transform.position;
			p.EnemyFormationAtk[i].transform.position = p.EnemyFormationDef[i].transform.position = p.Enemy[i].transform.position;
		}
	}

	// How deep scenes and popups are wired below their root's own fields.
	public const int Levels = 1;

	// Wires the placeholders' own scripts too, `levels` levels further down, as a prefab whose parts are wired inside.
	public static void Deep(GameObject go, int levels)
	{
		for (int i = 0; i < levels; i++)
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
				SceneTable.FillPlaceholders(mb);
		SortMenus(go);
	}

	// A model's parts: a skinned mesh with its material, and the bones the game looks up by name.
	static void Model(GameObject go)
	{
		Child(go, "mesh").AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		GameObject bip = Child(go, "Bip01");
		foreach (string bone in new[] { "Bip01 HeadNub", "Bip01 L UpperArm", "Bip01 R UpperArm" }) Child(bip, bone);
	}

	// Wires an object the way its scene or prefab file would: placeholders, then what the builder sets.
	public static void Wire(GameObject go, Action<GameObject> build)
	{
		Deep(go, Levels);
		if (build != null) build(go);
	}

	// A list's row template: an inactive child carrying the row's scripts, which the list copies for each row.
	public static void Row(UIDraggablePanel2 list, params Type[] row)
	{
		if (list.Template != null) UnityEngine.Object.DestroyImmediate(list.Template);
		list.Template = Template(list.transform, row);
	}

	// An inactive child carrying the scripts, wired inside, that its owner copies (a row, a box).
	public static GameObject Template(Transform parent, params Type[] scripts)
	{
		GameObject template = new GameObject("Row");
		template.SetActive(false);
		template.transform.parent = parent;
		foreach (Type t in scripts) template.AddComponent(t);
		Deep(template, Levels + 1);
		return template;
	}

	// The same row template for each list of a prefab's array of lists.
	static void Rows(UIDraggablePanel2[] lists, params Type[] row)
	{
		foreach (UIDraggablePanel2 list in lists) Row(list, row);
	}

	// count blank children of the prefab, for an array field the prefab fills.
	public static GameObject[] Children(GameObject go, string name, int count)
	{
		GameObject[] children = new GameObject[count];
		for (int i = 0; i < count; i++) children[i] = Child(go, name + i);
		return children;
	}

	public static GameObject Child(GameObject go, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = go.transform;
		return child;
	}

	// count children of the prefab carrying T, for an array field the prefab fills.
	public static T[] Items<T>(GameObject go, string name, int count) where T : Component
	{
		T[] items = new T[count];
		GameObject[] children = Children(go, name, count);
		for (int i = 0; i < count; i++)
		{
			items[i] = children[i].AddComponent<T>();
			Deep(children[i], Levels + 1);
		}
		return items;
	}

	// A clip of the prefab's Animation, its length and the methods its events call on the prefab's scripts at a time (the art's
	// clip times are not known: 0 unless the screen's code gives one).
	static void Clip(GameObject go, string name, float length, float time, params string[] methods)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		foreach (string method in methods) clip.AddEvent(new AnimationEvent { time = time, functionName = method });
		go.GetComponent<Animation>().AddClip(clip, name);
	}

	// A hero's skills with their tooltips (cUISkillToolTipInfo): the leader skill, two actives, two passives.
	static void SkillTips(cUISkillToolTipInfo skills)
	{
		skills.SkillRoots = Children(skills.gameObject, "Skill", 5);
		skills.TooltipParents = Children(skills.gameObject, "Tooltip", 5);
		skills.TooltipTitle = Items<UILabel>(skills.gameObject, "TooltipTitle", 5);
		skills.Tooltip = Items<UILabel>(skills.gameObject, "TooltipText", 5);
	}

	// A prefab opened by path, with its scripts on the root.
	static void Prefab(string path, params Type[] scripts) { Prefab(path, null, scripts); }

	static void Prefab(string path, Action<GameObject> build, params Type[] scripts)
	{
		SceneTable.Add(path, go => Wire(go, build), scripts);
	}

	// A popup prefab: its script and, on the same root, the UIPanel that its panel field points at (the table wires it).
	static void Popup(string path, params Type[] scripts) { Popup(path, null, scripts); }

	static void Popup(string path, Action<GameObject> build, params Type[] scripts)
	{
		Type[] components = new Type[scripts.Length + 1];
		scripts.CopyTo(components, 0);
		components[scripts.Length] = typeof(UIPanel);
		Prefab(path, build, components);
	}
}

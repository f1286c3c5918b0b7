// The social area's screens: friends, visits, chat, mail, attendance, event rewards, achievements, monster book, options, help,
// speech bubbles, the damage meter and the hub.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Prefabs
{
	static partial void FillSocial()
	{
		// Attendance board: one row a day; a row's icon atlas is picked by reward type (item, equip).
		Popup("UI/Popup_Attendance", go =>
		{
			UIDraggablePanel2 list = go.GetComponent<cAttendanceBoard>().mScrollView;
			Row(list, typeof(cAttendanceListItem));
			list.Template.GetComponent<cAttendanceListItem>().mAtlas = Items<UIAtlas>(list.Template, "Atlas", 2);
		}, typeof(cAttendanceBoard));
		// The returning attendance: a day's slot, a prefab of its own (its reward frames wired inside), copied for each day.
		Prefab(ReturnDay, go => Deep(go, Levels + 1), typeof(cUIAttendanceReturnItem));
		Popup("UI/Popup_Attendance_Return", go =>
		{
			cUIAttendanceReturn back = go.GetComponent<cUIAttendanceReturn>();
			back.IsCallOnResume = false;	// the board opens after it: the scene resumes when the board closes
			UnityEngine.Object.DestroyImmediate(back.mPrefab);
			back.mPrefab = Resources.Load<GameObject>(ReturnDay);
		}, typeof(cUIAttendanceReturn));
		// The new player's attendance: a day's slot (a prefab of its own) copied for each day.
		Prefab(NewDay, go => Deep(go, Levels + 1), typeof(cAttendanceDailyItem));
		Popup("UI/Popup_Attendance_Daily", go =>
		{
			cAttendanceDaily daily = go.GetComponent<cAttendanceDaily>();
			daily.IsCallOnResume = false;
			UnityEngine.Object.DestroyImmediate(daily.mPrefab);
			daily.mPrefab = Resources.Load<GameObject>(NewDay);
		}, typeof(cAttendanceDaily));
		// What a chat line opens: the piece or the hero another player obtained, the lord who wrote it (chat popups of their own).
		Popup("UI/Popup_EquipItemInfo", go => Deep(go, 1), typeof(cUISimpleEquipInfo));
		Popup("UI/Popup_Hero_Info", go =>
		{
			cUISimpleHeroInfo info = go.GetComponent<cUISimpleHeroInfo>();
			info.ToolTipParents = Children(go, "ToolTip", 5);
			info.ToolTipTitle = Items<UILabel>(go, "ToolTipTitle", 5);
			info.ToolTips = Items<UILabel>(go, "ToolTipText", 5);
		}, typeof(cUISimpleHeroInfo));
		Popup("UI/Popup_Infinity_Friend_Info", typeof(cUISimpleLordInfo));

		// Mailbox: one list per tab, a row's reward icon atlas by kind (item, equip); the reward popup its rewards open.
		Popup("UI/Popup_Message", go =>
		{
			foreach (UIDraggablePanel2 list in go.GetComponent<cUIMessage>().mScrollViews)
			{
				Row(list, typeof(cUIMessageListItem));
				list.Template.GetComponent<cUIMessageListItem>().mAtlas = Items<UIAtlas>(list.Template, "Atlas", 2);
			}
		}, typeof(cUIMessage));
		Popup("UI/Popup_Reward_Get", typeof(cUIPopupRewardItem), typeof(Animation));
		// Several rewards at once: four on a page.
		Popup("UI/Popup_Reward_Get_2", go =>
		{
			cUIRewardGetMulti multi = go.GetComponent<cUIRewardGetMulti>();
			multi.RewardItemParents = Children(go, "Reward", 4);
			multi.RewardItems = new cUIRewardGetMulti.RewardItem[4];
			SceneTable.FillPlaceholders(multi);
		}, typeof(cUIRewardGetMulti));
		// Friends: four tab panels with their buttons; the friends list (with its sort menu), the invitations, recommendations and
		// search results lists; the search box's label.
		Popup("UI/Popup_LobbyFriends", go =>
		{
			cUILobbyFriends friends = go.GetComponent<cUILobbyFriends>();
			friends.mTabs = Items<cUIFriendTabButton>(go, "Tab", cUILobbyFriends._dMAX);
			friends.mUIs = new[] { friends.mFriends01.gameObject, friends.mFriends02.gameObject, friends.mFriends03.gameObject, friends.mFriends04.gameObject };
			Row(friends.mFriends01.mScrollView, typeof(cUILobbyFriendsListItem1));
			cUISortMenu sort = friends.mFriends01.SortMenu;
			SceneTable.FillPlaceholders(sort);
			sort.MenuPrefab = Template(sort.transform, typeof(cUISortMenuItem));
			sort.ActiveBackground.AddComponent<UIWidget>();
			Row(friends.mFriends02.mScrollViewAccept, typeof(cUILobbyFriendsListItem2_1));
			Row(friends.mFriends02.mScrollViewFriends, typeof(cUILobbyFriendsListItem2_2));
			Row(friends.mFriends02.mScrollViewSearch, typeof(cUILobbyFriendsListItem2_2));
			SceneTable.FillPlaceholders(friends.mFriends02.mInput);
		}, typeof(cUILobbyFriends));
		// A player's visit: the friend's profile and heroes (actors on the five positions), its hero view.
		Popup("UI/Popup_VisitFriend", go =>
		{
			Deep(go, 2);
			cUIVisitFriendHeroManage heroes = go.GetComponent<cLobbyVisitFriend>().mVisitFriendHeroManage;
			Row(heroes.mScrollView, typeof(cHeroChoice));
			SkillTips(heroes.mSetSkillInfo);
		}, typeof(cLobbyVisitFriend));
		// Achievements: one list per tab with its "new" mark; only the first four tabs have an icon.
		Popup("UI/Popup_Achieve", go =>
		{
			cUIAchieve achieve = go.GetComponent<cUIAchieve>();
			Rows(achieve.mScrollViews, typeof(cUIAchieveListItem));
			achieve.mTabNewObject = Children(go, "TabNew", cUIAchieve._dMAX);
			for (int i = 4; i < cUIAchieve._dMAX; i++)
			{
				UnityEngine.Object.DestroyImmediate(achieve.mImgBtnIcons[i].gameObject);
				achieve.mImgBtnIcons[i] = null;
			}
		}, typeof(cUIAchieve));
		// The lord's notice (notice_navi_info) with its shortcut.
		Popup("UI/Popup_PlunderNotice", typeof(cUIPlunderNotice));
		// Options' recommender page.
		Popup("UI/Popup_Recommender_New", typeof(cGameOptionRecommenderNew));
		// Help: a numbered help page; the battle's help with its buff and debuff lists.
		Popup("UI/Popup_Help_Dsc", typeof(cHelpDsc));
		Popup("UI/Popup_Battle_Help", go =>
		{
			cUIBattleHelpPopup help = go.GetComponent<cUIBattleHelpPopup>();
			Row(help.BuffScrollView, typeof(cUIScrollItemAddIcon));
			Row(help.DebuffScrollView, typeof(cUIScrollItemAddIcon));
		}, typeof(cUIBattleHelpPopup));
		// The heroes' speech bubbles (cMalManager): the lobby's and the battle's.
		Prefab("UI/speech_bubble_lobby", typeof(cSpeechBubble));
		Prefab("UI/speech_bubble_battle", typeof(cSpeechBubble));
		// A battle's damage meter: five heroes a side, their damage and their battle details.
		Popup("UI/Popup_Pvp_Statistics", go =>
		{
			cUIDamageMeter meter = go.GetComponent<cUIDamageMeter>();
			meter.AttackerDamageUI = new cUIDamageMeter.cDamageUI[LocalDefine.PositionLength];
			meter.DefenderDamageUI = new cUIDamageMeter.cDamageUI[LocalDefine.PositionLength];
			meter.AttackerBattleDetailUI = new cUIDamageMeter.cBattleDetailUI[LocalDefine.PositionLength];
			meter.DefenderBattleDetailUI = new cUIDamageMeter.cBattleDetailUI[LocalDefine.PositionLength];
			SceneTable.FillPlaceholders(meter);
		}, typeof(cUIDamageMeter));
		// A reward's summary (achievements, the monster book's sets): one reward alone, or a list of them.
		Popup("UI/Popup_Achieve_Reward", go =>
		{
			cUIPopupSimpleRewardAlram popup = go.GetComponent<cUIPopupSimpleRewardAlram>();
			popup.mAtlas = Items<UIAtlas>(go, "Atlas", 2);
			Row(popup.mScrollView, typeof(cUISimpleRewardInfo));
		}, typeof(cUIPopupSimpleRewardAlram));
		MonBookPopups();
	}

	const string ReturnDay = "cUIAttendanceReturn.mPrefab", NewDay = "cAttendanceDaily.mPrefab";

	// The lobby's locked menus (cLobby.LockMenu): a lock component, with its mark, on each menu whose handler checks a lock
	// (the lock_menu_info numbers cLobby's handlers ask of cLockMenuManager).
	public static void LobbyLocks(GameObject root)
	{
		int[] locks = { 1, 2, 5, cLobby._dNOTIFY_OBJ_INFINITE_TOWER, cLobby._dNOTIFY_OBJ_PVP, cLobby._dNOTIFY_OBJ_INVENTORY, 22, 25, 57, 68, 69 };
		cLobby lobby = root.GetComponent<cLobby>();
		lobby.LockMenu = new cLockMenuComponent[locks.Length];
		for (int i = 0; i < locks.Length; i++)
		{
			GameObject menu = Child(root, "LockMenu" + locks[i]);
			lobby.LockMenu[i] = menu.AddComponent<cLockMenuComponent>();
			lobby.LockMenu[i].info_no = locks[i];
			lobby.LockMenu[i].LockObject = Child(menu, "Lock");
		}
	}

	// The monster book scene (cMonBook): its three lists' rows; an equipment row's buttons, a set row's reward button (its collider
	// is switched with the set's state).
	public static void MonBook(GameObject root)
	{
		cMonBook book = root.GetComponent<cMonBook>();
		Row(book.mHeroScrollView, typeof(cUIMonBookItem_All));
		Row(book.mEquipScrollView, typeof(cUIMonBookEquipItem_All));
		foreach (GameObject button in book.mEquipScrollView.Template.GetComponent<cUIMonBookEquipItem_All>().mImgBtnList)
			SceneTable.FillPlaceholders(button.AddComponent<cUIMonBookEquipItemButton>());
		Row(book.mSetScrollView, typeof(cUIMonBookSetItem));
		book.mSetScrollView.Template.GetComponent<cUIMonBookSetItem>().mImgBtnReward.gameObject.AddComponent<BoxCollider>();
	}

	// The monster book's popups (a hero of the book, the hero lists, the combo sets, the evolution's materials): a hero's detail
	// (its info with its skill tab, its stat graph; its model is made at run time), the stages that give it, its line of evolution (a box of
	// materials between two heroes, a name under each: prefabs of their own).
	static void MonBookPopups()
	{
		Popup("UI/Popup_MonBookDetail", go =>
		{
			Deep(go, 2);
			cUIMonBookDetail detail = go.GetComponent<cUIMonBookDetail>();
			StatusGraph(detail.mStatusGraph);
			SkillTab(detail.mMonBookHeroDetail.mHeroSkill);
		}, typeof(cUIMonBookDetail));
		Popup("UI/Popup_MonBookHeroGetInfo", go => Row(go.GetComponent<cMonBookHeroGetInfoPopup>().mScrView, typeof(cMonBookGetInfoBtn), typeof(UIButton)),
			typeof(cMonBookHeroGetInfoPopup));
		Popup("UI/Popup_MonBookHeroEvolution", go => Deep(go, 1), typeof(cUIMonBookHeroEvolution));
		Prefab("UI/EvoInfoBoxs", go => Deep(go, Levels + 1), typeof(cEvoInfoBox));
		Prefab("UI/EvoNameGrade", typeof(cEvoNameGrade));
	}
}

/*
 * Decides which parts of the game UI should show a "new" marker and keeps part of that state
 * across sessions. IsNewContent sends an EContent value and optional int parameters to a
 * per-content check. With no parameters, most checks OR together every sub-case; with parameters,
 * the first one picks a single sub-case. The checks read live state from GlobalData, GameData and
 * other singletons, server notify flags, and static fields that the public static setters fill in
 * from outside. Those fields, and new flags stored on hero, item, equip and data-form objects, are
 * written as JSON to cCustomPrefs by the save methods and read back by the load methods, while the
 * InitLocalData methods reset the in-memory fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// All persisted marker state lives in static fields, so every instance reads and writes the same
/// data; an instance adds only its cached notify-info reference.
/// </summary>
public class cNavNewContentManager {
	/// <summary>
	/// Each value is used as an index into mAchieveCompleteCount and is saved by position, so
	/// reordering these values makes saved counts load into different slots; Count sets the array
	/// length.
	/// </summary>
	public enum EAchieveType {
		Hero,
		Battle,
		Equip,
		Daily,
		Sns,
		Event,

		Count,
	}
	/// <summary>
	/// Values index mBattleUnlockConfirm, which is saved as a positional list of 1/0. Inserting or
	/// reordering entries before Count shifts which saved flag belongs to which battle.
	/// IsNewBattleLocal() loops from 0 to Count.
	/// </summary>
	public enum EBattleType {
		Colosseum,
		GuildBattle,
		GuildBossRaid, // 길드 던전
		GuildWar,
		InfinityTower,
		AllianceWar,
		NewLand,
		FriendBossRaid,

		Count,
	}
	/// <summary>
	/// RARE is slot 0 and NORMAL is slot 1 of mShopFreeGachaTime. COUNT sets the array length and
	/// bounds both the save loop and the check-all loop.
	/// </summary>
	private enum FreeGacha {
		RARE,
		NORMAL,

		COUNT
	}
	/// <summary>
	/// LoadLocalContent and SaveLocalContent cast every integer from 0 to Count-1 to this type, so
	/// each value before Count is visited on every load and save.
	/// </summary>
	public enum EContent {
		// 영지
		Lord, // 정보, 미로성, 업적, 종족특성, 길드 허드, 성문술식
		Hero, // 정보, 분해, 조각, 히로인, 히로인 편성, 히로인 강화, 히로인 각성, 히로인 진화, 스킬 강화
		Equip, // 정보, 분해, 강화, 젬세팅, 진화
		Item, // 스킬 강화석, 강화석, 재료, 히로인 조각, 보석, 악세서리 조각
		Monbook, // 히로인도감, 정보 등
		Achieve, // 업적 보상
		Explorer, // 탐색 보상
		Shop, // 무료강화석뽑기, 무료 1회차 가챠
		Message, // 우편함
		Friend, // 우정치료, 친구들(선물하기 포함)
		Guild, // 길드가입, 길드생성(신청)
		Mission, // 진행 가능한 미션(경험치, 소탕 던전정보, 지구 공습)
		Battle, // 결투장, 길드 던전, 길드전, 무한의 탑, 연합길드, 신대륙
		Gift, // 출석체크, 프로필 레벨, 유저 레벨, 오픈기념 선물
		NewLand, // 약탈, 점령
		Inventory, // 조각, 강화석, 재료, 보석, 악세사리
		DailyDungeon, // 일일던전
		Raid, // 레이드
		GuildStruggle,

		Count,
	}

	/// <summary>
	/// IsNewGiftLocal() walks every value up to Count. Values that have no case in
	/// IsNewGiftLocal(EGiftType) always report false.
	/// </summary>
	public enum EGiftType {
		OpenReward, // 오픈기념 우편
		KeepAlive, // 출석 참여
		LordLevel, // 영주 레벨업 보상
		Attendance, // 출석체크(1회차, 2회차)
		VIPLevel, // VIP레벨 보상
		VipDaily, // VIP 일일수령
		GrowthLordLevel, // 영주레벨 올리기(사신흉신)(1회차)
		NoblessReward, // 귀족보상, 백의보상
		GrowthLordLevel2, // 영주레벨 올리기(악마, 유인) (2회차)
		JownReward, // 저잣거리 이벤트 보상
		GosuReward, // 고수 이벤트보상
		GrowthLordLevel3, // 영주레벨 올리기(대드워프, 영령일개체)(3회차)
		HeoJeoReward, // 허저더빙
		DreamReward, // 꿈1주년
		HwataReward, // 화타의 장갑
		DreamMK2Reward, // 꿈1.5주년
		DreamMK3Reward, // 꿈2주년
		Struggle, // 결투장 보상
		GwanwooReward, // 관우의 대포
		ChosunPosamrangReward, // 포삼랑
		HwangyongReward, // 황용의 채찍
		LightReward, //홍백연
		LightReward2, //홍백연2차
		MayReward,
		YeopoReward,                //어촌여캐
		JunReward,                 //일본식 군복

		Count,
	}
	/// <summary>
	/// Passed as the first parameter of IsNewContent(Inventory, ...) to choose one item group; with
	/// no parameter, all five are ORed.
	/// </summary>
	public enum EInventoryType {
		HeroPiece,
		StrengthenStone,
		Material,
		Jewel,
		Equip,

		Count,
	}
	/// <summary>
	/// NewMapOpen and NewEventMapOpen also read a second parameter (a field info number or field
	/// type), so callers must pass two ints for them; ChangeDailyMap reads only the first.
	/// </summary>
	public enum EMissionType {
		NewMapOpen,
		NewEventMapOpen,
		ChangeDailyMap,

		Count,
	}
	/// <summary>
	/// This enum has no Count entry. Load and save handle Hero and Equip only, while SetHero state
	/// is read directly from GameData.mMonBook.
	/// </summary>
	public enum EMonbookType {
		Hero,
		SetHero,
		Equip,
	}
	/// <summary>
	/// First parameter of IsNewContent(NewLand, ...) selects plunder or occupy; with no parameter,
	/// both are ORed.
	/// </summary>
	public enum ENewLandType {
		Plunder,
		Occupy,

		Count,
	}

	/// <summary>
	/// Set once in the constructor and used by the achievement checks; several other checks fetch
	/// GlobalData.Instance.mNotifyInfo again each time through a local variable of the same name.
	/// </summary>
	private GlobalData.cNotifyInfo mNotyfyInfo;

	/// <summary>
	/// Any count above zero marks that achievement category as new; the value is set from outside
	/// through SetAchieveCount.
	/// </summary>
	private static int[] mAchieveCompleteCount;
	/// <summary>
	/// True after SetBattleUnlock for that battle type. It suppresses the local new marker for
	/// every type, but for Colosseum it gates only the stage-clear term.
	/// </summary>
	private static bool[] mBattleUnlockConfirm;
	/// <summary>
	/// Four explorer regions, each holding a unix finish time; 0 means no search is recorded for
	/// that region.
	/// </summary>
	private static int[] mExplorerSearchFinishTime;

	/// <summary>
	/// Non-zero after SetGuildJoinRequest; together with a non-zero user guild number it lights the
	/// join marker until ReleaseGuildNew(0).
	/// </summary>
	private static int mGuildRequestGuildNo;
	/// <summary>
	/// Each entry is compared with cTime.ToTimestamp(), and an entry at or before now marks guild
	/// weapon making as new.
	/// </summary>
	private static List<int> mWeaponRemainTimeList;

	/// <summary>
	/// Four message box slots, indexed by message type minus one.
	/// </summary>
	private static int[] mMessageCount;

	/// <summary>
	/// Used as a set: key and value are both the field info number, and the save writes the value.
	/// </summary>
	private static Dictionary<int, int> mMissionNewMapOpen;
	/// <summary>
	/// Unix time loaded from and saved to the mission prefs entry and set through
	/// SetMissionDailyMapTime.
	/// </summary>
	private static int mMissionLastDailyMapTime;
	/// <summary>
	/// Maps a special field type to the field info number last recorded for it; a mismatch with
	/// current meta data counts as new.
	/// </summary>
	private static Dictionary<int, int> mMissionLastEventFieldInfoNo;

	/// <summary>
	/// Unix finish time per FreeGacha slot; 0 means unset.
	/// </summary>
	private static int[] mShopFreeGachaTime;

	/// <summary>
	/// Caches the notify-info reference, so GlobalData.Instance must already be set up when an
	/// instance is created.
	/// </summary>
	public cNavNewContentManager() {
		mNotyfyInfo = GlobalData.Instance.mNotifyInfo;
	}

	/// <summary>
	/// Runs once before the class is first used, so the static setters can be called before any
	/// instance exists. The fixed size 4 matches the hard-coded loop bounds in the explorer and
	/// message code.
	/// </summary>
	static cNavNewContentManager() {
		mAchieveCompleteCount = new int[(int)EAchieveType.Count];
		mBattleUnlockConfirm = new bool[(int)EBattleType.Count];
		mExplorerSearchFinishTime = new int[4];

		mGuildRequestGuildNo = 0;
		mWeaponRemainTimeList = new List<int>();

		mMessageCount = new int[4];

		mMissionNewMapOpen = new Dictionary<int, int>();
		mMissionLastDailyMapTime = 0;
		mMissionLastEventFieldInfoNo = new Dictionary<int, int>();

		mShopFreeGachaTime = new int[(int)FreeGacha.COUNT];
	}

	#region achieve
	private bool IsAchieveComplete(int type) {
		// type must be below EAchieveType.Count or the array access throws
		// IndexOutOfRangeException.
		return mAchieveCompleteCount[type] > 0;
	}
	public static void SetAchieveCount(int type, int count) {
		// No range check; a type of EAchieveType.Count or above throws.
		mAchieveCompleteCount[type] = count;
	}
	/// <summary>
	/// Reads {"list":[{"count":n},...]} and copies counts by position. An empty or missing prefs
	/// string returns at once and leaves the current counts as they are.
	/// </summary>
	private void LoadLocalNewContentWithAchieve() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("achieve");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		// Slots beyond the saved list's length keep their current values, and a saved list longer
		// than the array would throw on the extra index.
		for (int i = 0; i < listJson.Count; ++i) {
			mAchieveCompleteCount[i] = (int)listJson[i]["count"];
		}
	}
	/// <summary>
	/// Writes one {"count":n} object per EAchieveType, in enum order, so the positional load puts
	/// each count back in its own slot.
	/// </summary>
	private void SaveLocalNewContentWithAchieve() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		for (int i = 0; i < (int)EAchieveType.Count; ++i) {
			json.WriteObjectStart();
			json.WritePropertyName("count");
			json.Write(mAchieveCompleteCount[i]);
			json.WriteObjectEnd();
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("achieve");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	/// <summary>
	/// Only param[0] is read. Any value that matches none of the cases, such as Count, gives false.
	/// </summary>
	private bool IsNewAchieve(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewAchieveAll();

		switch ((EAchieveType)param[0]) {
		case EAchieveType.Hero:
			return IsNewAchieveWithHero();
		case EAchieveType.Battle:
			return IsNewAchieveWithBattle();
		case EAchieveType.Equip:
			return IsNewAchieveWithEquip();
		case EAchieveType.Daily:
			return IsNewAchieveWithDaily();
		case EAchieveType.Sns:
			return IsNewAchieveWithSNS();
		case EAchieveType.Event:
			return IsNewAchieveWithEvent();
		}
		return false;
	}
	private bool IsNewAchieveAll() {
		// Short-circuits from Hero through Event, so later categories are not queried once one
		// reports new.
		return IsNewAchieveWithHero()
			|| IsNewAchieveWithBattle()
			|| IsNewAchieveWithEquip()
			|| IsNewAchieveWithDaily()
			|| IsNewAchieveWithSNS()
			|| IsNewAchieveWithEvent();
	}
	/// <summary>
	/// Three sources are ORed: the achievement manager holding a completed item of the matching
	/// type, the local count, and a server notify flag. The battle, equip, daily and SNS checks
	/// below follow the same shape with their own type and flag.
	/// </summary>
	private bool IsNewAchieveWithHero() {
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		cAchieveManager achieveManager = userInfo.mAchieve;
		return achieveManager.IsContainCompleteWithType(cAchieveItem.EType.Hero)
			|| IsAchieveComplete((int)EAchieveType.Hero)
			|| mNotyfyInfo.isNotify(3);
	}
	private bool IsNewAchieveWithBattle() {
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		cAchieveManager achieveManager = userInfo.mAchieve;
		return achieveManager.IsContainCompleteWithType(cAchieveItem.EType.Battle)
			|| IsAchieveComplete((int)EAchieveType.Battle)
			|| mNotyfyInfo.isNotify(2);
	}
	private bool IsNewAchieveWithEquip() {
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		cAchieveManager achieveManager = userInfo.mAchieve;
		return achieveManager.IsContainCompleteWithType(cAchieveItem.EType.EquipItem)
			|| IsAchieveComplete((int)EAchieveType.Equip)
			|| mNotyfyInfo.isNotify(4);
	}
	private bool IsNewAchieveWithDaily() {
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		cAchieveManager achieveManager = userInfo.mAchieve;
		return achieveManager.IsContainCompleteWithType(cAchieveItem.EType.Repeat)
			|| IsAchieveComplete((int)EAchieveType.Daily)
			|| mNotyfyInfo.isNotify(1);
	}
	private bool IsNewAchieveWithSNS() {
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		cAchieveManager achieveManager = userInfo.mAchieve;
		return achieveManager.IsContainCompleteWithType(cAchieveItem.EType.Sns)
			|| IsAchieveComplete((int)EAchieveType.Sns)
			|| mNotyfyInfo.isNotify(5);
	}
	/// <summary>
	/// Unlike the other categories, Event has no server notify term, so only the manager and the
	/// local count count.
	/// </summary>
	private bool IsNewAchieveWithEvent() {
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		cAchieveManager achieveManager = userInfo.mAchieve;
		return achieveManager.IsContainCompleteWithType(cAchieveItem.EType.Event)
			|| IsAchieveComplete((int)EAchieveType.Event);
	}
	public void InitLocalDataWithAchieve() {
		// Replaces the array with a new zeroed one of EAchieveType.Count slots.
		mAchieveCompleteCount = new int[(int)EAchieveType.Count];
	}
	#endregion

	#region battle
	public static void SetBattleUnlock(EBattleType battle_type) {
		// Takes effect in memory at once but reaches prefs only when SaveLocalNewContent(Battle)
		// runs.
		mBattleUnlockConfirm[(int)battle_type] = true;
	}
	/// <summary>
	/// Reads {"list":[0,1,...]} and turns each entry into a flag by comparing it with 1; an empty
	/// prefs string leaves the flags as they are.
	/// </summary>
	private void LoadLocalNewContentWithBattle() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("battle");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		for (int i = 0; i < listJson.Count; ++i) {
			mBattleUnlockConfirm[i] = (int)listJson[i] == 1;
		}
	}
	private void SaveLocalNewContentWithBattle() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		// Loops over the array length rather than EBattleType.Count; the two are equal because
		// both the static constructor and InitLocalDataWithBattle size the array with Count.
		for (int i = 0; i < mBattleUnlockConfirm.Length; ++i) {
			json.Write(mBattleUnlockConfirm[i] ? 1 : 0);
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("battle");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	/// <summary>
	/// With a parameter only the local check runs, though for the two raid types the local check
	/// itself consults the same server notify flags, ANDed with the unlock flag.
	/// </summary>
	private bool IsNewBattle(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewBattleAll();

		return IsNewBattleLocal((EBattleType)param[0]);
	}
	private bool IsNewBattleAll() {
		// The server-notify term ignores mBattleUnlockConfirm, so a raid notify still lights the
		// overall battle marker after SetBattleUnlock for that raid.
		return IsNewBattleServerNoti() || IsNewBattleLocal();
	}

	private bool IsNewBattleServerNoti() {
		return IsNewBattleServerNoti(EBattleType.GuildBossRaid)
			|| IsNewBattleServerNoti(EBattleType.FriendBossRaid);
	}
	/// <summary>
	/// Only GuildBossRaid and FriendBossRaid map to notify indices; every other type gives false.
	/// </summary>
	private bool IsNewBattleServerNoti(EBattleType battle_type) {
		GlobalData.cNotifyInfo mNotyfyInfo = GlobalData.Instance.mNotifyInfo;
		switch (battle_type) {
			case EBattleType.GuildBossRaid:
					return mNotyfyInfo.isNotify(13);
			case EBattleType.FriendBossRaid:
					return mNotyfyInfo.isNotify(11);
		}
		return false;
	}

	private bool IsNewBattleLocal() {
		// Stops at the first battle type that reports new.
		for (int i = 0; i < (int)EBattleType.Count; ++i) {
			if (IsNewBattleLocal((EBattleType)i))
				return true;
		}
		return false;
	}
	/// <summary>
	/// Every case except Colosseum is new only when its condition holds and SetBattleUnlock has not
	/// been called for that type.
	/// </summary>
	private bool IsNewBattleLocal(EBattleType battle_type) {
		bool is_new_battle = false;
		switch (battle_type) {
		case EBattleType.Colosseum:
			is_new_battle = IsNewBattleColosseum();
			break;
		case EBattleType.GuildBattle:
			is_new_battle = IsNewBattleGuildBattle() && !mBattleUnlockConfirm[(int)battle_type];
			break;
		case EBattleType.GuildBossRaid: // 길드던전
			is_new_battle = IsNewBattleGuildBossRaid() && !mBattleUnlockConfirm[(int)battle_type];
			break;
		case EBattleType.GuildWar: {
				is_new_battle = IsNewBattleGuildWar() && !mBattleUnlockConfirm[(int)battle_type];
			}
			break;
		case EBattleType.InfinityTower:
			is_new_battle = IsNewBattleInfinityTower() && !mBattleUnlockConfirm[(int)battle_type];
			break;
		case EBattleType.AllianceWar:
			is_new_battle = IsNewBattleAllianceWar() && !mBattleUnlockConfirm[(int)battle_type];
			break;
		case EBattleType.NewLand:
			is_new_battle = IsNewBattleNewLand() && !mBattleUnlockConfirm[(int)battle_type];
			break;
		case EBattleType.FriendBossRaid:
			is_new_battle = IsNewBattleFriendBossRaid() && !mBattleUnlockConfirm[(int)battle_type];
			break;
		}
		return is_new_battle;
	}
	/// <summary>
	/// The stage-clear term is cleared by SetBattleUnlock, but the remaining-plays term is not. For
	/// example, remain_play_cnt 2 keeps Colosseum new even after it was confirmed.
	/// </summary>
	private bool IsNewBattleColosseum() {
		return (GlobalData.Instance.UserInfo.mField.isStageClear(10112) && !mBattleUnlockConfirm[(int)EBattleType.Colosseum])
			|| GlobalData.Instance.ColosseumMyInfo.remain_play_cnt > 0;
	}
	private bool IsNewBattleGuildBattle() {
		// For a guild member this is the opposite of IsNewBattleGuildWar, so on any day one of the
		// two holds: weekdays give guild battle and weekends give guild war.
		return GlobalData.Instance.UserInfo.mGuildNo > 0 && !IsGuildWarPlaying();
	}
	private bool IsNewBattleGuildBossRaid() {
		return IsNewBattleServerNoti(EBattleType.GuildBossRaid);
	}
	private bool IsNewBattleFriendBossRaid() {
		return IsNewBattleServerNoti(EBattleType.FriendBossRaid);
	}
	private bool IsNewBattleGuildWar() {
		return GlobalData.Instance.UserInfo.mGuildNo > 0 && IsGuildWarPlaying();
	}

	private bool IsNewBattleInfinityTower() {
		return false;
	}
	private bool IsNewBattleAllianceWar() {
		return false;
	}
	private bool IsNewBattleNewLand() {
		return false;
	}

	public void InitLocalDataWithBattle() {
		mBattleUnlockConfirm = new bool[(int)EBattleType.Count];
	}
	#endregion

	#region dailyDungeon
	private bool IsNewDailyDungeon(params int[] param) {
		// Parameters are ignored; only the remaining daily field play count is checked.
		return IsNewDailyDungeonAll();
	}
	private bool IsNewDailyDungeonAll() {
		return GlobalData.Instance.SpecialField.remain_day_field_play_cnt > 0;
	}
	public void InitLocalDataWithDailyDungeon() {
	}
	#endregion

	#region equip
	/// <summary>
	/// With a parameter, param[0] is taken as an equip number and only that equip is checked.
	/// </summary>
	private bool IsNewEquip(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewEquipAll();

		return IsNewEquipTarget(param[0]);
	}
	/// <summary>
	/// Reads {"list":[{"equip_no":n},...]} and sets the new flag on each matching equip. Only
	/// equips already present in UserInfo get the flag, and numbers not found are skipped.
	/// </summary>
	private void LoadLocalNewContentWithEquip() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("equip");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		for (int i = 0; i < listJson.Count; ++i) {
			int equip_no = (int)listJson[i]["equip_no"];
			cEquipInfo equipInfo = userInfo.GetEquip(equip_no);
			if (equipInfo == null)
				continue;

			equipInfo.SetIsNew(true);
		}
	}
	/// <summary>
	/// Writes only equips whose flag is set, so the load restores exactly those, while unflagged
	/// equips keep whatever flag they hold when loaded.
	/// </summary>
	private void SaveLocalNewContentWithEquip() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		List<cEquipInfo> equip_list = userInfo.GetEquipList();
		for (int i = 0; i < equip_list.Count; ++i) {
			if (equip_list[i].isNew()) {
				json.WriteObjectStart();
				json.WritePropertyName("equip_no");
				json.Write(equip_list[i].mEquipNo);
				json.WriteObjectEnd();
			}
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("equip");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	private bool IsNewEquipAll() {
		return GlobalData.Instance.UserInfo.IsEquipNew();
	}
	private bool IsNewEquipTarget(int target_equip_no) {
		return GlobalData.Instance.UserInfo.IsEquipNew(target_equip_no);
	}
	private void ReleaseEquipNew(int target_equip_no) {
		// An unknown equip number does nothing.
		cEquipInfo equip = GlobalData.Instance.UserInfo.GetEquip(target_equip_no);
		if (equip == null)
			return;

		equip.SetIsNew(false);
	}
	public void InitLocalDataWithEquip() {
	}
	#endregion

	#region explorer
	/// <summary>
	/// True only when a finish time is recorded and it is not later than the current game time. For
	/// example, finish 1000 and now 999 gives false, now 1000 gives true, and finish 0 is always
	/// false.
	/// </summary>
	private bool IsExplorerComplete(int region) {
		return mExplorerSearchFinishTime[region] != 0
			&& !(mExplorerSearchFinishTime[region] > GameInfo.Instance.GetCurrentUnixTime());
	}
	/// <summary>
	/// region_idx must be 0 to 3 to fit the four-slot array.
	/// </summary>
	public static void SetExplorerTime(int region_idx, int finish_time_unix) {
		mExplorerSearchFinishTime[region_idx] = finish_time_unix;
	}
	/// <summary>
	/// Reads {"list":[{"finish_time":t},...]} into region slots by position; an empty prefs string
	/// leaves the times unchanged.
	/// </summary>
	private void LoadLocalNewContentWithExplorer() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("explorer");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		for (int i = 0; i < listJson.Count; ++i) {
			mExplorerSearchFinishTime[i] = (int)listJson[i]["finish_time"];
		}
	}
	private void SaveLocalNewContentWithExplorer() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		// Always writes four entries, matching the array size set in the static constructor and
		// InitLocalDataWithExplorer.
		for (int i = 0; i < 4; ++i) {
			json.WriteObjectStart();
			json.WritePropertyName("finish_time");
			json.Write(mExplorerSearchFinishTime[i]);
			json.WriteObjectEnd();
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("explorer");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	/// <summary>
	/// With no parameter, the server notify flag and all four regions are checked; with a
	/// parameter, only that region's local finish time is checked.
	/// </summary>
	private bool IsNewExplorer(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewExplorerServerNoti() || IsNewExplorerLocalAll();

		return IsNewExplorerLocalWithRegion(param[0]);
	}
	private bool IsNewExplorerServerNoti() {
		GlobalData.cNotifyInfo mNotyfyInfo = GlobalData.Instance.mNotifyInfo;
		return mNotyfyInfo.isNotify(6);
	}
	private bool IsNewExplorerLocalAll() {
		for (int i = 0; i < 4; ++i) {
			if (IsNewExplorerLocalWithRegion(i))
				return true;
		}
		return false;
	}
	private bool IsNewExplorerLocalWithRegion(int region) {
		return IsExplorerComplete(region);
	}
	public void InitLocalDataWithExplorer() {
		mExplorerSearchFinishTime = new int[4];
	}
	#endregion

	#region friend
	/// <summary>
	/// param[0] is passed straight through as a notify index, not as an enum value.
	/// </summary>
	private bool IsNewFriend(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewFriendServerNotiAll();

		return IsNewFriendServerNotiWithIndex(param[0]);
	}
	private bool IsNewFriendServerNotiAll() {
		// Checked in this order, stopping at the first flag that is set.
		int[] noti_index = new int[] { 22, 21 };
		for (int i = 0; i < noti_index.Length; ++i) {
			if (IsNewFriendServerNotiWithIndex(noti_index[i]))
				return true;
		}
		return false;
	}
	private bool IsNewFriendServerNotiWithIndex(int noti_index) {
		GlobalData.cNotifyInfo mNotyfyInfo = GlobalData.Instance.mNotifyInfo;
		return mNotyfyInfo.isNotify(noti_index);
	}
	public void InitLocalDataWithFriend() {
	}
	#endregion

	#region gift
	/// <summary>
	/// param[0] is cast to EGiftType and checked even for types that IsPossibleGift excludes.
	/// </summary>
	private bool IsNewGift(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewGiftAll();

		return IsNewGiftLocal((EGiftType)param[0]);
	}
	private bool IsNewGiftAll() {
		return IsNewGiftLocal();
	}
	/// <summary>
	/// Skips the types rejected by IsPossibleGift. A claimable Attendance or VIP reward therefore
	/// never lights the overall gift marker, though a direct per-type query still reports it.
	/// </summary>
	private bool IsNewGiftLocal() {
		for (int i = 0; i < (int)EGiftType.Count; ++i) {
			if (!IsPossibleGift((EGiftType)i))
				continue;

			if (IsNewGiftLocal((EGiftType)i))
				return true;
		}
		return false;
	}
	private bool IsPossibleGift(EGiftType gift_type) {
		switch (gift_type) {
			case EGiftType.Attendance:
			case EGiftType.VIPLevel:
			case EGiftType.VipDaily:
				return false;
		}
		return true;
	}
	/// <summary>
	/// Gift types that are listed in the enum but have no case here stay false.
	/// </summary>
	private bool IsNewGiftLocal(EGiftType gift_type) {
		bool is_new_gift = false;
		switch (gift_type) {
		case EGiftType.OpenReward:
			is_new_gift = IsNewGiftOpenReward();
			break;
		case EGiftType.KeepAlive:
			is_new_gift = IsNewGiftKeepAlive();
			break;
		case EGiftType.LordLevel:
			is_new_gift = IsNewGiftLordLevel();
			break;
		case EGiftType.Attendance:
			is_new_gift = IsNewGiftAttendance();
			break;
		case EGiftType.VIPLevel:
			is_new_gift = IsNewGiftVIPLevel();
			break;
		case EGiftType.VipDaily:
			is_new_gift = IsNewGiftVIPDaily();
			break;
		case EGiftType.GrowthLordLevel:
			is_new_gift = IsNewGrowthLordLevel();
			break;
		case EGiftType.GrowthLordLevel2:
			is_new_gift = IsNewGrowthLordLevel2();
			break;
		case EGiftType.GrowthLordLevel3:
			is_new_gift = IsNewGrowthLordLevel3();
			break;
		case EGiftType.MayReward:
			is_new_gift = IsNewGift_AttendanceType(cRewardInfo.EType.MayAttendance);
			break;
		case EGiftType.YeopoReward:
			is_new_gift = IsNewGift_AttendanceType(cRewardInfo.EType.YeopoAttendance);
			break;
		case EGiftType.JunReward:
			is_new_gift = IsNewGift_AttendanceType(cRewardInfo.EType.JunAttendance);
			break;
		}
		return is_new_gift;
	}
	private bool IsNewGiftOpenReward() {
		return IsNewGift_AttendanceType(cRewardInfo.EType.OpenEvent);
	}
	/// <summary>
	/// A reward counts when it waits for a claim, or when it is unachieved and enough seconds have
	/// passed since the last connection. idx is treated as minutes: idx 5 needs a diff of at least
	/// 300 seconds.
	/// </summary>
	private bool IsNewGiftKeepAlive() {
		tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.KeepAlive);
		if (info.reward_list == null)
			return false;

		// Seconds between the current game time and the last connection time recorded by
		// cNewDateCheckManager.
		int diff_second = GameInfo.Instance.GetCurrentUnixTime() - cNewDateCheckManager.Instance.GetLastConnectionTime();
		List<tEventRewardDatailInfo.tReward> reward_list = info.reward_list;
		for (int i = 0; i < reward_list.Count; ++i) {
			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait) // 다시 돌라는 지령
				return true;

			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve
					&& diff_second >= reward_list[i].idx * 60) // 프로토 정의
				return true;
		}
		return false;
	}
	/// <summary>
	/// A reward counts when it waits for a claim, or when it is unachieved and the lord level has
	/// reached idx. For example, level 20 with an unachieved idx-15 reward gives true.
	/// </summary>
	private bool IsNewGiftLordLevel() {
		tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.LordLevel);
		if (info.reward_list == null)
			return false;

		List<tEventRewardDatailInfo.tReward> reward_list = info.reward_list;
		for (int i = 0; i < reward_list.Count; ++i) {
			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait) // 다시 돌라는 지령
				return true;

			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve
					&& GlobalData.Instance.UserInfo.LordInfo.Level >= reward_list[i].idx) // 프로토 정의
				return true;
		}
		return false;
	}
	/// <summary>
	/// Uses the ReturnAttendance reward list and falls back to NewAttendance only when the first
	/// has no list; if both lack one, the result is false.
	/// </summary>
	private bool IsNewGiftAttendance() {
		tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.ReturnAttendance);
		if (info.reward_list == null)
			info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.NewAttendance);
		if (info.reward_list == null)
			return false;

		List<tEventRewardDatailInfo.tReward> reward_list = info.reward_list;
		// The threshold compared against each reward's idx is the attendance count carried on the
		// same detail info.
		int attendance_cnt = info.attendance_cnt;
		for (int i = 0; i < reward_list.Count; ++i) {
			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait) // 다시 돌라는 지령
				return true;

			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve
					&& attendance_cnt >= reward_list[i].idx) // 프로토 정의
				return true;
		}
		return false;
	}
	/// <summary>
	/// Same rule as the lord-level check, with the player's VIP level from cVIPManager as the
	/// threshold value.
	/// </summary>
	private bool IsNewGiftVIPLevel() {
		tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.VipLevel);
		if (info.reward_list == null)
			return false;

		List<tEventRewardDatailInfo.tReward> reward_list = info.reward_list;
		for (int i = 0; i < reward_list.Count; ++i) {
			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait) // 다시 돌라는 지령
				return true;

			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve
					&& cVIPManager.Instance.GetMyVipLevel() >= reward_list[i].idx) // 프로토 정의
				return true;
		}
		return false;
	}
	/// <summary>
	/// Uses the VipDaily reward list but the same VIP-level threshold as IsNewGiftVIPLevel.
	/// </summary>
	private bool IsNewGiftVIPDaily() {
		tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.VipDaily);
		if (info.reward_list == null)
			return false;

		List<tEventRewardDatailInfo.tReward> reward_list = info.reward_list;
		for (int i = 0; i < reward_list.Count; ++i) {
			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait) // 다시 돌라는 지령
				return true;

			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve
					&& cVIPManager.Instance.GetMyVipLevel() >= reward_list[i].idx) // 프로토 정의
				return true;
		}
		return false;
	}
	/// <summary>
	/// Same lord-level rule as IsNewGiftLordLevel, applied to the GrowthLordLevel reward list; the
	/// two methods below do the same for the second and third growth lists.
	/// </summary>
	private bool IsNewGrowthLordLevel() {
		tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel);
		if (info.reward_list == null)
			return false;

		List<tEventRewardDatailInfo.tReward> reward_list = info.reward_list;
		for (int i = 0; i < reward_list.Count; ++i) {
			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait) // 다시 돌라는 지령
				return true;

			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve
					&& GlobalData.Instance.UserInfo.LordInfo.Level >= reward_list[i].idx) // 프로토 정의
				return true;
		}
		return false;
	}
	private bool IsNewGrowthLordLevel2() {
		tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel2);
		if (info.reward_list == null)
			return false;

		List<tEventRewardDatailInfo.tReward> reward_list = info.reward_list;
		for (int i = 0; i < reward_list.Count; ++i) {
			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait) // 다시 돌라는 지령
				return true;

			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve
					&& GlobalData.Instance.UserInfo.LordInfo.Level >= reward_list[i].idx) // 프로토 정의
				return true;
		}
		return false;
	}
	private bool IsNewGrowthLordLevel3() {
		tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel3);
		if (info.reward_list == null)
			return false;

		List<tEventRewardDatailInfo.tReward> reward_list = info.reward_list;
		for (int i = 0; i < reward_list.Count; ++i) {
			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait) // 다시 돌라는 지령
				return true;

			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve
					&& GlobalData.Instance.UserInfo.LordInfo.Level >= reward_list[i].idx) // 프로토 정의
				return true;
		}
		return false;
	}

	/// <summary>
	/// Shared by the open-reward and event gift types. A reward counts when it waits for a claim,
	/// or when it is unachieved and attendance_cnt is at least its idx; for example, attendance 3
	/// with an unachieved idx-3 reward gives true.
	/// </summary>
	private bool IsNewGift_AttendanceType(cRewardInfo.EType type) {
		tEventRewardDatailInfo info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(type);
		if (info.reward_list == null)
			return false;

		List<tEventRewardDatailInfo.tReward> reward_list = info.reward_list;
		int attendance_cnt = info.attendance_cnt;
		for (int i = 0; i < reward_list.Count; ++i)
		{
			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait) // 다시 돌라는 지령
				return true;

			if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.DontAchieve
					&& attendance_cnt >= reward_list[i].idx) // 프로토 정의
				return true;
		}
		return false;
	}
	#endregion
	#region guild
	public static void SetGuildJoinRequest(int guild_no) {
		// Not persisted until SaveLocalNewContent(Guild) runs.
		mGuildRequestGuildNo = guild_no;
	}
	/// <summary>
	/// Replaces the whole list; calling it with no arguments leaves the list empty, so no weapon
	/// marker shows.
	/// </summary>
	public static void SetWeaponRemainTimeList(params int[] remain_time_list) {
		mWeaponRemainTimeList.Clear();
		for (int i = 0; i < remain_time_list.Length; ++i) {
			mWeaponRemainTimeList.Add(remain_time_list[i]);
		}
	}

	/// <summary>
	/// Reads guild_no and a weapon_remain_time_list of {"remain_time":t} objects. The weapon list
	/// is cleared first, so loaded times replace any current ones.
	/// </summary>
	private void LoadLocalNewContentWithGuild() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("guild");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		mGuildRequestGuildNo = (int)json["guild_no"];
		JsonData listJson = json["weapon_remain_time_list"];
		mWeaponRemainTimeList.Clear();
		for (int i = 0; i < listJson.Count; ++i) {
			mWeaponRemainTimeList.Add((int)listJson[i]["remain_time"]);
		}
	}
	/// <summary>
	/// The weapon times come from GlobalData's GuildDataInfo WeaponMakeList (create_remain_time),
	/// not from mWeaponRemainTimeList, so the saved list reflects that list at save time.
	/// </summary>
	private void SaveLocalNewContentWithGuild() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("guild_no");
		json.Write(mGuildRequestGuildNo);

		json.WritePropertyName("weapon_remain_time_list");
		json.WriteArrayStart();
		for (int i = 0; i < GlobalData.Instance.GuildDataInfo.WeaponMakeList.list.Count; ++i) {
			json.WriteObjectStart();
			json.WritePropertyName("remain_time");
			json.Write(GlobalData.Instance.GuildDataInfo.WeaponMakeList.list[i].create_remain_time);
			json.WriteObjectEnd();
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("guild");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	/// <summary>
	/// param[0] selects 0 for join accept, 1 for guild war open, and 2 for weapon making; any other
	/// value gives false.
	/// </summary>
	private bool IsNewGuild(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewGuildAll();

		switch (param[0]) {
			case 0: return IsNewGuildJoinAccept();
			case 1: return IsNewGuildOpenGuildWar();
			case 2: return IsNewMakeGuildWeapon();
		}
		return false;
	}
	private bool IsNewGuildAll() {
		// The guild-war-open case is not part of the overall guild check; it is reachable only
		// with parameter 1.
		return IsNewGuildJoinAccept() || IsNewMakeGuildWeapon();
	}
	private bool IsNewGuildJoinAccept() {
		// Requires both the player's own guild number and a recorded join request number to be
		// non-zero.
		return GlobalData.Instance.UserInfo.mGuildNo != 0 && mGuildRequestGuildNo != 0;
	}
	private bool IsNewGuildOpenGuildWar() {
		if (GlobalData.Instance.UserInfo.mGuildNo == 0)
			return false;

		if (!IsGuildWarPlaying())
			return false;

		return true;
	}
	private bool IsNewMakeGuildWeapon() {
		for (int i = 0; i < mWeaponRemainTimeList.Count; ++i) {
			// A stored time at or before the current timestamp counts as ready. For example, a
			// stored 5000 with now 5000 gives 0, which is ready.
			if (mWeaponRemainTimeList[i] - cTime.ToTimestamp() <= 0)
				return true;
		}
		return false;
	}

	private void ReleaseGuildNew(int type) {
		// Only type 0 clears anything, and it clears the join request; other types have no
		// release.
		switch (type) {
			case 0: {
					mGuildRequestGuildNo = 0;
					break;
				}
		}
	}
	private bool IsGuildWarPlaying() {
		// Converts the current game unix time with cTime and treats Saturday and Sunday as guild
		// war days.
		DateTime today = cTime.ToDateTime(GameInfo.Instance.GetCurrentUnixTime());
		if (today.DayOfWeek == DayOfWeek.Saturday || today.DayOfWeek == DayOfWeek.Sunday)
			return true;
		return false;
	}

	public void InitLocalDataWithGuild() {
		// Clears only the join request; the weapon time list is kept.
		mGuildRequestGuildNo = 0;
	}
	#endregion
	#region guild_struggle
	private bool IsNewGuildStruggle(params int[] param) {
		// Parameters are ignored; the value comes from the reward flag of cGuildStruggleManager.
		return IsNewGuildStruggleAll();
	}
	private bool IsNewGuildStruggleAll() {
		return cGuildStruggleManager.Instance.CheckReward.is_reward_flag;
	}
	public void InitLocalDataWithGuildStruggle() {
	}
	#endregion
	#region hero
	/// <summary>
	/// With a parameter, param[0] is a hero number and only that hero is checked.
	/// </summary>
	private bool IsNewHero(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewHeroAll();

		return IsNewHeroTarget(param[0]);
	}
	/// <summary>
	/// Reads {"list":[{"hero_no":n},...]} and sets isNewHero on each matching owned hero; numbers
	/// for heroes not in UserInfo are skipped.
	/// </summary>
	private void LoadLocalNewContentWithHero() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("hero");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		for (int i = 0; i < listJson.Count; ++i) {
			int hero_no = (int)listJson[i]["hero_no"];
			cHeroInfo hero = userInfo.GetHero(hero_no);
			if (hero == null)
				continue;

			hero.isNewHero = true;
		}
	}
	/// <summary>
	/// Writes only heroes whose isNewHero is set, taken from GetAllHeros.
	/// </summary>
	private void SaveLocalNewContentWithHero() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		List<cHeroInfo> hero_list = userInfo.GetAllHeros();
		for (int i = 0; i < hero_list.Count; ++i) {
			if (hero_list[i].isNewHero) {
				json.WriteObjectStart();
				json.WritePropertyName("hero_no");
				json.Write(hero_list[i].hero_no);
				json.WriteObjectEnd();
			}
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("hero");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	private bool IsNewHeroAll() {
		return GlobalData.Instance.UserInfo.isHeroNew();
	}
	private bool IsNewHeroTarget(int target_hero_no) {
		return GlobalData.Instance.UserInfo.isHeroNew(target_hero_no);
	}
	private void ReleaseHeroNew(int target_hero_no) {
		// An unknown hero number does nothing.
		cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(target_hero_no);
		if (hero == null)
			return;

		hero.isNewHero = false;
	}
	public void InitLocalDataWithHero() {
	}
	#endregion
	#region inventory
	/// <summary>
	/// Only param[0] is read, cast to EInventoryType; values that match no case give false.
	/// </summary>
	private bool IsNewInventory(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewInventoryAll();

		switch ((EInventoryType)param[0]) {
		case EInventoryType.HeroPiece:
			return IsNewInventoryWithHeroPiece();
		case EInventoryType.StrengthenStone:
			return IsNewInventoryWithStrengthenStone();
		case EInventoryType.Material:
			return IsNewInventoryWithMaterial();
		case EInventoryType.Jewel:
			return IsNewInventoryWithJewel();
		case EInventoryType.Equip:
			return IsNewInventoryWithEquip();
		}
		return false;
	}
	private bool IsNewInventoryAll() {
		return IsNewInventoryWithHeroPiece()
			|| IsNewInventoryWithStrengthenStone()
			|| IsNewInventoryWithMaterial()
			|| IsNewInventoryWithJewel()
			|| IsNewInventoryWithEquip();
	}
	private bool IsNewInventoryWithHeroPiece() {
		return GlobalData.Instance.UserInfo.IsItemNewByItemGroupType(cItemInfo.EItemGroupType.HERO_PIECE);
	}
	private bool IsNewInventoryWithStrengthenStone() {
		return GlobalData.Instance.UserInfo.IsItemNewByItemGroupType(cItemInfo.EItemGroupType.STRENGTHEN_STONE);
	}
	private bool IsNewInventoryWithMaterial() {
		return GlobalData.Instance.UserInfo.IsItemNewByItemGroupType(cItemInfo.EItemGroupType.MATERIAL);
	}
	private bool IsNewInventoryWithJewel() {
		return GlobalData.Instance.UserInfo.IsItemNewByItemGroupType(cItemInfo.EItemGroupType.JEWEL);
	}
	private bool IsNewInventoryWithEquip() {
		// Same check as IsNewEquipAll, so any new equip lights both the Equip and Inventory
		// markers.
		return GlobalData.Instance.UserInfo.IsEquipNew();
	}
	public void InitLocalDataWithInventory() {
	}
	#endregion
	#region item
	/// <summary>
	/// With a parameter, param[0] is an item number and only that item is checked.
	/// </summary>
	private bool IsNewItem(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewItemAll();

		return IsNewItemTarget(param[0]);
	}
	/// <summary>
	/// Reads {"list":[{"item_no":n},...]} and sets the new flag on matching owned items, skipping
	/// numbers not found.
	/// </summary>
	private void LoadLocalNewContentWithItem() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("item");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		for (int i = 0; i < listJson.Count; ++i) {
			int item_no = (int)listJson[i]["item_no"];
			cItemInfo itemInfo = userInfo.GetItem(item_no);
			if (itemInfo == null)
				continue;

			itemInfo.SetIsNew(true);
		}
	}
	/// <summary>
	/// Writes the numbers of items whose IsNew is set.
	/// </summary>
	private void SaveLocalNewContentWithItem() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		List<cItemInfo> item_list = userInfo.GetItemList();
		for (int i = 0; i < item_list.Count; ++i) {
			if (item_list[i].IsNew) {
				json.WriteObjectStart();
				json.WritePropertyName("item_no");
				json.Write(item_list[i].mItemNo);
				json.WriteObjectEnd();
			}
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("item");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	private bool IsNewItemAll() {
		return GlobalData.Instance.UserInfo.IsItemNew();
	}
	private bool IsNewItemTarget(int target_item_no) {
		return GlobalData.Instance.UserInfo.IsItemNew(target_item_no);
	}
	private void ReleaseItemNew(int target_item_no) {
		// An unknown item number does nothing.
		cItemInfo item = GlobalData.Instance.UserInfo.GetItem(target_item_no);
		if (item == null)
			return;

		item.SetIsNew(false);
	}
	public void InitLocalDataWithItem() {
	}
	#endregion
	#region lord
	private bool IsNewLord(params int[] param) {
		// Parameters are ignored. The marker needs unspent talent points and a lord level above 1,
		// so 3 points at level 1 still gives false.
		return (GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList.RemainPoint > 0 && GlobalData.Instance.UserInfo.LordInfo.Level > 1);
	}
	public void InitLocalDataWithLord() {
	}
	#endregion
	#region message
	public static void SetMessageCount(int type, int count) {
		// type is 1-based: type 2 writes slot 1. Types 0 or 5 and above throw, because only slots
		// 0 to 3 exist.
		mMessageCount[type - 1] = count;
	}
	/// <summary>
	/// Reads {"list":[{"count":n},...]} into slots by position; an empty prefs string leaves the
	/// counts unchanged.
	/// </summary>
	private void LoadLocalNewContentWithMessage() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("message");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		for (int i = 0; i < listJson.Count; ++i) {
			mMessageCount[i] = (int)listJson[i]["count"];
		}
	}
	private void SaveLocalNewContentWithMessage() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		// Always writes four entries, matching the four slots.
		for (int i = 0; i < 4; ++i) {
			json.WriteObjectStart();
			json.WritePropertyName("count");
			json.Write(mMessageCount[i]);
			json.WriteObjectEnd();
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("message");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	/// <summary>
	/// With no parameter, the server notify flag and all four boxes are ORed; with a parameter,
	/// only that 1-based box count is checked.
	/// </summary>
	private bool IsNewMessage(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewMessageServerNoti() || IsNewMessageLocalAll();

		return IsNewMessageLocalWithType(param[0]);
	}
	private bool IsNewMessageServerNoti() {
		GlobalData.cNotifyInfo mNotyfyInfo = GlobalData.Instance.mNotifyInfo;
		return mNotyfyInfo.isNotify(10);
	}
	private bool IsNewMessageLocalAll() {
		// Loops over types 1 to 4 to match the 1-based mapping used by SetMessageCount.
		for (int i = 1; i <= 4/*messageBox count*/; ++i) {
			if (IsNewMessageLocalWithType(i))
				return true;
		}
		return false;
	}
	private bool IsNewMessageLocalWithType(int type) {
		// Out-of-range types give false here instead of throwing, unlike SetMessageCount.
		if (type - 1 < 0 || type - 1 >= mMessageCount.Length)
			return false;

		return mMessageCount[type - 1] > 0;
	}
	public void InitLocalDataWithMessage() {
		mMessageCount = new int[4];
	}
	#endregion

	#region mission
	/// <summary>
	/// Removing first keeps Dictionary.Add from throwing on a duplicate key; with is_new false, the
	/// call only removes, which clears the marker for that field.
	/// </summary>
	public static void SetMissionNewMapOpen(int field_info_no, bool is_new) {
		if (mMissionNewMapOpen.ContainsKey(field_info_no))
			mMissionNewMapOpen.Remove(field_info_no);
		if (is_new)
			mMissionNewMapOpen.Add(field_info_no, field_info_no);
	}
	public static void SetMissionDailyMapTime(int time) {
		mMissionLastDailyMapTime = time;
	}
	public static void SetMissionLastEventFieldInfoNo(int field_type, int field_info_no) {
		// Remove then Add overwrites any earlier number recorded for this field type.
		if (mMissionLastEventFieldInfoNo.ContainsKey(field_type))
			mMissionLastEventFieldInfoNo.Remove(field_type);
		mMissionLastEventFieldInfoNo.Add(field_type, field_info_no);
	}
	/// <summary>
	/// Reads new_map_open, last_daily_map_time and last_season_field_info_no. Map and field entries
	/// go through the static setters, so they merge into the current dictionaries and duplicates
	/// collapse.
	/// </summary>
	private void LoadLocalNewContentWithMission() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("mission");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["new_map_open"];
		for (int i = 0; i < listJson.Count; ++i) {
			int field_info_no = (int)listJson[i]["field_info_no"];
			SetMissionNewMapOpen(field_info_no, true);
		}
		mMissionLastDailyMapTime = (int)json["last_daily_map_time"];
		listJson = json["last_season_field_info_no"];
		for (int i = 0; i < listJson.Count; ++i) {
			int field_type = (int)listJson[i]["field_type"];
			int field_info_no = (int)listJson[i]["field_info_no"];
			SetMissionLastEventFieldInfoNo(field_type, field_info_no);
		}
	}
	private void SaveLocalNewContentWithMission() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("new_map_open");
		json.WriteArrayStart();
		// Dictionary enumeration order is not guaranteed, but the load re-adds by key, so order
		// does not affect the result.
		Dictionary<int, int>.Enumerator iter = mMissionNewMapOpen.GetEnumerator();
		while (iter.MoveNext()) {
			KeyValuePair<int, int> pair = iter.Current;
			json.WriteObjectStart();
			json.WritePropertyName("field_info_no");
			// Writes the value, which equals the key because SetMissionNewMapOpen stores the field
			// number as both.
			json.Write(pair.Value);
			json.WriteObjectEnd();
		}
		json.WriteArrayEnd();
		json.WritePropertyName("last_daily_map_time");
		json.Write(mMissionLastDailyMapTime);
		json.WritePropertyName("last_season_field_info_no");
		json.WriteArrayStart();
		iter = mMissionLastEventFieldInfoNo.GetEnumerator();
		while (iter.MoveNext()) {
			KeyValuePair<int, int> pair = iter.Current;
			json.WriteObjectStart();
			json.WritePropertyName("field_type");
			json.Write(pair.Key);
			json.WritePropertyName("field_info_no");
			json.Write(pair.Value);
			json.WriteObjectEnd();
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("mission");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}

	/// <summary>
	/// For the two map-open types, param[1] must be present or the array access throws; a
	/// one-element call with those types fails.
	/// </summary>
	private bool IsNewMission(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewMissionLocalAll();

		switch ((EMissionType)param[0]) {
		case EMissionType.NewMapOpen:
			return IsNewMissionLocalWithTypeNewMapOpen(param[1]);
		case EMissionType.NewEventMapOpen:
			return IsNewMissionLocalWithTypeNewEventMapOpen(param[1]);
		case EMissionType.ChangeDailyMap:
			return IsNewMissionLocalWithTypeChangeDailyMap();
		}
		return false;
	}
	private bool IsNewMissionLocalAll() {
		// Short-circuits in the order new map, new event map, daily map change.
		return IsNewMissionLocalWithTypeNewMapOpen()
			|| IsNewMissionLocalWithTypeNewEventMapOpen()
			|| IsNewMissionLocalWithTypeChangeDailyMap();
	}
	private bool IsNewMissionLocalWithTypeNewMapOpen() {
		return mMissionNewMapOpen.Count > 0;
	}
	private bool IsNewMissionLocalWithTypeNewMapOpen(int field_info_no) {
		return mMissionNewMapOpen.ContainsKey(field_info_no);
	}
	private bool IsNewMissionLocalWithTypeNewEventMapOpen() {
		// The event-style field types checked, in order, by the no-argument event map check.
		int[] field_type = new int[] {
			Types.FIELD_TYPE_EVENT,
			Types.FIELD_TYPE_EVENT_EX,
			Types.FIELD_TYPE_UNLIMITE,
			Types.FIELD_TYPE_EXTREME,
			Types.FIELD_TYPE_ELITE
		};
		for (int i = 0; i < field_type.Length; ++i) {
			if (IsNewMissionLocalWithTypeNewEventMapOpen(field_type[i]))
				return true;
		}
		return false;
	}
	/// <summary>
	/// Scans the special field meta data for fields of this type. The type is new when no last
	/// number is recorded for it or the recorded number differs: last 300 against current 301 gives
	/// true. Calling SetMissionLastEventFieldInfoNo with the current number clears it.
	/// </summary>
	private bool IsNewMissionLocalWithTypeNewEventMapOpen(int field_type) {
		for (int i = 0; i < MetaData.SpecialFieldDataList.Count; ++i) {
			DataFormField field = GameData.Instance.mField.Get(MetaData.SpecialFieldDataList[i].field_info_no);
			if (field.fieldType == field_type) {
				if (!mMissionLastEventFieldInfoNo.ContainsKey(field_type))
					return true;
				if (mMissionLastEventFieldInfoNo[field_type] != field.fieldInfoNo)
					return true;
			}
		}
		return false;
	}
	private bool IsNewMissionLocalWithTypeChangeDailyMap() {
		DateTime today = cTime.ToDateTime(cTime.Now_Unix);
		DateTime old = cTime.ToDateTime(mMissionLastDailyMapTime);
		if (today.DayOfWeek != old.DayOfWeek)
			return false;
		if (today.Day != old.Day)
			return false;
		return false;
	}
	public void InitLocalDataWithMission() {
		// Replaces both dictionaries and zeroes the daily time, dropping all mission markers held
		// in memory.
		mMissionNewMapOpen = new Dictionary<int, int>();
		mMissionLastDailyMapTime = 0;
		mMissionLastEventFieldInfoNo = new Dictionary<int, int>();
	}
	#endregion
	#region monbook
	/// <summary>
	/// SetHero has no load branch; it is passed through without effect.
	/// </summary>
	private void LoadLocalNewContentWithMonbook(EMonbookType type) {
		switch (type) {
		case EMonbookType.Hero:
			LoadLocalNewContentWithMonbookHero();
			break;
		case EMonbookType.Equip:
			LoadLocalNewContentWithMonbookEquip();
			break;
		}
	}
	/// <summary>
	/// Reads {"list":[{"hero_info_no":n},...]} and sets isNew on the shared DataFormHero found
	/// through cDataUtil, skipping numbers with no data form.
	/// </summary>
	private void LoadLocalNewContentWithMonbookHero() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("monbook_hero");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		for (int i = 0; i < listJson.Count; ++i) {
			int hero_info_no = (int)listJson[i]["hero_info_no"];
			DataFormHero hero = cDataUtil.GetDataFormHero(hero_info_no);
			if (hero == null)
				continue;

			hero.isNew = true;
		}
	}
	/// <summary>
	/// Same pattern for equipment data forms looked up in GameData.Instance.mEquip by
	/// equip_info_no.
	/// </summary>
	private void LoadLocalNewContentWithMonbookEquip() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("monbook_equip");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		for (int i = 0; i < listJson.Count; ++i) {
			int equip_info_no = (int)listJson[i]["equip_info_no"];
			DataFormEquip equip = GameData.Instance.mEquip.Get(equip_info_no);
			if (equip == null)
				continue;

			equip.isNew = true;
		}
	}

	private void SaveLocalNewContentWithMonbook(EMonbookType type) {
		switch (type) {
		case EMonbookType.Hero:
			SaveLocalNewContentWithMonbookHero();
			break;
		case EMonbookType.Equip:
			SaveLocalNewContentWithMonbookEquip();
			break;
		}
	}
	/// <summary>
	/// Writes hero_info_no for each data-form hero in the list from toListForChatting whose isNew
	/// is set.
	/// </summary>
	private void SaveLocalNewContentWithMonbookHero() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		List<DataFormHero> hero_list = GameData.Instance.mHeros.toListForChatting();
		for (int i = 0; i < hero_list.Count; ++i) {
			if (hero_list[i].isNew) {
				json.WriteObjectStart();
				json.WritePropertyName("hero_info_no");
				json.Write(hero_list[i].heroInfoNo);
				json.WriteObjectEnd();
			}
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("monbook_hero");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	/// <summary>
	/// Writes equip_info_no for each equipment data form in mEquip.toList() whose isNew is set.
	/// </summary>
	private void SaveLocalNewContentWithMonbookEquip() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		List<DataFormEquip> equip_list = GameData.Instance.mEquip.toList();
		for (int i = 0; i < equip_list.Count; ++i) {
			if (equip_list[i].isNew) {
				json.WriteObjectStart();
				json.WritePropertyName("equip_info_no");
				json.Write(equip_list[i].mEquipInfoNo);
				json.WriteObjectEnd();
			}
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("monbook_equip");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}

	/// <summary>
	/// Layout is [type], [type, id] or [type, selector, value]. For example,
	/// (int)EMonbookType.Hero, 1, 1234 checks the hero data form 1234, and selector 0 instead
	/// checks battle type 1234.
	/// </summary>
	private bool IsNewMonbook(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewMonbookAll();

		// Any second parameter switches to the detailed path. Hero and Equip then also read
		// param[2], so a two-element call with those types throws, while SetHero needs only
		// param[1].
		bool is_details = param.Length > 1;
		switch ((EMonbookType)param[0]) {
			case EMonbookType.Hero:
				if (is_details) {
					switch (param[1]) {
						case 0: // 전투타입
							return IsNewMoonbookWithHeroBattleType(param[2]);
						case 1: // heroInfoNo
							return IsNewMoonbookWithHero(param[2]);
					}
					return false;
				}
				return IsNewMonbookWithHero();
			case EMonbookType.SetHero:
				return is_details ? IsNewMonbookWithSetHero(param[1]) : IsNewMonbookWithSetHero();
			case EMonbookType.Equip:
				if (is_details) {
					switch (param[1]) {
						case 0: // 강화
							return IsNewMoonbookWithEquipType(param[2]);
						case 1: // equip
							return IsNewMoonbookWithEquip(param[2]);
					}
					return false;
				}
			return IsNewMonbookWithEquip();
		}
		return false;
	}
	private bool IsNewMonbookAll() {
		// Short-circuits in the order hero, equip, set hero.
		return IsNewMonbookWithHero() || IsNewMonbookWithEquip() || IsNewMonbookWithSetHero();
	}
	private bool IsNewMonbookWithHero() {
		return GameData.Instance.mHeros.IsNew();
	}
	private bool IsNewMoonbookWithHeroBattleType(int battle_type) {
		// True when any hero of the given battle type has isNew set; an empty list gives false.
		List<DataFormHero> hero_list = GameData.Instance.mHeros.GetHeroWithBattleType(battle_type);
		for (int i = 0; i < hero_list.Count; ++i) {
			if (hero_list[i].isNew)
				return true;
		}
		return false;
	}
	private bool IsNewMoonbookWithHero(int hero_info_no) {
		DataFormHero hero = cDataUtil.GetDataFormHero(hero_info_no);
		return hero.isNew;
	}
	private bool IsNewMonbookWithSetHero() {
		return GameData.Instance.mMonBook.IsNew();
	}
	private bool IsNewMonbookWithSetHero(int monbook_group_info_no) {
		DataFormMonBook monbook = GameData.Instance.mMonBook.Get(monbook_group_info_no);
		return monbook.IsNew();
	}
	private bool IsNewMonbookWithEquip() {
		return GameData.Instance.mEquip.IsNew();
	}
	private bool IsNewMoonbookWithEquipType(int equip_type) {
		// True when any equipment data form of the given type has isNew set.
		List<DataFormEquip> equip_list = GameData.Instance.mEquip.toListWithType(equip_type);
		for (int i = 0; i < equip_list.Count; ++i) {
			if (equip_list[i].isNew)
				return true;
		}
		return false;
	}
	private bool IsNewMoonbookWithEquip(int equip_info_no) {
		DataFormEquip equip = GameData.Instance.mEquip.Get(equip_info_no);
		return equip.isNew;
	}

	private void ReleaseMonbookNew(int type, int info_no) {
		// type is cast to EMonbookType; SetHero has no case, so releasing it does nothing.
		switch ((EMonbookType)type) {
		case EMonbookType.Hero:
			ReleaseMonbookHeroNew(info_no);
			break;
		case EMonbookType.Equip:
			ReleaseMonbookEquipNew(info_no);
			break;
		}
	}
	private void ReleaseMonbookHeroNew(int hero_info_no) {
		// A hero_info_no with no data form does nothing.
		DataFormHero hero = cDataUtil.GetDataFormHero(hero_info_no);
		if (hero == null)
			return;

		hero.isNew = false;
	}
	private void ReleaseMonbookEquipNew(int equip_info_no) {
		DataFormEquip equip = GameData.Instance.mEquip.Get(equip_info_no);
		if (equip == null)
			return;

		equip.isNew = false;
	}
	public void InitLocalDataWithMonbook() {
	}
	#endregion

	#region new land
	private bool IsNewNewLand(params int[] param) {
		// Only param[0] is read; values that match no case give false.
		if (param == null || param.Length == 0)
			return IsNewNewLandAll();

		switch ((ENewLandType)param[0]) {
		case ENewLandType.Plunder:
			return IsNewNewLandWithPlunder();
		case ENewLandType.Occupy:
			return IsNewNewLandWithOccupy();
		}
		return false;
	}
	private bool IsNewNewLandAll() {
		return IsNewNewLandWithPlunder() || IsNewNewLandWithOccupy();
	}
	private bool IsNewNewLandWithPlunder() {
		// 서버
		if (cNewLandManager.Instance.remain_land_plunder_cnt > 0)
			return true;
		// 클라이언트
		// 약탈 예측 남은 횟수가 있다면 True
		if (cNewLandManager.Instance.DataInfo.server_calurated_land_plunder_left_cnt > 0)
			return true;
		return false;
	}
	private bool IsNewNewLandWithOccupy() {
		tNewLandDataInfo info = cNewLandManager.Instance.DataInfo;
		// New while occupations remain today: max 3 with 3 done gives 0 and false, and max 3 with
		// 1 done gives true.
		return (info.land_occupy_max_cnt - info.today_land_occupy_cnt) > 0;
	}
	public void InitLocalDataWithNewLand() {
	}
	#endregion

	#region raid
	private bool IsNewRaid(params int[] param) {
		// Parameters are ignored.
		return IsNewRaidAll();
	}
	private bool IsNewRaidAll() {
		// New when a guild boss or event boss count is positive, or the hell gate boss is open.
		int guild_boss_cnt = GlobalData.Instance.BossRaidSimple.guild_boss;
		int event_boss_cnt = GlobalData.Instance.BossRaidSimple.event_boss;
		bool hell_gate_boss_conut = GlobalData.Instance.HellGateOpen.is_boss_open;
		return guild_boss_cnt > 0 || event_boss_cnt > 0 || hell_gate_boss_conut;
	}
	public void InitLocalDataWithRaid() {
	}
	#endregion

	#region shop
	private bool IsFreeGachaComplete(int gacha_type) {
		// Same rule as the explorer check: a finish time must be recorded and not later than the
		// current game time, and 0 means unset.
		return mShopFreeGachaTime[gacha_type] != 0
			&& !(mShopFreeGachaTime[gacha_type] > GameInfo.Instance.GetCurrentUnixTime());
	}
	public static void SetFreeGachaTime(int gacha_type, int finish_time_unix) {
		// gacha_type must be 0 or 1 (FreeGacha slots) to stay within the array.
		mShopFreeGachaTime[gacha_type] = finish_time_unix;
	}
	/// <summary>
	/// Reads {"list":[{"finish_time":t},...]} into the FreeGacha slots by position; an empty prefs
	/// string leaves the times unchanged.
	/// </summary>
	private void LoadLocalNewContentWithShop() {
		// 로컬 파일 읽어오기
		string key = PlayerPrefsString.GetNewContent("shop");
		string value = cCustomPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(value))
			return;

		// 로컬 데이터에 저장
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		JsonData json = JsonMapper.ToObject(value);

		JsonData listJson = json["list"];
		for (int i = 0; i < listJson.Count; ++i) {
			mShopFreeGachaTime[i] = (int)listJson[i]["finish_time"];
		}
	}
	private void SaveLocalNewContentWithShop() {
		// 로컬 데이터 가져오기
		JsonWriter json = new JsonWriter();

		json.WriteObjectStart();

		json.WritePropertyName("list");
		json.WriteArrayStart();
		for (int i = 0; i < (int)FreeGacha.COUNT; ++i) {
			json.WriteObjectStart();
			json.WritePropertyName("finish_time");
			json.Write(mShopFreeGachaTime[i]);
			json.WriteObjectEnd();
		}
		json.WriteArrayEnd();

		json.WriteObjectEnd();

		// 로컬 파일 생성
		string key = PlayerPrefsString.GetNewContent("shop");
		cCustomPrefs.SetString(key, json.ToString(), true);
	}
	/// <summary>
	/// With a parameter, param[0] is a FreeGacha slot index checked alone; with none, every slot is
	/// checked.
	/// </summary>
	private bool IsNewShop(params int[] param) {
		if (param == null || param.Length == 0)
			return IsNewShopLocalAll();

		return IsNewShopLocalWithFreeGachaType(param[0]);
	}
	private bool IsNewShopLocalAll() {
		for (int i = 0; i < (int)FreeGacha.COUNT; ++i) {
			if (IsNewShopLocalWithFreeGachaType(i))
				return true;
		}
		return false;
	}
	private bool IsNewShopLocalWithFreeGachaType(int gacha_type) {
		return IsFreeGachaComplete(gacha_type);
	}
	public void InitLocalDataWithShop() {
		// Replaces the array with zeroed slots, which marks every free gacha as unset.
		mShopFreeGachaTime = new int[(int)FreeGacha.COUNT];
	}
	#endregion
	#region common
	/// <summary>
	/// Equip and Item have load methods that this switch never reaches.
	/// </summary>
	private void LoadLocalNewContent(EContent content) {
		// Only content types with a persisted prefs entry have a case; Lord, Friend, Gift and the
		// others fall through and leave state untouched.
		switch (content) {
		case EContent.Hero:
			LoadLocalNewContentWithHero();
			break;
		case EContent.Monbook:
			LoadLocalNewContentWithMonbook(EMonbookType.Hero);
			LoadLocalNewContentWithMonbook(EMonbookType.Equip);
			break;
		case EContent.Achieve:
			LoadLocalNewContentWithAchieve();
			break;
		case EContent.Explorer:
			LoadLocalNewContentWithExplorer();
			break;
		case EContent.Shop:
			LoadLocalNewContentWithShop();
			break;
		case EContent.Message:
			LoadLocalNewContentWithMessage();
			break;
		case EContent.Guild:
			LoadLocalNewContentWithGuild();
			break;
		case EContent.Mission:
			LoadLocalNewContentWithMission();
			break;
		case EContent.Battle:
			LoadLocalNewContentWithBattle();
			break;
		}
	}

	public void SaveLocalNewContent(EContent content) {
		// Mirrors the load switch case for case, so every prefs entry that gets saved is also read
		// back.
		switch (content) {
		case EContent.Hero:
			SaveLocalNewContentWithHero();
			break;
		case EContent.Monbook:
			SaveLocalNewContentWithMonbook(EMonbookType.Hero);
			SaveLocalNewContentWithMonbook(EMonbookType.Equip);
			break;
		case EContent.Achieve:
			SaveLocalNewContentWithAchieve();
			break;
		case EContent.Explorer:
			SaveLocalNewContentWithExplorer();
			break;
		case EContent.Shop:
			SaveLocalNewContentWithShop();
			break;
		case EContent.Message:
			SaveLocalNewContentWithMessage();
			break;
		case EContent.Guild:
			SaveLocalNewContentWithGuild();
			break;
		case EContent.Mission:
			SaveLocalNewContentWithMission();
			break;
		case EContent.Battle:
			SaveLocalNewContentWithBattle();
			break;
		}
	}

	public void SaveLocalContent() {
		// Writes a prefs entry for every content type that has a save case; the rest are skipped
		// through the switch.
		for (int i = 0; i < (int)EContent.Count; ++i) {
			SaveLocalNewContent((EContent)i);
		}
	}

	public void LoadLocalContent() {
		// Each per-content load returns early on an empty prefs string, so a first run leaves the
		// defaults from the static constructor in place.
		for (int i = 0; i < (int)EContent.Count; ++i) {
			LoadLocalNewContent((EContent)i);
		}
	}

	// 타입별 new 여부는 컨텐츠마다 다른 체크 조건
	public bool IsNewContent(EContent content, params int[] param) {
		// param is passed through unchanged, and each content type reads it its own way. Count or
		// any value with no case gives false.
		switch (content) {
		case EContent.Lord:
			return IsNewLord(param);
		case EContent.Hero:
			return IsNewHero(param);
		case EContent.Equip:
			return IsNewEquip(param);
		case EContent.Item:
			return IsNewItem(param);
		case EContent.Monbook:
			return IsNewMonbook(param);
		case EContent.Achieve:
			return IsNewAchieve(param);
		case EContent.Explorer:
			return IsNewExplorer(param);
		case EContent.Shop:
			return IsNewShop(param);
		case EContent.Message:
			return IsNewMessage(param);
		case EContent.Friend:
			return IsNewFriend(param);
		case EContent.Guild:
			return IsNewGuild(param);
		case EContent.Mission:
			return IsNewMission(param);
		case EContent.Battle:
			return IsNewBattle(param);
		case EContent.Gift:
			return IsNewGift(param);
		case EContent.NewLand:
			return IsNewNewLand(param);
		case EContent.Inventory:
			return IsNewInventory(param);
		case EContent.DailyDungeon:
			return IsNewDailyDungeon(param);
		case EContent.Raid:
			return IsNewRaid(param);
		case EContent.GuildStruggle:
			return IsNewGuildStruggle(param);
		}
		return false;
	}
	public void ReleaseNewContent(EContent content, params int[] param) { // 전 타입이 다 new일 경우가 있기 때문에 직접 new 제거 함수를 호출해야 한다
		// Hero, Equip and Item read param[0] as the object number, and Monbook reads a type and an
		// info number; other content types ignore the call.
		switch (content) {
		case EContent.Hero:
			ReleaseHeroNew(param[0]);
			break;
		case EContent.Equip:
			ReleaseEquipNew(param[0]);
			break;
		case EContent.Item:
			ReleaseItemNew(param[0]);
			break;
		case EContent.Monbook:
			ReleaseMonbookNew(param[0], param[1]);
			break;
		case EContent.Guild:
			ReleaseGuildNew(param[0]);
			break;
		}
	}

	public void InitLocalData() {
		// Gives fresh achieve, battle, explorer, message and mission state and clears the guild
		// join request. The friend, hero, lord and monbook initializers it calls have empty
		// bodies.
		InitLocalDataWithAchieve();
		InitLocalDataWithBattle();
		InitLocalDataWithExplorer();
		InitLocalDataWithFriend();
		InitLocalDataWithGuild();
		InitLocalDataWithHero();
		InitLocalDataWithLord();
		InitLocalDataWithMessage();
		InitLocalDataWithMission();
		InitLocalDataWithMonbook();
	}
	#endregion
}

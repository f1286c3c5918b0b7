/*
 * Holds one player's account and game state: currencies, Ap/Bap/Sap values with their maxima and
 * update times, slot limits, equipment, the real, event and tutorial hero rosters, the item
 * inventories and the friend list. Other code fills it through the Add/set methods and
 * readFriends, and reads it back through the lookup and query helpers. Guild and VIP values are
 * not stored here; each read goes to GlobalData or cVIPManager. Several query helpers
 * (GetEquipList, IsEquipNew(), IsItemNew()) read GlobalData.Instance.UserInfo instead of this
 * instance. The friends dictionary stays null until readFriends runs, so the friend helpers depend
 * on it running first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using static MetaData;

public class cUserInfo
{
	#region 멤버변수

	// 게임관련이 아님
	public string mKakaoId = string.Empty;
	public string mNUSCMD = string.Empty;
	public string mNick = string.Empty; // 닉네임
    public string mAfreecaNick = string.Empty; // 아프리카 닉네임
    public string profileImgUrl = string.Empty; // 프로필사진
	public string mEmail = string.Empty; // 이메일
	public string clanId = string.Empty; // 길드커맨드 이름?

    //! [2014.11.19] - 1주일 = 60 * 60 * 24 * 7 = 604800
    public const int A_WEEK_SECOND = 604800;

    // 아프리카를 위해 추가
	public int mDevicePw;

	// 서버관련
	public string userScore;
	public string clanMasterImgUrl;
	public string clanName;
	public string clanRegDt;
	public bool isClanMaster;
	public bool isAllowMessage = false; // 다이렉트 메세지 수신일

    private bool _isSNS;        // SNS 계정 (Toast는 계정없음)
    private bool _hasPassWord = false; // 계등 비밀번호가 있는지

    public bool isSNS
    {
        get { return _isSNS; }
        set { _isSNS = value; }
    }

    /// <summary>
    /// SNS accounts always report true here, whatever was stored in _hasPassWord; the setter only
    /// affects non-SNS accounts.
    /// </summary>
    public bool hasPassWord
    {
        get { return isSNS || _hasPassWord; }
        set { _hasPassWord = value; }
    }

    // PlayerOption
    public int pvp_user_min_level;            // 추천레벨
    public int chocoCreateHero;
    public int chocoLogin;
    public int point;
    public int pointCreateHero;
    public int pointLogin;
    public bool gpsAgree;
    public int lastChangeNickNameTime;
    /// <summary>
    /// Seconds left before the nickname may change again, based on cTime.Now_Unix. Example: last
    /// change at 1000 and now at 605700 gives 1000 + 604800 - 605700 = 100. The value goes to zero
    /// or below once a week has passed.
    /// </summary>
    public int RemainChangeNickNameTime
    {
        get
        {
            return lastChangeNickNameTime + A_WEEK_SECOND - cTime.Now_Unix;
        }
    }

	/// <summary>
	/// Not cached; each read calls cVIPManager, so the value follows that manager's state.
	/// </summary>
	public int VIP { get { return cVIPManager.Instance.GetMyVipLevel (); } }
	public int VIP_POINT { get { return cVIPManager.Instance.GetMyTotalPaidStar (); } }

	public string mSession = string.Empty;

	private cRewardInfo mRewardInfo;
	public cRewardInfo RewardInfo { get { return mRewardInfo; } }

	private cForceClearInfo mForceClearInfo;
	public cForceClearInfo ForceClearInfo { get { return mForceClearInfo; } }

	// User_no.
	protected int _mUserNo;

    /// <summary>
    /// These guild properties read GlobalData.Instance.GuildDataInfo.MyGuildInfo on every access
    /// and store nothing in this object.
    /// </summary>
    public int mGuildNo { get { return GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no; } }
	public string mGuildName { get { return GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_name; } }
    public int mGuildLevel { get { return GlobalData.Instance.GuildDataInfo.MyGuildInfo.level; } }
	public int mGuildIcon { get { return GlobalData.Instance.GuildDataInfo.MyGuildInfo.icon; } }
	public EGuildGrade mGuildGrade { get { return GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade(); } }

	private int _mDragonOrb;          // 골드
    private int _mStar;	         // 유료재화
	private cItemInfo _mHonor;
	private int _mGold;	         // 무료재화
	private int _mAp;
	private int _mApMax;
	private int _mBap;
	private int _mBapMax;
	private int _mSap;
	private int _mSapMax;
    private int _mFriendMaxSlot;

	public int mHeroCount; // 중복부대원 보유 수 aka 감옥에 수감 인원

	private int _mRareHeroFreeTime = -1;	 // 수정. 각 개인시간별로 다음 무료 뽑기 시간이 있음.
	private int _mNormalHeroFreeTime = -1; // 수정. 각 개인시간별로 다음 무료 뽑기 시간이 있음.
	private int _mApUpdateTime;	 // 수정. 각 개인시간별로 다음 회복시간이 있음.
	private int _mBapUpdateTime; // 수정. 각 개인시간별로 다음 회복시간이 있음.
	private int _mSapUpdateTime; // 수정. 각 개인시간별로 다음 회복시간이 있음.

	public int mRareHeroFreeTime {
		get { return _mRareHeroFreeTime; }
		set { _mRareHeroFreeTime = value; }
	}

	public int mNormalHeroFreeTime {
		get { return _mNormalHeroFreeTime; }
		set { _mNormalHeroFreeTime = value; }
	}

	public int mApUpdateTime {
		get { return _mApUpdateTime; }
		set { _mApUpdateTime = value; }
	}

	public int mBapUpdateTime {
		get { return _mBapUpdateTime; }
		set { _mBapUpdateTime = value; }
	}

	public int mSapUpdateTime {
		get { return _mSapUpdateTime; }
		set { _mSapUpdateTime = value; }
	}

	/// <summary>
	/// Returns the count held by the first mInventory entry with item info number 10352, or 0 when
	/// there is none. The second lookup repeats the same scan.
	/// </summary>
	public int Mileage { get { int phone_fit_cnt = 0; if (GetItemByItemInfoNo (10352) != null) phone_fit_cnt = this.GetItemByItemInfoNo (10352).mCount; return phone_fit_cnt; } }

	private int _mOriginalMaxHeroSlot;
	private int _mVipMaxHeroSlot;
	public int OriginalMaxHeroSlot {
		get { return _mOriginalMaxHeroSlot; }
		set { _mOriginalMaxHeroSlot = value; }
	}
	public int VipMaxHeroSlot {
		get { return _mVipMaxHeroSlot; }
		set { _mVipMaxHeroSlot = value; }
	}
	/// <summary>
	/// Total hero capacity is the base slots plus the VIP slots, e.g. 50 + 10 = 60.
	/// </summary>
	public int mMaxHeroSlot {
		get { return OriginalMaxHeroSlot + VipMaxHeroSlot; }
	}
    /// <summary>
    /// Only mMercenaries counts toward the limit; event and tutorial heroes do not use slots.
    /// </summary>
    public bool isHeroSlotFull { get { return mMercenaries.Count >= mMaxHeroSlot; } }

	/// <summary>
	/// Keyed by each equipment's mEquipNo (instance number), not by its info number.
	/// </summary>
	public Dictionary<int, cEquipInfo> mEquips = new Dictionary<int, cEquipInfo> ();
	private int _mMaxEquip;
	public int mMaxEquipSlot {
		get { return _mMaxEquip; }
		set { _mMaxEquip = value; }
	}

    /// <summary>
    /// Full once the number of owned equipment entries reaches mMaxEquipSlot; a limit of 0 makes
    /// this true even when empty.
    /// </summary>
    public bool isEquipSlotFull { get { return mEquips.Count >= mMaxEquipSlot; } }

	/// <summary>
	/// Hero info numbers recorded through AddMaxHeroInfoNo, which skips duplicates;
	/// IsAchievementHeroMaxLevel checks membership.
	/// </summary>
	public List<int> mMaxMercenariesInfoNo = new List<int> ();

	// 이벤트용 부대원들..
	public Dictionary<int, cHeroInfo> mEventMercenaries = new Dictionary<int, cHeroInfo> ();

	public int mCurrentLordNo;

	private cLordInfo mLordInfo;
	public cLordInfo LordInfo {
		get { return mLordInfo; }
		set { mLordInfo = value; }
	}

	// 실제 부대원들...
	public Dictionary<int, cHeroInfo> mMercenaries = new Dictionary<int, cHeroInfo> ();

	// 튜토리얼 업타겟용 부대원들...
	public Dictionary<int, cHeroInfo> mTutoUpTargetMercenaries = new Dictionary<int, cHeroInfo> ();

	// 튜토리얼 부대원들...
	public Dictionary<int, cHeroInfo> mTutoMercenaries = new Dictionary<int, cHeroInfo> ();

	// 실제 인벤토리
	private Dictionary<int, cItemInfo> mInventory = new Dictionary<int, cItemInfo> ();
	/// <summary>
	/// GetItem falls back to this dictionary when an item number is not in mInventory;
	/// RefreshBattlePassiveInvenItem removes entries from it.
	/// </summary>
	private Dictionary<int, cItemInfo> mInventoryBattlePassive = new Dictionary<int, cItemInfo>();

    // 친구들. 일단 임시로 여기 넣어놨어.
    public Dictionary<int, cFriendInfo> friends;

	private int _mBattleItemSlotCount;
	public int mBattleItemSlotCount {
		get { return _mBattleItemSlotCount; }
		set { _mBattleItemSlotCount = value; }
	}

	private int _mMaxItem;
	public int mMaxItemSlot {
		get { return _mMaxItem; }
		set { _mMaxItem = value; }
	}

    /// <summary>
    /// Counts distinct item entries with a positive count outside the NORMAL group, not the total
    /// quantity. Ten copies of one such item use one slot.
    /// </summary>
    public bool IsItemSlotFull { get { return GetItemKindCountByExceptItemGroupType(cItemInfo.EItemGroupType.NORMAL) >= mMaxItemSlot; } }

	private cFieldData _mField = new cFieldData ();

	public cFieldData mField { get { return _mField; } }

	private int _mLastOpenFiled;
	public int mLastOpenField {
		get { return _mLastOpenFiled; }
		set { _mLastOpenFiled = value; }
	}

	private cAchieveManager _mAchieve = new cAchieveManager ();
	public cAchieveManager mAchieve { get { return _mAchieve; } }

	public cTalentManager talentManager = new cTalentManager ();
	public cTalentSectionManager TalentSectionManager = new cTalentSectionManager();

	private int mCommandSetNo;
	public int CommandSetNo { get { return mCommandSetNo; } set { mCommandSetNo = value; } }
	/// <summary>
	/// Starts at 3 until the setter overwrites it.
	/// </summary>
	private int mMaxCommandCost = 3;
	public int MaxCommandCost { get { return mMaxCommandCost; } set { mMaxCommandCost = value; } }

	/// <summary>
	/// Five rows of three skill numbers. Each row has COMMAND_TYPE.MAX entries, and every row
	/// starts with the same defaults.
	/// </summary>
	public int[][] mCommandSkill = new int[][]{
		new int[]{102,201,301},
		new int[]{102,201,301},
		new int[]{102,201,301},
		new int[]{102,201,301},
		new int[]{102,201,301}
	};

	public enum COMMAND_TYPE
	{ ATK = 0, DEF = 1, UTIL = 2, MAX = 3}

	public tInfiniteOrdealInfo InfiniteOrdealInfo;		// 무한대전 정보.
	public tInfiniteChallengelInfo InfiniteChallengeInfo;	// 무한대전 정보.

    // FieldClearCountReward
	public DataFieldClearCountReward FieldClearCountRewardInfo;	// 요일별필드 클리어 시 특수보상 대한 정보.

    // 배틀패스 누적 포인트 정보
    public tAccumMileageData AccumMileageData = new tAccumMileageData();

    //! 내 월간 샵 정보
    public tMyMonthlyShopInfoData MyMonthlyShopInfoData;
    /// <summary>
    /// True only when shop data has arrived and its is_progress flag is set; null data counts as no
    /// info.
    /// </summary>
    public bool IsHaveMyMonthlyShopInfo { get { return this.MyMonthlyShopInfoData != null && this.MyMonthlyShopInfoData.is_progress == true; } }

	#endregion

	/// <summary>
	/// mRewardInfo needs Init() before use. mLordInfo and friends are not created here and stay
	/// null until they are assigned.
	/// </summary>
	public cUserInfo ()
	{
		mRewardInfo = new cRewardInfo ();
		mRewardInfo.Init();

		mForceClearInfo = new cForceClearInfo ();
		FieldClearCountRewardInfo = new DataFieldClearCountReward ();
	}

	#region 유저 관련 정보 Func..
	/// <summary>
	/// A zero number only clears the stored number. A non-zero number also records the current time
	/// as the last connection and loads the custom prefs saved for that user, so use it only for
	/// the local player.
	/// </summary>
	public void setUserNo (int user_no)
	{
		if (user_no == 0) {
			// 자기 자신을 터치하거나, 기타 다른 상황일때.			
			_mUserNo = 0;
		} else {
			_mUserNo = user_no;

			cNewDateCheckManager.Instance.SetLastConnectionTime(cTime.Now_Unix);

			cCustomPrefs.Load_UserData(user_no);
		}
	}

	/// <summary>
	/// 친구 창에서 다른 유저 터치 시에만 사용할 set User_no 함수...
	/// </summary>
	/// <param name="user_no">User no.</param>
	public virtual void setFriendUserNo (int user_no)
	{
		// Unlike setUserNo, this only stores the number; it does not touch the connection time or
		// prefs. readFriends uses it for each friend entry, and a zero argument leaves the
		// previous number in place.
		if (user_no == 0) {
			// 자기 자신을 터치하거나, 기타 다른 상황일때.	
			return;
		} else {
			_mUserNo = user_no;
		}
	}

	public int mUserNo {
		get { return _mUserNo; }
	}
	#endregion

	#region 유저 정보 네이밍 속성

	public int mDragonOrb {
		get { return _mDragonOrb; }
		set { _mDragonOrb = value; }
	}

	public int mStar {
		get { return _mStar; }
		set { _mStar = value; }
	}

	/// <summary>
	/// Reads the cached honor item; this stays 0 until an item with info number 10601 passes
	/// through one of the Add item methods.
	/// </summary>
	public int mHonor { get { return _mHonor == null ? 0 : _mHonor.mCount; } }

	public int mGold {
		get { return _mGold; }
		set { _mGold = value; }
	}

	public int mAp {
		get { return _mAp; }
		set { _mAp = value; }
	}

	public int mApMax {
		get { return _mApMax; }
		set { _mApMax = value; }
	}

	public int mBap {
		get { return _mBap; }
		set { _mBap = value; }
	}

	public int mBapMax {
		get { return _mBapMax; }
		set { _mBapMax = value; }
	}

	public int mSap {
		get { return _mSap; }
		set { _mSap = value; }
	}

	public int mSapMax {
		get { return _mSapMax; }
		set { _mSapMax = value; }
	}

    public int mFriendMaxSlot
    {
        get { return _mFriendMaxSlot; }
        set { _mFriendMaxSlot = value; }
    }
	#endregion

	#region 장비
	/// <summary>
	/// Looks up the equipment form first and returns null, adding nothing, when equipInfoNo has no
	/// form. Otherwise it builds the cEquipInfo and stores it through the overload below.
	/// </summary>
	public cEquipInfo AddEquip (int equipNo, int equipInfoNo, int enchantCount, int enchantBonusPoint, int socketAddCount, int socketCount, int[] socket_item_info_no, int emperor_socket_add_cnt, int emperor_socket_cnt, int[] emperor_socket_item_info_no, int[] extra_additive_info_no, bool bNew = true)
	{
        DataFormEquip form_equip = GameData.Instance.mEquip.Get(equipInfoNo);
		if (form_equip == null)
			return null;

        cEquipInfo equip_info = new cEquipInfo (equipNo, form_equip, enchantCount, enchantBonusPoint, socketAddCount, socketCount, socket_item_info_no, emperor_socket_add_cnt, emperor_socket_cnt, emperor_socket_item_info_no, extra_additive_info_no, bNew);
		AddEquip(equip_info, bNew);
		return equip_info;
	}

	public void AddEquip (cEquipInfo equip, bool bNew = true)
	{
		if (equip == null)
			return;

		// Dictionary.Add throws if mEquipNo is already present, so callers must not add the same
		// equipment number twice.
		mEquips.Add (equip.mEquipNo, equip);
		equip.SetIsNew (bNew);

		// The form is flagged new only the first time this kind is collected. Setting
		// isHave4MonBook afterwards keeps later copies from flagging it again.
		if (bNew == true && !equip.form.isHave4MonBook) {
			equip.form.isNew = true;
		}
		equip.form.isHave4MonBook = true;

		GameData.Instance.mGoogleAchievement.QueryUpdateType (6, 1);
	}

	/// <summary>
	/// Returns the first match in dictionary enumeration order, so when several copies share the
	/// info number, which one comes back is not defined here.
	/// </summary>
	public cEquipInfo GetEquipByInfoNo (int equipInfoNo)
	{
		foreach (KeyValuePair<int, cEquipInfo> data in mEquips) {
			if (data.Value.form.mEquipInfoNo == equipInfoNo)
				return data.Value;
		}
		return null;
	}

	/// <summary>
	/// Picks the copy to give up first among unlocked equipment with this info number; returns null
	/// when every copy is locked or none exists.
	/// </summary>
	public cEquipInfo GetWorseEquipByInfoNo (int equipInfoNo)
	{
        var same_equips = mEquips.Where(a => a.Value.form.mEquipInfoNo == equipInfoNo && cAutoSellAndRegisterManager.Instance.IsLockEquip(a.Value.mEquipNo) == false);
        if (same_equips.Count() == 0)
            return null;

        // Ordering: lowest enchant first, then fewest socket items, then most added sockets, then
        // lowest bonus enchant point. Example: enchant 2 beats enchant 3 regardless of the other
        // fields; between two enchant-2 copies, the one with 0 socket items wins.
        var ordered_equips = same_equips.OrderBy(a => a.Value.mEnchant).ThenBy(b => b.Value.mSocketItemCnt).ThenByDescending(c => c.Value.mSocketAddedCount).ThenBy(d => d.Value.mBonusEnchantPoint);
		return ordered_equips.ToList () [0].Value;
	}

	/// <summary>
	/// Walks GlobalData.Instance.UserInfo.mEquips, not this instance's dictionary, and returns a
	/// new list, so callers may change it without touching the stored equipment.
	/// </summary>
	public List<cEquipInfo> GetEquipList ()
	{
		List<cEquipInfo> equips = new List<cEquipInfo> ();

		cUserInfo user_info = GlobalData.Instance.UserInfo;
		foreach (KeyValuePair<int, cEquipInfo> data in user_info.mEquips) {
			equips.Add (data.Value);
		}
		return equips;
	}

	/// <summary>
	/// Filters by the form's mType and also reads the global user's equipment.
	/// </summary>
	public List<cEquipInfo> GetEquipListByType (int type)
	{
		List<cEquipInfo> equips = new List<cEquipInfo> ();

		cUserInfo user_info = GlobalData.Instance.UserInfo;
		foreach (KeyValuePair<int,cEquipInfo> data in user_info.mEquips) {
			if (data.Value.form.mType == type)
				equips.Add (data.Value);
		}
		return equips;
	}

	/// <summary>
	/// True when any equipment of the global user reports isNew; false for an empty collection.
	/// </summary>
	public bool IsEquipNew ()
	{
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		foreach (KeyValuePair<int, cEquipInfo> data in user_info.mEquips) {
			if (data.Value.isNew ())
				return true;
		}
		return false;
	}

	public bool IsEquipNew (int equip_no)
	{
		if (mEquips.ContainsKey (equip_no) == false)
			return false;

		return mEquips [equip_no].isNew ();
	}

	/// <summary>
	/// Counts copies by info number with a full scan; returns 0 when there are none.
	/// </summary>
	public int GetEquipCount (int equip_info_no)
	{
		int count = 0;
		foreach (KeyValuePair<int,cEquipInfo> data in mEquips) {
			if (data.Value.form.mEquipInfoNo == equip_info_no) {
				count++;
			}
		}

		return count;
	}

	public cEquipInfo GetEquip (int equipNo)
	{
		if (mEquips.ContainsKey (equipNo) == false)
			return null;

		return mEquips [equipNo];
	}

	/// <summary>
	/// Zero is refused outright and returns false; any other number returns whether an entry was
	/// actually removed.
	/// </summary>
	public bool RemoveEquip (int equipNo)
	{
		if (equipNo == 0)
			return false;

		return mEquips.Remove (equipNo);
	}

	/// <summary>
	/// GetHero searches real heroes first and then event heroes, so an event hero can also receive
	/// equipment here.
	/// </summary>
	public void addHeroEquip (int hero_no, int equip_no, int equip_info_no, int equip_enchant_cnt, int equip_bonus_point, int addSocketCount, int socketCount, int[] socket_item_info_no, int added_emperor_socket_cnt, int emperor_socket_cnt, int[] emperor_socket_item_info_no, int[] extra_additive_info_no)
	{
		cHeroInfo hero = GetHero (hero_no);
        hero.addEquip(equip_no, equip_info_no
								, equip_enchant_cnt, equip_bonus_point, addSocketCount, socketCount, socket_item_info_no
								, added_emperor_socket_cnt, emperor_socket_cnt, emperor_socket_item_info_no, extra_additive_info_no);
	}

	/// <summary>
	/// Passes the equipment's fields to the hero, so the hero's addEquip builds its own entry from
	/// these values instead of being handed this cEquipInfo object.
	/// </summary>
	public void addHeroEquip (int hero_no, cEquipInfo equip_info)
	{
		cHeroInfo hero = GetHero (hero_no);
		hero.addEquip (equip_info.mEquipNo, equip_info.form.mEquipInfoNo
						, equip_info.mEnchant, equip_info.mBonusEnchantPoint, equip_info.mSocketAddedCount, equip_info.mSocketItemCnt, equip_info.mSocketItemInfoNo
						, equip_info.nEmperorSocketAddeddCount, equip_info.nEmperorSocketCnt, equip_info.nEmperorSocketItemInfoNo, equip_info.ExtraAddtiveInfoNo);
	}
	#endregion
	#region 부대원

	public void AddMaxHeroInfoNo (int hero_info_no)
	{
		if (mMaxMercenariesInfoNo.Contains (hero_info_no) == true)
			return;

		mMaxMercenariesInfoNo.Add (hero_info_no);
	}

	public bool IsAchievementHeroMaxLevel (int hero_info_no)
	{
		if (mMaxMercenariesInfoNo.Contains (hero_info_no) == true)
			return true;

		return false;
	}

	/// <summary>
	/// Returns null for a null hero or a hero number already in the event roster; the existing
	/// entry is never replaced.
	/// </summary>
	public cHeroInfo AddEventHero (cHeroInfo hero)
	{
		if (hero == null)
			return null;

		if (mEventMercenaries.ContainsKey (hero.hero_no))
			return null;

		mEventMercenaries.Add (hero.hero_no, hero);

		return hero;
	}

	/// <summary>
	/// True only when the number is in the event roster and not among real heroes; a number in both
	/// counts as a real hero.
	/// </summary>
	public bool IsOnlyEventHero (int hero_no)
	{
		if (mMercenaries.ContainsKey (hero_no) == true) {
			return false;
		}
		else if (mEventMercenaries.ContainsKey (hero_no) == true) {
			return true;
		}

		return false;
	}
 
	/// <summary>
	/// Replaces the dictionary instead of clearing it, so any reference to the old dictionary taken
	/// earlier keeps the old heroes.
	/// </summary>
	public void clearHeros ()
	{
		mMercenaries = new Dictionary<int, cHeroInfo> ();
	}

	/// <summary>
	/// Returns null without changes when heroInfoNo has no hero form.
	/// </summary>
	public cHeroInfo AddNewHero(int heroNo, int heroInfoNo)
	{
		DataFormHero form_hero = GameData.Instance.mHeros.GetHero(heroInfoNo);
		if (form_hero == null)
            return null;

        // New 표시를 하기 위해
        cHeroInfo hero_info = new cHeroInfo(heroNo, form_hero);
		return AddNewHero(hero_info);
	}

	/// <summary>
	/// Order matters: the form's collection flags are set first, then AddOldHero stores the hero,
	/// and only then is it marked new, given the strengthen exp for upgrade level 0 and set Active.
	/// </summary>
	public virtual cHeroInfo AddNewHero(cHeroInfo hero)
	{
		if (hero == null)
			return null;

		var form_hero = GameData.Instance.mHeros.GetHero (hero.hero_info_no);
		// The form is flagged new only the first time this kind is collected; later copies leave
		// isNew untouched.
		if (form_hero.isHave4MonBook == false)
		{
			form_hero.isHave4MonBook = true;
			form_hero.isNew = true;
		}

		hero.hero_data.isHave4MonBook = true;

		// If a hero with the same hero_no already exists, AddOldHero keeps the stored one, and the
		// following lines modify only the passed object.
		AddOldHero(hero);

		hero.isNewHero = true;

		// 만약 새로온 부대원의 강화레벨이 0이라면
		hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp (0, hero.hero_data.strengthen_exp_rate, hero.hero_data.grade);
		hero.hero_status = cHeroInfo.EHeroStatus.Active;
		GameData.Instance.mGoogleAchievement.QueryUpdateType(4, 1);

		// This hero info number sends one extra achievement query besides the general one above.
		if (hero.hero_info_no == 1146) {
			GameData.Instance.mGoogleAchievement.QueryUpdateType (8,1);
		}

		return hero;
	}

	/// <summary>
	/// Same null-form rule as AddNewHero, but the hero is stored without the new flag, status
	/// change or achievement updates.
	/// </summary>
	public cHeroInfo AddOldHero(int heroNo, int heroInfoNo)
	{
		DataFormHero form_hero = GameData.Instance.mHeros.GetHero(heroInfoNo);
		if (form_hero == null)
			return null;

		// New 표시를 하기 위해.
		cHeroInfo hero_info = new cHeroInfo (heroNo, form_hero);
		return AddOldHero(hero_info);
	}

	/// <summary>
	/// Never replaces an existing entry. The passed hero is returned whether or not it was
	/// inserted, so a caller cannot tell from the result which object is stored.
	/// </summary>
	public virtual cHeroInfo AddOldHero(cHeroInfo hero)
	{
		if (hero == null)
			return null;

		if (mMercenaries.ContainsKey (hero.hero_no) == false) {
			mMercenaries.Add (hero.hero_no, hero);
		}

		hero.hero_data.isHave4MonBook = true;
		return hero;
	}

	/// <summary>
	/// True if any real hero still has isNewHero set; clearHeroNew resets them all.
	/// </summary>
	public bool isHeroNew () {
		foreach (KeyValuePair<int,cHeroInfo> data in mMercenaries) {
			if (data.Value.isNewHero) {
				return true;
			}
		}
		return false;
	}

	public bool isHeroNew(int hero_no) {
		if (mMercenaries.ContainsKey(hero_no) == false) {
			return false;
		}
		return mMercenaries[hero_no].isNewHero;
	}

	public void clearHeroNew () {
		foreach (KeyValuePair<int,cHeroInfo> data in mMercenaries) {
			data.Value.isNewHero = false;
		}
	}

	/// <summary>
	/// First match in enumeration order among real heroes only; event heroes are not searched.
	/// </summary>
	public cHeroInfo GetHeroByInfoNo (int heroInfoNo)
	{
		foreach (KeyValuePair<int,cHeroInfo> data in mMercenaries) {
			if (data.Value.hero_info_no == heroInfoNo)
				return data.Value;
		}
		return null;
	}

	/// <summary>
	/// Returns the hero_no of the copy with this info number that has the highest level and a
	/// strengthen level at least as high, skipping Hire and Search heroes; -1 when none qualifies.
	/// </summary>
	public int GetHeroStrengthenByInfoNo(int heroInfoNo)
	{
		int max = -1;
		int strmax = -1;
		int ret = -1;

		foreach (KeyValuePair<int,cHeroInfo> data in mMercenaries) {
			if( data.Value.hero_info_no == heroInfoNo ){

				// The first usable copy is always accepted because max and strmax are both -1.
				// Later copies replace it only with a strictly higher level and no lower
				// strengthen level. Example: level 10/strengthen 2 then level 12/strengthen 1
				// keeps the first, since 1 < 2.
				if((max == -1 && strmax == -1) ||
					(max < data.Value.LevelInfo.Level && strmax <= data.Value.LevelInfo.currStrengthenLevel)){						

					// The continue skips to the next hero before the best values change, so a Hire
					// or Search copy met first leaves max at -1 and the next copy is still
					// accepted.
					switch( data.Value.hero_status )
					{
						case cHeroInfo.EHeroStatus.Hire:
						case cHeroInfo.EHeroStatus.Search:
							continue;
					}

					max = data.Value.LevelInfo.Level;
					strmax = data.Value.LevelInfo.currStrengthenLevel;
					ret = data.Value.hero_no;
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Real heroes win when a number exists in both rosters; returns null when it is in neither.
	/// </summary>
	public cHeroInfo GetHero(int heroNo){
		if (mMercenaries.ContainsKey (heroNo) == false) {
			if (mEventMercenaries.ContainsKey (heroNo) == false)
				return null;
			else {
				return mEventMercenaries [heroNo];
			}
		}
		return mMercenaries[heroNo];
	}

	/// <summary>
	/// Numbers that match no real or event hero are dropped silently, so the result can be shorter
	/// than the input.
	/// </summary>
	public List<cHeroInfo> GetHeroListWithHeroNo (int[] hero_no_list)
	{
		List<cHeroInfo> hero_list = new List<cHeroInfo> ();

		cHeroInfo hero_info = null;
		for (int i = 0; i < hero_no_list.Length; ++i) {
			hero_info = this.GetHero (hero_no_list [i]);
			if (hero_info != null)
				hero_list.Add (hero_info);
		}
		return hero_list;
	}

	public List<cHeroInfo> GetHeroListWithHeroInfoNo (int hero_info_no)
	{
		List<cHeroInfo> hero_list = new List<cHeroInfo> ();

		foreach (KeyValuePair<int, cHeroInfo> data in mMercenaries) {
			if (data.Value.hero_info_no == hero_info_no) {

				hero_list.Add (data.Value);
			}
		}

		return hero_list;
	}

	/// <summary>
	/// Zero is refused; only real heroes can be removed here, never event heroes.
	/// </summary>
	public bool RemoveHero(int heroNo)
	{
		if (heroNo == 0)
			return false;

		if (mMercenaries.ContainsKey (heroNo) == false) {
			return false;
		}

		return mMercenaries.Remove (heroNo);
	}

	/// <summary>
	/// Returns a list built from the dictionary, so adding to or removing from it does not change
	/// the roster.
	/// </summary>
	public List<cHeroInfo> GetAllHeros()
	{
		List<cHeroInfo> ret = new List<cHeroInfo>();
		ret = LocalDefine.ToList<int, cHeroInfo> (mMercenaries);
		return ret;
	}

	/// <summary>
	/// Exact status match over real heroes only.
	/// </summary>
	public List<cHeroInfo> GetHeroListWithStatus(cHeroInfo.EHeroStatus status)
	{
		List<cHeroInfo> ret = new List<cHeroInfo>();

		foreach(KeyValuePair<int,cHeroInfo> heroInfo in mMercenaries)
		{
			cHeroInfo eachHero = heroInfo.Value;
			if(eachHero.hero_status == status)
			{
				ret.Add(eachHero);
			}
		}

		return ret;
	}

	/// <summary>
	/// 부대원 리스트 중 동일한 부대원을 가져옵니다.
	/// </summary>
	/// <returns>The hero list with base info no.</returns>
	/// <param name="base_info_no">Base info no.</param>
	public List<cHeroInfo> GetHeroListWithBaseInfoNo (int base_info_no)
	{
		List<cHeroInfo> ret = new List<cHeroInfo> ();

		foreach(var item in mMercenaries)
		{
			var hero_data = item.Value;
			if (hero_data.hero_data.character_no == base_info_no) {
				ret.Add (hero_data);
			}
		}
		// Ascending order: lowest grade first, then lowest level, then lowest strengthen level.
		// Example: grade 3/level 20 sorts before grade 4/level 1.
		ret.Sort(delegate(cHeroInfo x,cHeroInfo y){
			if(x.hero_data.grade == y.hero_data.grade) {
				if(x.LevelInfo.Level == y.LevelInfo.Level) {
					return x.LevelInfo.currStrengthenLevel.CompareTo(y.LevelInfo.currStrengthenLevel);
				} else {
					return x.LevelInfo.Level.CompareTo(y.LevelInfo.Level);
				}
			} else {
				return x.hero_data.grade.CompareTo(y.hero_data.grade);
			}
		});

		return ret;
	}

	/// <summary>
	/// Matches by info number (kind), unlike IsHaveHeroByHeroNo, which matches the instance key.
	/// </summary>
	public bool IsHaveHero(int heroInfoNo)
	{
		foreach (KeyValuePair<int,cHeroInfo> data in mMercenaries) {
			if (data.Value.hero_info_no == heroInfoNo)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Checks only mMercenaries keys; event heroes return false.
	/// </summary>
	public bool IsHaveHeroByHeroNo(int hero_no)
	{
		foreach (KeyValuePair<int,cHeroInfo> data in mMercenaries) {
			if (data.Key == hero_no)
				return true;
		}
		return false;
	}

	#region TutoUpTargetHerouser





	/// <summary>
	/// Replaces the dictionary, like clearHeros, so old references keep the previous entries.
	/// </summary>
	public void clearTutoUpTargetHeros ()
	{
		mTutoUpTargetMercenaries = new Dictionary<int, cHeroInfo> ();
	}

	public cHeroInfo AddTutoUpTargetHero (int heroNo, int heroInfoNo)
	{
		DataFormHero form_hero = GameData.Instance.mHeros.GetHero (heroInfoNo);
		if (form_hero == null)
			return null;

		cHeroInfo hero_info = new cHeroInfo (heroNo, form_hero);

		// Dictionary.Add throws on a repeated heroNo, so each tutorial target number may be added
		// once until it is removed or the dictionary is cleared.
		mTutoUpTargetMercenaries.Add (heroNo, hero_info);

		return hero_info;
	}

	public cHeroInfo GetTutoUpTargetHeroByInfoNo (int heroInfoNo)
	{
		foreach (KeyValuePair<int,cHeroInfo> data in mTutoUpTargetMercenaries) {
			if (data.Value.hero_info_no == heroInfoNo)
				return data.Value;
		}
		return null;
	}

	public cHeroInfo GetTutoUpTargetHero(int heroNo){
		if (mTutoUpTargetMercenaries.ContainsKey (heroNo) == false) {
			return null;
		}
		return mTutoUpTargetMercenaries[heroNo];
	}

	public bool RemoveTutoUpTargetHero(int heroNo)
	{
		if (heroNo == 0)
			return false;

		return mTutoUpTargetMercenaries.Remove (heroNo);
	}

	public List<cHeroInfo> GetTutoUpTargetAllHeros()
	{
		List<cHeroInfo> ret = new List<cHeroInfo>();
		ret = LocalDefine.ToList<int, cHeroInfo> (mTutoUpTargetMercenaries);
		return ret;
	}

	#endregion




	/// <summary>
	/// Same replace-not-clear behavior as the other clear methods.
	/// </summary>
	public void clearTutoHeros ()
	{
		mTutoMercenaries = new Dictionary<int, cHeroInfo> ();
	}

	public cHeroInfo AddTutoHero (int heroNo, int heroInfoNo)
	{
		DataFormHero form_hero = GameData.Instance.mHeros.GetHero (heroInfoNo);
		if (form_hero == null)
			return null;

		cHeroInfo hero_info = new cHeroInfo (heroNo, form_hero);

		// A repeated heroNo throws here as well; there is no existence check as in AddOldHero.
		mTutoMercenaries.Add (heroNo, hero_info);

		return hero_info;
	}

	public cHeroInfo GetTutoHeroByInfoNo (int heroInfoNo)
	{
		foreach (KeyValuePair<int,cHeroInfo> data in mTutoMercenaries) {
			if (data.Value.hero_info_no == heroInfoNo)
				return data.Value;
		}
		return null;
	}

	public cHeroInfo GetTutoHero(int heroNo){
		if (mTutoMercenaries.ContainsKey (heroNo) == false) {
			return null;
		}
		return mTutoMercenaries[heroNo];
	}

	public bool RemoveTutoHero(int heroNo)
	{
		if (heroNo == 0)
			return false;

		return mTutoMercenaries.Remove (heroNo);
	}

	public List<cHeroInfo> GetTutoAllHeros()
	{
		List<cHeroInfo> ret = new List<cHeroInfo>();
		ret = LocalDefine.ToList<int, cHeroInfo> (mTutoMercenaries);
		return ret;
	}
	#endregion
	#region 인벤토리 관련
	/// <summary>
	/// Returns the live dictionary, not a copy; changes made by the caller change the inventory
	/// directly.
	/// </summary>
	public Dictionary<int, cItemInfo> GetInventory ()
	{
		return mInventory;
	}

	/// <summary>
	/// A snapshot array in dictionary enumeration order, sized to the current count, including
	/// entries whose count is zero or less.
	/// </summary>
	public cItemInfo[] GetInventoryWithArray ()
	{
		cItemInfo[] items = new cItemInfo[mInventory.Count];
		int count = 0;
        foreach (KeyValuePair<int, cItemInfo> data in mInventory)
        {
			items[count++] = data.Value;
		}

		return items;
	}

	public Dictionary<int, cItemInfo> GetInventoryBattlePassive()
	{
		return this.mInventoryBattlePassive;
	}

	/// <summary>
	/// The cItemInfo constructor resolves mForm; a null form means the info number is unknown, so
	/// nothing is stored and null comes back.
	/// </summary>
	public cItemInfo AddNewItem(int itemNo, int itemInfoNo, bool is_new = true)
	{
		cItemInfo item = new cItemInfo(itemNo, itemInfoNo, is_new);
		if (item.mForm == null)
			return null;

		// Dictionary.Add throws if itemNo is already in mInventory; use AddItem when the item may
		// already exist.
		mInventory.Add(itemNo, item);
		if (item.mItemInfoNo == 10601) {
			_mHonor = item;
		}
		return item;
	}

	/// <summary>
	/// Sets the count to the server's total instead of adding to it. Example: a stored count of 3
	/// with totalCount 5 sets 5 and marks new; totalCount 2 sets 2 without marking new. A count of
	/// zero is kept until RefreshInvenItem removes it.
	/// </summary>
	public cItemInfo AddItem(int itemNo, int itemInfoNo, int totalCount)
	{
		cItemInfo item = GetItem(itemNo);
		if (item == null)
		{
			// 아이템 생성
			item = new cItemInfo(itemNo, itemInfoNo, true);
			if (item.mForm == null)
				return null;

			mInventory.Add(item.mItemNo, item);
			if (item.mItemInfoNo == 10601) {
				_mHonor = item;
			}
		}

		// 넘어온 갯수가 더 많을 경우에만 new를 표시
		if (item.mCount < totalCount)
		{
			item.SetIsNew(true);
		}
		// Also applies to an item found in mInventoryBattlePassive, since GetItem searches both
		// dictionaries.
		item.mCount = totalCount;

		return item;
	}

	/// <summary>
	/// Adds to the existing count instead of replacing it, and always marks an existing item new,
	/// even when addCount is zero or negative.
	/// </summary>
	public cItemInfo AddItemAddCount(int itemNo, int itemInfoNo, int addCount)
	{
		cItemInfo item = GetItem(itemNo);
		if (item == null)
		{
			// 아이템 생성
			item = new cItemInfo(itemNo, itemInfoNo, true);
			if (item.mForm == null)
				return null;
			item.mCount = addCount;	
			mInventory.Add(item.mItemNo, item);
			if (itemInfoNo == 10601)
			{
				_mHonor = item;
			}
		}
		else
		{
			// 갯수 증가
			item.SetIsNew(true);
			item.mCount += addCount;
		}

		return item;
	}

	/// <summary>
	/// Copies number, info number and count into a new object instead of storing addItem itself.
	/// Unlike the other add methods it does not check mForm before inserting.
	/// </summary>
	public cItemInfo AddItem(cItemInfo addItem)
	{
		cItemInfo item = GetItem(addItem.mItemNo);
		if (item == null)
		{
			// 아이템 생성
			item = new cItemInfo(addItem.mItemNo, addItem.mItemInfoNo, true);
            item.mCount = addItem.mCount;
			mInventory.Add(item.mItemNo, item);
			if (item.mItemInfoNo == 10601)
			{
				_mHonor = item;
			}
		}
		else
		{
			item.SetIsNew(true);
			item.mCount += addItem.mCount;	// 갯수 증가
		}

		return item;
	}

	/// <summary>
	/// Call after changing an item's count directly; entries at zero or below are dropped from
	/// mInventory only.
	/// </summary>
	public void RefreshInvenItem(cItemInfo item)
    {
        if (item == null)
            return;

        if (item.mCount <= 0)
            mInventory.Remove(item.mItemNo);
    }

	public void RefreshBattlePassiveInvenItem(cItemInfo item)
	{
		if (item == null)
			return;

		if (item.mCount <= 0)
			mInventoryBattlePassive.Remove(item.mItemNo);
	}

	/// <summary>
	/// mInventory is checked first, so an item number present in both dictionaries resolves to the
	/// mInventory entry.
	/// </summary>
	public cItemInfo GetItem(int itemNo)
	{
		if (mInventory.ContainsKey(itemNo) == true)
			return mInventory[itemNo];
		else if (mInventoryBattlePassive.ContainsKey(itemNo) == true)
			return mInventoryBattlePassive[itemNo];

		return null;
	}

	public List<cItemInfo> GetItemJewel ()
	{
		List<cItemInfo> items = new List<cItemInfo> ();
		foreach (KeyValuePair<int,cItemInfo> data in mInventory) {
			if (data.Value.ItemType == cItemInfo.EItemType.JEWEL)
				items.Add (data.Value);
		}
		return items;
	}

	public cItemInfo GetItemByItemInfoNo (int itemInfoNo)
	{
		foreach (KeyValuePair<int,cItemInfo> data in mInventory) {
			if (data.Value.mItemInfoNo == itemInfoNo)
				return data.Value;
		}
		return null;
	}

	public cItemInfo GetItemByItemType (cItemInfo.EItemType type)
	{
		foreach (KeyValuePair<int,cItemInfo> data in mInventory) {
			if (data.Value.ItemType == type)
				return data.Value;
		}
		return null;
	}

	/// <summary>
	/// Compares against mForm.itemType cast to int, not the ItemType property, and skips empty
	/// stacks.
	/// </summary>
	public List<cItemInfo> GetItemListByItemType (cItemInfo.EItemType type)
	{
		List<cItemInfo> items = new List<cItemInfo> (); ;
		foreach (KeyValuePair<int,cItemInfo> data in mInventory) {
			if ((int)type == data.Value.mForm.itemType
			    && data.Value.mCount > 0) {
				items.Add (data.Value);
			}
		}
		return items;
	}

	/// <summary>
	/// Clears the mIsUsed flag on every inventory entry.
	/// </summary>
	public void FormatItemUsed ()
	{
		foreach (KeyValuePair<int,cItemInfo> data in mInventory) {
			data.Value.mIsUsed = false;
		}
	}

	public bool RemoveItem (int itemNo)
	{
		return mInventory.Remove (itemNo);
	}

	/// <summary>
	/// Subtracts from an item found in either dictionary. Removal at zero goes through
	/// RemoveItem(int), which only touches mInventory. Example: count 3 minus 5 gives -2, so the
	/// entry is removed.
	/// </summary>
	public bool RemoveItem (int itemNo, int cnt)
	{
		cItemInfo item = GetItem (itemNo);
		if (item == null)
			return false;

		item.mCount -= cnt;
		if (item.mCount <= 0) {
			return RemoveItem (itemNo);
		}

		return true;
	}

	public bool RemoveItem (cItemInfo item, int cnt)
	{
		if (item == null)
			return false;

		item.mCount -= cnt;
		if (item.mCount <= 0) {
			return RemoveItem (item.mItemNo);
		}

		return true;
	}

	public List<cItemInfo> GetItemList ()
	{
		List<cItemInfo> items = new List<cItemInfo> ();
		foreach (KeyValuePair<int,cItemInfo> data in mInventory) {
			if (data.Value.mCount > 0) {
				items.Add (data.Value);
			}
		}
		return items;
	}

	public List<cItemInfo> GetItemListByItemGroupType (cItemInfo.EItemGroupType type)
	{
		List<cItemInfo> items = new List<cItemInfo> ();
		foreach (KeyValuePair<int,cItemInfo> data in mInventory) {
			if (data.Value.ItemGroupType == type && data.Value.mCount > 0) {
				items.Add (data.Value);
			}
		}
		return items;
	}

	/// <summary>
	/// Sums quantities, unlike the kind count below. Example: two non-excluded items with counts 5
	/// and 3 give 8 here and 2 there. Zero or negative counts are included in the sum.
	/// </summary>
	public int GetItemCountByExceptItemGroupType (cItemInfo.EItemGroupType type)
	{
		int count = 0;
		foreach (KeyValuePair<int,cItemInfo> data in mInventory) {
			if (data.Value.ItemGroupType != type) {
				count += data.Value.mCount;
			}
		}
		return count;
	}

	public int GetItemKindCountByExceptItemGroupType(cItemInfo.EItemGroupType type)
	{
		int count = 0;
		foreach (KeyValuePair<int, cItemInfo> data in mInventory)
		{
			if (data.Value.ItemGroupType != type && data.Value.mCount > 0)
			{
				++count;
			}
		}
		return count;
	}

	/// <summary>
	/// Reads the global user's inventory; empty stacks are ignored even when flagged new.
	/// </summary>
	public bool IsItemNew ()
	{
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		foreach (KeyValuePair<int, cItemInfo> data in user_info.mInventory) {
			if (data.Value.mCount > 0) {
				if (data.Value.IsNew)
					return true;
			}
		}
		return false;
	}

	public bool IsItemNew (int item_no)
	{
		if (mInventory.ContainsKey(item_no) == false)
			return false;

		if (mInventory[item_no].mCount <= 0)
			return false;

		return mInventory[item_no].IsNew;
	}

	/// <summary>
	/// Same rule as IsItemNew but limited to one group type.
	/// </summary>
	public bool IsItemNewByItemGroupType (cItemInfo.EItemGroupType type)
	{
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		foreach (KeyValuePair<int, cItemInfo> data in user_info.mInventory) {
			if (data.Value.ItemGroupType == type
			    && data.Value.mCount > 0
			    && data.Value.IsNew) {
				return true;
			}
		}
		return false;
	}

    #endregion

    #region 친구
    /**
	 * 친구 리스트를 가져옵니다.
	 * */
    public List<cFriendInfo> GetFriendList()
    {
        // Throws if readFriends has not yet created the dictionary; the returned list is a copy.
        List<cFriendInfo> ret = new List<cFriendInfo>();
        ret = LocalDefine.ToList<int, cFriendInfo>(friends);
        return ret;
    }

	/// <summary>
	/// Matches on the friend's user number by scanning values, because the dictionary keys are
	/// leader mercenary numbers.
	/// </summary>
	public bool IsMyFriend(int user_no)
	{
		foreach (KeyValuePair<int,cFriendInfo> data in friends) {
			if (data.Value.mUserNo == user_no)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The argument is the dictionary key (the leader mercenary number or the negative key given to
	/// leaderless friends), not a user number.
	/// </summary>
	public void RemoveFriend(int hero_no)
	{
		if(friends.ContainsKey(hero_no))
		{
			friends.Remove(hero_no);
		}
	}

    /**
	 * 패킷에서 친구 정보들을 파싱합니다.
	 * */
    public void readFriends(tResult res)
    {
        // Each call discards the previous friend list and rebuilds it entirely from the "friends"
        // array of the response.
        friends = new Dictionary<int, cFriendInfo>();
        JsonData friends_info = res.ResultJson["friends"];
        int length = friends_info.Count;
        for (int i = 0; i < length; i++)
        {
            JsonData friend = friends_info[i];

			int user_no = (int)friend ["user_no"];
			string nick_name = (string)friend ["nick_name"];
			string thumbnail = (string)friend ["thumbnail"];

			int hero_no = (int)friend ["hero_no"];
			int hero_info_no = (int)friend ["hero_info_no"];
			int level = (int)friend ["level"];
            int leaderMercenaryNo = (int)friend["leader_mercenary_no"];
            // A zero leader number is turned into -1 so the leader checks below and the key logic
            // at the end treat the friend as having no leader.
            if(leaderMercenaryNo == 0)
                leaderMercenaryNo = -1;
			// Defaults used when there is no leader: info number 1001, exp 0 and strengthen 0.
			// They still build a leader hero object below.
			int leaderMercenaryInfoNo = 1001;
			int leaderMercenaryExp	  = 0;
			int leaderMercenaryStrengthen = 0;

            int craderCostumeInfoNo = 0;
            if(friend.ContainKey("leader_costume_info_no")){
                craderCostumeInfoNo = (int)friend["leader_costume_info_no"];
            }

            // Leader details are read only when there is a leader and both fields are present;
            // strengthen is optional even then.
            if (leaderMercenaryNo > 0 && friend["leader_mercenary_info_no"] != null && friend["leader_mercenary_exp"] != null)
            {
				leaderMercenaryInfoNo = (int)friend["leader_mercenary_info_no"];
				leaderMercenaryExp = (int)friend["leader_mercenary_exp"];

				if (friend.ContainKey ("leader_mercenary_strengthen")) {
					leaderMercenaryStrengthen = (int)friend ["leader_mercenary_strengthen"];
				}
            }

			cFriendInfo friend_info = new cFriendInfo();
			friend_info.mNick = nick_name;
			friend_info.thumbnail = thumbnail;
			friend_info.mCurrentLordNo = hero_no;
            friend_info.LordInfo = new cLordInfo(hero_info_no, level);
			friend_info.setFriendUserNo (user_no);
			friend_info.mFriendType = cFriendInfo.EFriendType.MyFriend;
			int use_friend_left_sec = Util.ParseInt (friend ["use_friend_left_sec"]);
			friend_info.use_friend_left_sec = use_friend_left_sec;
			// Stores the current timestamp under a per-user prefs key each time this friend is
			// parsed.
			cCustomPrefs.SetInt (PlayerPrefsString.GetMyFriendUpdateTime (user_no), cTime.ToTimestamp (), true);

            // The leader is rebuilt locally from the parsed values and marked as a Friend hero, so
            // it is never in this user's own rosters.
            cHeroInfo leader = new cHeroInfo(leaderMercenaryNo, GameData.Instance.mHeros.GetHero(leaderMercenaryInfoNo));
            leader.HeroType = cHeroInfo.EHeroType.Friend;

			leader.LevelInfo.Exp = leaderMercenaryExp;

			leader.mLastConnectDt = (int)friend ["last_connect"];

            // HP is filled to MAX_HP after setting exp, so it follows the status as it stands at
            // this point.
            leader.status.HP = leader.status.MAX_HP;

            leader.UpgradeLevelInfo.mCurrStrengthenLevel = leaderMercenaryStrengthen;

			// Strengthen above the default maximum becomes limit-break count. Example: strengthen
			// 12 with a default maximum of 10 gives 2; 10 or less leaves it unchanged.
			if (leaderMercenaryStrengthen - leader.LevelInfo.DefaultMaxStrengthenLevel > 0) {
				leader.LevelInfo.LimitBreakCount = leaderMercenaryStrengthen - leader.LevelInfo.DefaultMaxStrengthenLevel;
			}

            if(craderCostumeInfoNo > 0){
                leader.SetCostumeWithStatus(craderCostumeInfoNo, 0);
            }
            friend_info.LeaderHero = leader;
            // Friends are keyed by leader mercenary number, not by user number. Dictionary.Add
            // throws on a repeated key, so friends without a leader take the keys -1, -2 and so on.
            int friendKey = leaderMercenaryNo;
            while (leaderMercenaryNo < 0 && friends.ContainsKey(friendKey))
                friendKey--;
            friends.Add(friendKey, friend_info);
        }
    }
    #endregion

    #region NetworkRecieve
    /// <summary>
    /// Every real hero becomes Active except those in Search or Hire status, which keep their
    /// status; the empty branch leaves them untouched.
    /// </summary>
    public void InitAllPartyHero()
	{
		foreach (KeyValuePair<int, cHeroInfo> data in mMercenaries) {
			cHeroInfo info = data.Value;

			if (info.hero_status == cHeroInfo.EHeroStatus.Search || info.hero_status == cHeroInfo.EHeroStatus.Hire) {
			}
			else{
				info.hero_status = cHeroInfo.EHeroStatus.Active;
			}
		}
	}

	/// <summary>
	/// Only Hire heroes change; every other status is left as is.
	/// </summary>
	public void ChangeStatusHireHeroToActive()
	{
		foreach (KeyValuePair<int, cHeroInfo> data in mMercenaries) {
			cHeroInfo info = data.Value;

			if (info.hero_status != cHeroInfo.EHeroStatus.Hire)
				continue;

			info.hero_status = cHeroInfo.EHeroStatus.Active;
		}
	}

	/// <summary>
	/// Asks each real hero's base status to recompute its buff; event and tutorial heroes are not
	/// included.
	/// </summary>
	public void UpdateHeroBuff()
	{
		foreach(KeyValuePair<int, cHeroInfo> data in this.mMercenaries)
		{
			cHeroInfo info = data.Value;
			info.status.BaseStatus.UpdateHeroBuff();
		}
	}
	#endregion
}

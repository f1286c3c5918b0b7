/*
 * Holds one hero's runtime data, used both by hero-management screens and by battle. The
 * constructor reads the hero's table row and skill rows. It builds the level, upgrade-level,
 * status, skill, additive and extra-time helpers, each given this hero, so they share its state;
 * Init later re-initialises them. Most status flags only ask the additive manager whether an
 * additive of a given class is present. Observers attach to an internal subject, and state
 * changes, ballista count, cast state and revives push notifications through it. Equipment and
 * costume changes add or subtract stats in the status object, so each add must be paired with a
 * matching remove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cHeroInfo
{
	#region Observer Member
	/// <summary>
	/// Subject that AddObserver, RemoveObserver and Notify forward to; every notification in this
	/// class goes through it.
	/// </summary>
	private cSubject mHeroSubject;
	#endregion
	public int hero_no;
	/// <summary>
	/// Table row for this hero; grade, name, battle type, tribe type, exp rates and icons are all
	/// read from here.
	/// </summary>
	public DataFormHero hero_data;
	/// <summary>
	/// Revive fills simulateReviveCallback in simulate cores with the deferred HP and effect work.
	/// A revive_type of 1 runs it at once and clears it; for other types it stays set for whoever
	/// invokes it later.
	/// </summary>
	public delegate void SimulateReviveCallback ();
	public SimulateReviveCallback simulateReviveCallback = null;
	/// <summary>
	/// Skill rows looked up once in the constructor by heroInfoNo; the skill exp helpers search it
	/// by slotNo, where slot number = array index + 1.
	/// </summary>
	private List<DataFormHeroSkill> hero_skill_data;
	/// <summary>
	/// Static, so one count is shared by every cHeroInfo instance.
	/// </summary>
	public static int AttackCount = 0;

	public bool isNewHero;
	
	public int mExploreResionNo;		// 영웅이 파견된 지역번호

	/// <summary>
	/// Equipment slots chosen by form.mType: 0 weapon, 1 armor, 2 accessory. Null means the slot is
	/// empty, and the icon getters then return a placeholder sprite name.
	/// </summary>
	private cEquipInfo mWeapon;
	private cEquipInfo mArmor;
	private cEquipInfo mAccessory;
	
	public string mNick;			// 영웅별칭
	public int mUserNo;			// user_no
	public int mLastConnectDt;			// 마지막 연결 시간
	public int remainUseDt;			// 남은 횟수
	
	private cHeroLevel mLevelInfo;
	private cHeroUpgradeLevel mUpgradeLevelInfo;
	
	public EHeroStatus hero_status;			// 영웅 상태 default = active
	/// <summary>
	/// Snapshot of position taken by SetOrigPostion. It is a separate Point2D, so later moves of
	/// position do not change it.
	/// </summary>
	private Point2D m_origPosition;	//초기내가 배정되어 있던 placement
	public Point2D position;			// 현재 내가 배정되어 있는 placement
	public cHeroStatus status;
	public cHeroSkillManager skillManager;

	/// <summary>
	/// The constructor fills mSkillLevel with four 1s, while mSkillExp is sized by
	/// HERO_SKILL_SLOT_MAX; index idx is the skill in slot idx + 1.
	/// </summary>
	public int[] mSkillLevel;				// LocalDefine.HERO_SKILL_SLOT_MAX
	public int[] mSkillExp;				// LocalDefine.HERO_SKILL_SLOT_MAX
	private int mTotalSkillPoint;
	private int mRemainSkillPoint;
	
	public int TargettingPoint;			// 타겟팅 시 체크하기 위한 점수
	
	public cHeroInfo DefencedHero;			// 현재 내가 막고 있는 대상
	
	private cHeroAdditiveManager mHeroAdditiveManager;
	
	private bool mCanNotRevive;				// 부활 불가   영웅별도 전투만 적용되므로 enemyInfo, UserInfo에서 처리?
	
	private cExtraTimeManager mExtraTimeManager;
	
	private EHeroType mHeroType;
	
	private bool mIsImpossibleAction;		// 해당 영웅이 할 수 있는 일 체크
	
	public bool IsBossStun { get; set; }
	public bool IsBossFury { get; set; }
	
	
	// 에너미냐?
	private bool isEnemy ;				
	
	private int mBallistaCount;			// 투석기 나머지 공격가능 횟수
	
	private bool mIsHideAndSeekTarget;		// 숨은 보물 찾기 이벤트에 대한 숨은 보물 체크
	
	// 보스 타입
	private EBossType boss_type;
	
	public enum EHeroState { Normal = 0 /*노말 대기*/, NormalQueue /*노말 대기 실행*/ , NormalAction /*노말 실행*/
		, SkillQueue /*스킬 실행*/, SkillAction /*스킬 대기 실행*/ , Cast /*캐스팅*/ , Dead /*사망*/};
	/// <summary>
	/// Only SetState writes PreState; assigning State directly leaves it unchanged.
	/// </summary>
	public EHeroState PreState = EHeroState.Normal;		// 이전 액션
	private EHeroState m_State = EHeroState.Normal;
	
	public bool Active = true;	// 전투 참여 가능 여부
	
	public bool IsBlockSkill = false;		// 스킬막기 유무
	public bool IsReserveSkill = false;		// 스킬예약상태 유무
	/// <summary>
	/// Set to true at the end of every completed Revive.
	/// </summary>
	public bool IsIgnoreDeadCount;			// 부활 시 DeadCount 무시

	/// <summary>
	/// Stays 0 until Init reads the "cast_probability" constant.
	/// </summary>
	private int mCastProbability = 0;		// 스킬 캐스팅 확률 주사위
	
	
	// 캐스트 레벨 (보호막 있는 만큼 HP가 차감되면 좀 더 강한 스킬을 쓰게 된다.)
	public enum ECastState {None = 0, Level1 = 1, Level2 = 2,  Level3 = 3   };
	/// <summary>
	/// Changed only through SetCastState, which notifies only when the value really changes.
	/// </summary>
	private ECastState mCastState = ECastState.None;

#region Costume
	private cHeroCostumeData mCostumeInfo;
#endregion
#region DamageMeter
	private cHeroDamageMeter mDamageMeter;
#endregion

	
	// 보스 타입
	public enum EBossType {None = 0, Normal = 1, /* 노말 보스 */ Boss = 2, /* 보스 */ HugeBoss = 3 /* 메인 보스 */ };

	// 영웅 타입
	public enum EHeroType { Normal = 0, Friend = 1, NPC = 2, SummonHero = 3 };

	
	// 영웅 기본 생성자
	public cHeroInfo(int heroNo, DataFormHero data)
	{
		mNick = string.Empty;
		
		hero_no = heroNo;
		hero_data = data;
		// Fetched once here; later changes to the skill table are not seen by the skill exp
		// methods.
		hero_skill_data = GameData.Instance.mHeroSkills.Gets(hero_data.heroInfoNo);
		m_origPosition = new Point2D(0, 0);
		position = new Point2D(0, 0);
		// Four entries, matching the four indices reset by SetDefaultSkillLevel.
		mSkillLevel = new int[]{1, 1, 1, 1};
		mSkillExp = new int[LocalDefine.HERO_SKILL_SLOT_MAX];
		
		// Worked out from the boss battle table first and from the hero row's bossType second; see
		// GetBossType.
		BossType = GetBossType( data);
		
		Active = true;
		
		// Every helper created from here on gets a reference to this hero, so all of them share
		// its fields.
		mExtraTimeManager = new cExtraTimeManager(this);
		
		mHeroSubject = new cSubject();
		mLevelInfo = new cHeroLevel(this);
		mUpgradeLevelInfo = new cHeroUpgradeLevel(this);
		status = new cHeroStatus(this);
		skillManager = new cHeroSkillManager(this);
		
		mHeroAdditiveManager = new cHeroAdditiveManager(this);

		mCostumeInfo = new cHeroCostumeData();
		
		mDamageMeter = new cHeroDamageMeter();
		
		HeroType = EHeroType.Normal;
		
		// -1 means no death time is recorded; UpdateAutoRevive acts only when this is >= 0.
		mDeadTime = -1f;
		
		// Must exist before AddLordCommandData, CheckLordCommandData or FinishLordCommandData run.
		mCommandDataList = new List<cCommandDataBase>();		
		
		// m_State is already Normal, so PreState also becomes Normal, and no death notification is
		// sent.
		SetState(EHeroState.Normal);
	}
	
	public void AddObserver(IObserver observer)
	{
		mHeroSubject.Attach(observer);
	}
	
	public void RemoveObserver(IObserver observer)
	{
		mHeroSubject.Deatch(observer);
	}

	public void Notify(cSubjectParam param)
	{
		mHeroSubject.Notify(param);
	}
	

	//////////////////////////////////////////////////
	// 영웅 정보
	//////////////////////////////////////////////////	
	
	public int hero_info_no
	{
		get
		{
			return hero_data.heroInfoNo;
		}
	}
	
	// 영웅 테이블에 나와 있는 참조 영웅 번호 (디스패치 시 자동 스킬 lord_hero)
	public int ReferenceheroInfoNo
	{
		get
		{
			return hero_data.ReferenceHeroInfoNo;
		}
	}
	
	public cEquipInfo getWeapon()
	{
		return mWeapon;
	}
	
	public cEquipInfo getArmor()
	{
		return mArmor;
	}
	
	public cEquipInfo GetAccessory()
	{
		return mAccessory;
	}
	
	public string getWeaponIcon()
	{
		// The weapon box sprite name stands in when no weapon is equipped.
		if (mWeapon == null)	return "cs_hero_detail_weapon_box";
		return mWeapon.getIcon();
	}
	
	public string getArmorIcon()
	{
		if (mArmor == null)	return "cs_hero_detail_armour_box";
		return mArmor.getIcon();
	}
	
	public string GetAccessoryIcon()
	{
		if (mAccessory == null)	return "cs_hero_detail_armour_box";
		return mAccessory.getIcon();
	}

	/// <summary>
	/// Returns progress inside the current level as a fraction. Both bounds come from
	/// GetHeroExpWithRate with the hero's levelUpExpRate. Example: bounds 100 for level 5 and 250
	/// for level 6 with exp 175 give (175 - 100) / (250 - 100) = 0.5. A hero that can no longer
	/// level up shows a full bar (1).
	/// </summary>
	public float getExpPer()
	{
		if (!LevelInfo.IsPossibleLevelUp)
			return 1f;
				
		int curr_level = LevelInfo.Level;
		float exp = LevelInfo.Exp;
		
		float baseCurrLevelExp = LocalDefine.GetHeroExpWithRate(curr_level, hero_data.levelUpExpRate);
		float baseNextLevelExp = LocalDefine.GetHeroExpWithRate(curr_level + 1, hero_data.levelUpExpRate);
		
		float currAccrueExp = exp - baseCurrLevelExp;
		float basenextAccrueExp = baseNextLevelExp - baseCurrLevelExp;
		
		return currAccrueExp / basenextAccrueExp;
	}
	/// <summary>
	/// Same fraction for upgrade (strengthen) exp, using the bounds stored in UpgradeLevelInfo. It
	/// returns 0 when no further upgrade is possible.
	/// </summary>
	public float getUpgradeExpValue()
	{
		if (!UpgradeLevelInfo.IsPossibleLevelUp)
			return 0;
				
		int curr_level = UpgradeLevelInfo.mCurrStrengthenLevel;
		float exp = UpgradeLevelInfo.mCurrStrengthenExp;
		
		float baseCurrLevelExp = UpgradeLevelInfo.mPreStrengthenExp;
		float baseNextLevelExp = UpgradeLevelInfo.mNextStrengthenExp;
		
		float currAccrueExp = exp - baseCurrLevelExp;
		float basenextAccrueExp = baseNextLevelExp - baseCurrLevelExp;
		
		return currAccrueExp / basenextAccrueExp;
	}
	/// <summary>
	/// Like getUpgradeExpValue, but measures the preview exp mPreNextStrengthenExp against the
	/// current level's bounds, so a bar can show the pending gain.
	/// </summary>
	public float getPreUpgradeExpValue()
	{
		if (!UpgradeLevelInfo.IsPossibleLevelUp)
		return 0;
				
		int curr_level = UpgradeLevelInfo.mCurrStrengthenLevel;
		float exp = UpgradeLevelInfo.mPreNextStrengthenExp;
			
		float baseCurrLevelExp = UpgradeLevelInfo.mPreStrengthenExp;
		float baseNextLevelExp = UpgradeLevelInfo.mNextStrengthenExp;
		
		float currAccrueExp = exp - baseCurrLevelExp;
		float basenextAccrueExp = baseNextLevelExp - baseCurrLevelExp;
		
		return currAccrueExp / basenextAccrueExp;
	}
	
	/// <summary>
	/// Preview progress after PreUpCnt pending upgrades. It returns 0 when nothing is pending and 1
	/// once the previewed level reaches MaxStrengthenLevel. For previewed level L the band runs
	/// from GetStrenthenExp(L - 1) to GetStrenthenExp(L), with the lower bound 0 at level 0.
	/// </summary>
	public float getPreUpgradeExpValueByLevUp()
	{
		if (UpgradeLevelInfo.PreUpCnt <= 0)
			return 0;
		
		if (UpgradeLevelInfo.GetPreNextStrengthenLevel() >= UpgradeLevelInfo.MaxStrengthenLevel)
			return 1;
						
		float exp = UpgradeLevelInfo.GetPreNextStrengthenExpByAbs(); 
		
		float baseCurrLevelExp = 0;
		if (UpgradeLevelInfo.GetPreNextStrengthenLevel() > 0)
			baseCurrLevelExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(UpgradeLevelInfo.GetPreNextStrengthenLevel() - 1, hero_data.strengthen_exp_rate, hero_data.grade); 
		float baseNextLevelExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(UpgradeLevelInfo.GetPreNextStrengthenLevel(), hero_data.strengthen_exp_rate, hero_data.grade); 
		
		float currAccrueExp = exp - baseCurrLevelExp;
		float basenextAccrueExp = baseNextLevelExp - baseCurrLevelExp;
		
		return currAccrueExp / basenextAccrueExp;
	}
	
	/// <summary>
	/// Fraction for a given strengthen level and exp, with the same band rule. Example: level 0,
	/// exp 30, and GetStrenthenExp(0) = 120 give (30 - 0) / (120 - 0) = 0.25.
	/// </summary>
	public float getSuccessUpgradeExpValue(int level, int exp)
	{
		float nextexp = exp;
		
		float baseCurrLevelExp = 0;
		if (level > 0)
			baseCurrLevelExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(level - 1, hero_data.strengthen_exp_rate, hero_data.grade); 
		float baseNextLevelExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(level, hero_data.strengthen_exp_rate, hero_data.grade); 
		
		float currAccrueExp = nextexp - baseCurrLevelExp;
		float basenextAccrueExp = baseNextLevelExp - baseCurrLevelExp;
		
		return currAccrueExp / basenextAccrueExp;
	}
	
	/// <summary>
	/// 스킬 exp %
	/// </summary>
	/// <param name="idx">Index.</param>
	public float GetSkillExpPer(int idx)
	{
		// Finds the skill row for slot idx + 1. The same lookup repeats in the next four methods,
		// and each returns its own default when no row matches.
		DataFormHeroSkill heroSkill = null;
		for (int i = 0; i < hero_skill_data.Count; i++)
		{
			if (hero_skill_data[i].slotNo == idx + 1)
			{
				heroSkill = hero_skill_data[i];
				break;
			}
		}
		
		if (heroSkill == null) return 0;
		
		float lv = mSkillExp[idx];
		float min;
		
		// At level 1 or below the band starts at 0; otherwise it starts at the exp needed for the
		// previous level. Example: need 100 for level 1 and 300 for level 2, level 2, exp 200
		// gives (200 - 100) / (300 - 100) = 0.5.
		if (mSkillLevel[idx] <= 1) min = 0;
		else min = GameData.Instance.mSkillUp.GetNeedExp(heroSkill.skillInfoNo, mSkillLevel[idx] - 1);
		
		float max = GameData.Instance.mSkillUp.GetNeedExp(heroSkill.skillInfoNo, mSkillLevel[idx]);
		
		// GetNeedExp returns -1 here; both bounds are then forced to 1.
		if (max == -1)
		{
			min = 1;
			max = 1;
		}
		
		float a = lv - min;
		float b = max - min;
		
		return a / b;
	}
	
	/// <summary>
	/// Exp earned inside the current skill level: stored exp minus the lower bound. With need 100
	/// at level 1, a level-2 skill holding 160 exp returns 60.
	/// </summary>
	public int GetSkillCurrPoint(int idx)
	{
		DataFormHeroSkill heroSkill = null;
		for (int i = 0; i < hero_skill_data.Count; i++)
		{
			if (hero_skill_data[i].slotNo == idx + 1)
			{
				heroSkill = hero_skill_data[i];
				break;
			}
		}
		
		if (heroSkill == null)
			return 0;
		
		int lv = mSkillExp[idx];
		int min;
		
		if (mSkillLevel[idx] <= 1)
			min = 0;
		else
			min = GameData.Instance.mSkillUp.GetNeedExp(heroSkill.skillInfoNo, mSkillLevel[idx] - 1);
		
		return lv - min;
	}
	
	/// <summary>
	/// Width of the current skill level's exp band. A max of 0 is replaced by min, giving a width
	/// of 0, and a negative width is clamped to 0.
	/// </summary>
	public int GetSkillNextPoint(int idx)
	{
		DataFormHeroSkill heroSkill = null;
		for (int i = 0; i < hero_skill_data.Count; i++)
		{
			if (hero_skill_data[i].slotNo == idx + 1)
			{
				heroSkill = hero_skill_data[i];
				break;
			}
		}
		
		if (heroSkill == null)
			return 0;
		
		int min;
		
		if (mSkillLevel[idx] <= 1)
			min = 0;
		else
			min = GameData.Instance.mSkillUp.GetNeedExp(heroSkill.skillInfoNo, mSkillLevel[idx] - 1);
		
		
		int max = GameData.Instance.mSkillUp.GetNeedExp(heroSkill.skillInfoNo, mSkillLevel[idx]);
		
		if (max == 0)
		{
			max = min;
		}
		
		int b = (max - min);
		if(b < 0)
			b = 0;
		
		return b;
	}
	
	/// <summary>
	/// Returns -1 when the hero has no skill in slot idx + 1; otherwise it returns the exp needed
	/// for the given level.
	/// </summary>
	public int GetNextSkillExp(int idx, int level)
	{
		DataFormHeroSkill heroSkill = null;
		for (int i = 0; i < hero_skill_data.Count; i++)
		{
			if (hero_skill_data[i].slotNo == idx + 1)
			{
				heroSkill = hero_skill_data[i];
				break;
			}
		}
		
		if (heroSkill == null)
			return -1;
		
		return GameData.Instance.mSkillUp.GetNeedExp(heroSkill.skillInfoNo, level);
	}
	/// <summary>
	/// Returns 0 when the slot has no skill row.
	/// </summary>
	public int GetMaxSkillExp(int idx)
	{
		DataFormHeroSkill heroSkill = null;
		for (int i = 0; i < hero_skill_data.Count; i++)
		{
			if (hero_skill_data[i].slotNo == idx + 1)
			{
				heroSkill = hero_skill_data[i];
				break;
			}
		}
		
		if (heroSkill == null)
			return 0;
		
		return GameData.Instance.mSkillUp.GetMaxExp(heroSkill.skillInfoNo);
	}
	
	/// <summary>
	/// Creates the helper lazily if it is null; the constructor normally creates it already.
	/// </summary>
	public cHeroLevel LevelInfo
	{
		get
		{
			if (mLevelInfo == null)
				mLevelInfo = new cHeroLevel(this);
			
			return mLevelInfo;
		}
	}
	
	public cHeroUpgradeLevel UpgradeLevelInfo
	{
		get
		{
			if (mUpgradeLevelInfo == null)
				mUpgradeLevelInfo = new cHeroUpgradeLevel(this);
			
			return mUpgradeLevelInfo;
		}
	}
	
	/// <summary>
	/// Active and Group have no label and yield an empty string.
	/// </summary>
	public static string GetHeroStatusText(EHeroStatus status)
	{
		switch(status)
		{
		case EHeroStatus.Posting:
			return DataString.Get("UI_LABEL_POSTING_LAND");
		case EHeroStatus.Hire:
			return DataString.Get("UI_LABEL_HIRE_SOLDIER");
		case EHeroStatus.Search:
			return DataString.Get("UI_LABEL_EXPLORE_DOING");
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Maps one-letter server codes A, S, P, H and G; any other string, including null, falls back
	/// to Active.
	/// </summary>
	public static EHeroStatus ParseHeroStatus(string status_str)
	{
		EHeroStatus status = EHeroStatus.Active;
		if (status_str == "A")
		{
			status = EHeroStatus.Active;
		}
		else if (status_str == "S")
		{
			status = EHeroStatus.Search;
		}
		else if (status_str == "P")
		{
			status = EHeroStatus.Posting;
		}
		else if (status_str == "H")
		{
			status = EHeroStatus.Hire;
		}
		else if (status_str == "G")
		{
			status = EHeroStatus.Group;
		}
			
		return status;
	}
	
	// 상태 코드 (대기 0, 탐험중 1, 파견중 2, 고용중 3)
	// 스탯 표시 순서 (HP, STR, DEF, DEX, INT)
	public enum EStatusLabelIndex { HP, STR, DEF, DEX, INT, CNT }

	public enum EHeroStatus { Active = 0 /* 대기 */, Search /* 탐험 */, Posting /* 파견 */ , Hire /* 고용 */, Group /* 편성 중 */};

	public bool IsExplore()
	{
		if (hero_status == EHeroStatus.Search)	return true;
		return false;
	}
	
	/// <summary>
	/// True for every status except Active, Group included.
	/// </summary>
	public bool IsNoneActive()
	{
		return hero_status != EHeroStatus.Active;
	}
	
	public DataHero.OnlyType OnlyType
	{
		get
		{
			return (DataHero.OnlyType)hero_data.only_type;
		}
	}
	
#region Position
	public void SetOrigPostion()
	{
		// Copies the coordinates into a new Point2D instead of sharing the position object.
		m_origPosition= new Point2D (position.x, position.y);
	}
	public Point2D OrigPosition
	{
		get
		{
			return m_origPosition;
		}
	}
#endregion
#region 스킬 포인트
	public int TotalSkillPoint
	{
		get
		{
			return mTotalSkillPoint;
		}
		set
		{
			mTotalSkillPoint= value;
		}
	}
	public int RemainSkillPoint
	{
		get
		{
			return mRemainSkillPoint;
		}
		set
		{
			mRemainSkillPoint = value;
		}
	}
#endregion
	
#region Team
	public cTeamInfo Team
	{
		get;
		set;
	}
#endregion	
	
#region ActorManager
	public cActorManager ActorManager
	{
		get
		{
			return cActorManager.Instance;
		}
	}
#endregion

	public cHeroAdditiveManager HeroAdditiveManager
	{
		get
		{
			return mHeroAdditiveManager;
		}
	}
	
	public cBattleType.EBattleType  BattleType
	{
		get
		{
			return (cBattleType.EBattleType)hero_data.battleType;
		}
	}
	
	public cBattleType.ETribeType TribeType
	{
		get
		{
			return (cBattleType.ETribeType)hero_data.tribeType;
		}
	}
	
#region 부활
	public bool CanNotRevive
	{
		get
		{
			// While a cAdditive357 is on the hero, revive is blocked whatever the stored flag
			// says; setting the flag to false cannot lift it.
			if (IsCanNotRevive) return true;
			return mCanNotRevive;
		}
		set
		{
			mCanNotRevive = value;
		}
	}
#endregion
	
#region 상태 정보 bool 확인 프로퍼티
	public bool IsDead
	{
		get
		{
			// Zero or negative HP counts as dead.
			return status.HP <= 0;
		}
	}
		
	public bool IsTired
	{
		get
		{
			// Compares the HP ratio as a float: 300 HP of 1000 max gives 0.3, which is then
			// checked against TiredValue.
			return ((float)status.HP / status.MAX_HP) <= LocalDefine.TiredValue;
		}
	}
	
	public bool IsPoison
	{
		get
		{
			return status.PoisonCount > 0;
		}
	}
	
	public bool IsBleed
	{
		get
		{
			return status.BleedCount > 0;
		}
	}
	
	public bool IsCanNotRevive
	{
		get
		{
			// Each of the following flags is true only while the additive manager holds an
			// additive of the named class; nothing else is checked.
			return mHeroAdditiveManager.GetAdditive<cAdditive357>() != null ? true : false;
		}
	}
	
	public bool IsParalyze
	{	
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive75>() != null;
		}
	}
	
	public bool IsFrozen
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive82>() != null;
		}
	}
	
	public bool IsBurn
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive80>() != null;
		}
	}

	public bool IsStun
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive81>() != null;
		}
	}
	
	public bool IsDisease
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive83>() != null;
		}
	}
	
	public bool IsCurse
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive79>() != null;
		}
	}

	public bool IsDaze
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive354>() != null;
		}
	}

	public bool IsNoSkillSpeedDebuff
	{
		get
		{
			if (mHeroAdditiveManager.GetAdditive<cAdditive333>() != null)
				return true;

			return false;
		}
	}
	
	public bool IsNoDebuff
	{
		get
		{
			// True when a cAdditive90 is present and passes IsCommandCheck(null), or when a
			// cAdditive142 or cAdditive144 is present and passes its IsCheck.
			cAdditive90 dis = mHeroAdditiveManager.GetAdditive<cAdditive90>();
			if (dis != null && dis.IsCommandCheck(null))
			{
				return true;
			}
			
			if (mHeroAdditiveManager.GetAdditive<cAdditive142>() != null)
			{
				cAdditive142 s = mHeroAdditiveManager.GetAdditive<cAdditive142>();
				if (s.IsCheck())
				{
					return true;
				}
			}
			if (mHeroAdditiveManager.GetAdditive<cAdditive144>() != null)
			{
				cAdditive144 s = mHeroAdditiveManager.GetAdditive<cAdditive144>();
				if (s.IsCheck())
				{
					return true;
				}
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Damage is first estimated by TempStatus.GetDamage for this attacker. Zero or less already
	/// counts as no damage; otherwise any of cAdditive90 to cAdditive94 blocks it.
	/// </summary>
	public bool IsNoDamage(cHeroInfo attacker)
	{
		long damage = status.TempStatus.GetDamage(attacker);
		if (damage <= 0) return true;
		
		if (mHeroAdditiveManager.GetAdditive<cAdditive90>() != null
			|| mHeroAdditiveManager.GetAdditive<cAdditive91>() != null
			|| mHeroAdditiveManager.GetAdditive<cAdditive92>() != null
			|| mHeroAdditiveManager.GetAdditive<cAdditive93>() != null
			|| mHeroAdditiveManager.GetAdditive<cAdditive94>() != null)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same test as IsNoDamage, except that cAdditive94 is not counted.
	/// </summary>
	public bool IsNoDamageByNormal(cHeroInfo attacker)
	{
		long damage = status.TempStatus.GetDamage(attacker);
		if (damage <= 0) return true;
		
		if (mHeroAdditiveManager.GetAdditive<cAdditive90>() != null
			|| mHeroAdditiveManager.GetAdditive<cAdditive91>() != null
			|| mHeroAdditiveManager.GetAdditive<cAdditive92>() != null
			|| mHeroAdditiveManager.GetAdditive<cAdditive93>() != null)
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsCanNotAction
	{
		get
		{
			// IsCanNotSkill below uses the same conditions plus IsSilence.
			return IsStun || IsFrozen || IsParalyze || IsBossStun || IsExile || IsDaze;
		}
	}

	public bool IsCanNotSkill
	{
		get
		{
			return IsStun || IsFrozen || IsParalyze || IsSilence || IsBossStun || IsExile || IsDaze;
		}
	}

	public bool IsSight
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive76>() != null;
		}
	}
	
	public bool IsSilence
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive77>() != null;
		}
	}
	
	public bool IsExile
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive219>() != null;
		}
	}
	
	public bool IsCanNotHeal
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive362>() != null;
		}
	}
	
	public bool IsSoonDie
	{
		get
		{
			return mHeroAdditiveManager.GetAdditive<cAdditive78>() != null;
		}
	}
	
	public bool IsLeader
	{
		get
		{
			// Enemies are matched by reference against their team's leader, and an enemy without a
			// team is never leader. The player's heroes are matched by hero_no against the guild
			// struggle attack party leader in that mode, or against the current placement group's
			// leader otherwise.
			if (IsEnemy)
			{
				if (Team == null)
				{
					return false;
				}
				return Team.LeaderHero == this;
			}
			else
			{
				if (GlobalData.Instance.CoreType == ECoreType.GuildStruggle)
					return cGuildStruggleManager.Instance.MyAttackParty.LeaderHeroNo == hero_no;
				else
					return cPlacementGroupManager.Instance.getCurrentLeaderHeroNo() == hero_no;
			}
		}
	}
#endregion

	public cExtraTimeManager ExtraTimeManager
	{
		get
		{
			return mExtraTimeManager;
		}
	}
#region 판타지 성역가이드라인
	public EHeroType HeroType
	{

		get
		{
			return mHeroType;
		}
		set
		{
			mHeroType = value;
		}
	}
	
	public bool IsFriend
	{
		get
		{
			return HeroType == EHeroType.Friend;
		}
	}
	
	// NPC
	public bool IsNPC
	{
		get
		{
			return HeroType == EHeroType.NPC;
		}
	}
	
	public bool IsImpossibleAction
	{
		get
		{
			return mIsImpossibleAction;
		}
		set
		{
			mIsImpossibleAction = value;
		}
	}
	
	// 강림한 영웅 여부
	public bool IsSummonHero
	{
		get
		{
			return HeroType == EHeroType.SummonHero;
		}
	}
#endregion	
	
#region 적 여부
	public bool IsEnemy
	{
		get
		{
			return isEnemy;
		}
		set
		{
			isEnemy = value;
		}
	}
#endregion
#region 투석기 추가
	public bool IsBallista
	{
		get
		{
			// Any enemy of type NPC counts as a ballista.
			return IsEnemy && HeroType == EHeroType.NPC;
		}
	}
	
	// 투석기가 공격할 수 있는 잔여 횟수
	public int BallistaCount
	{
		get
		{
			return mBallistaCount;
		}
		set
		{
			mBallistaCount = value;
			// Notifies on every assignment, even when the value does not change.
			Notify(new cBallistaCountChangeParam().Set(this, mBallistaCount));
		}
	}	
#endregion
	
#region 숨은 보물 찾기 추가
	public bool IsHideAndSeekTarget // 숨은보물 찾기 이벤트
	{
		get
		{
			return mIsHideAndSeekTarget;
		}
		set
		{
			mIsHideAndSeekTarget = value;
		}
	}
#endregion
	
	public EBossType BossType
	{
		get
		{
			return boss_type;
		}
		set
		{
			boss_type = value;
		}
	}
	
#region State
	public EHeroState State
	{
		get
		{
			return m_State;
		}
		set
		{
			m_State = value;
		}
	}
#endregion
#region 전투 설정
	public cBattleCoreBase Core
	{
		get
		{
			// Null when no battle controller exists; SetFirstCommandState checks this before using
			// it.
			if (GlobalData.Instance.BattleController == null) return null;
			return GlobalData.Instance.BattleController.Core;
		}
	}
#endregion
#region GetterFunction
	/// <summary>
	/// A null row yields Normal. When the boss battle table has an entry for this heroInfoNo,
	/// appear zone 1 gives Boss and any other zone gives HugeBoss. Without an entry, the row's own
	/// bossType is used.
	/// </summary>
	public static EBossType GetBossType(DataFormHero data)
	{
		if (data == null) return EBossType.Normal;
		EBossType type;
		DataFormBossBattleInfo boss_battle_info = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(data.heroInfoNo);
		if (boss_battle_info == null)
			type = (EBossType)data.bossType;
		else if (boss_battle_info.boss_appear_zone == 1)
			type = EBossType.Boss;
		else
			type = EBossType.HugeBoss;
		
		return type;
	}
#endregion
#region 기본 함수
	
	public void Update()
	{
		status.Update();
	}
	
	public void UpdateHeroStatusForSimulate(float fDeltaTime, float fDeltaTime2) 
	{ 
		// Skips the update when status is null.
		if(status != null)
			status.UpdateHeroStatusForSimulate(fDeltaTime, fDeltaTime2);
	}
	
	public void Init()
	{
		// 스테이터스 초기화
		status.Init();
		skillManager.Init();
		mHeroAdditiveManager.Init();
		// The extra-time manager is rebuilt, not only reset, so its contents reflect the hero as
		// it is at Init.
		mExtraTimeManager.Build();
		
		// State and PreState become Normal together with the reset helpers.
		SetState(EHeroState.Normal);
		mCastProbability = cDataUtil.GetConstant("cast_probability"); 
		
		IsBlockSkill = false;
		IsReserveSkill = false;
	}
	
	
	/// <summary>
	/// Records the previous state before switching. Entering Dead sends cHeroDead on every call,
	/// even if the hero was already dead.
	/// </summary>
	public void SetState(EHeroState state)
	{
		PreState = State;
		State = state;
		if (State == EHeroState.Dead)
			Notify(new cHeroDead());
	}
	
	public void SetFirstCommandState()
	{
		if (Core == null || Core.BattleCommandManager == null)
			return;
		// Assigns State directly, so PreState is not updated and no notification is sent.
		State = Core.BattleCommandManager.GetFirstCommandState(this);
	}
	
	public int GetFocusTargetScore(cHeroInfo target)
	{
		// Returns 0 for every target.
		return 0;
	}
	
	public void DoDamageWithAttacker(cHeroInfo attacker, long damage, bool evasion, bool critical)
	{
		// HP changes only on a hit; the damage is negated because ChangeHP takes a delta. An
		// evaded hit plays the evade animation and HUD only outside simulate and balance-test
		// cores.
		if (!evasion)
		{
			if (attacker == null)
				status.ChangeHP(-damage, true, critical);
			else
				status.ChangeHPWithAttacker(attacker, -damage, true, critical);
		}		
		else
		{
			if (!GlobalData.Instance.IsSimulateBattle
				&& GlobalData.Instance.CoreType != ECoreType.BalaceTest)
			{
				cActor actor = ActorManager.GetActor(this);
				actor.Evade(false);
				status.MakeHudForEvade(evasion);
			}
		}
		
		// Simulated battles get no visuals from here on.
		if (GlobalData.Instance.IsSimulateBattle)
			return;
		
		// A zero-damage hit with a known attacker shows an additive popup when the damage type is
		// not Common, so blocked or immune hits become visible.
		if (damage == 0)
		{
			if (!evasion && GlobalData.Instance.CoreType != ECoreType.BalaceTest)
			{
				if (attacker != null)
				{
					cDamageInfo.EType damage_type = status.TempStatus.GetDamageType(attacker);
					if (damage_type != cDamageInfo.EType.Common)
					{
						cUIAdditiveUI ui_additive_ui = cUIAdditiveUI.Make();
						ui_additive_ui.SetData(this, damage_type);
						ui_additive_ui.Run();
					}
				}
			}
		}
		else if (damage > 0)
		{
			cActor actor = cActorManager.Instance.GetActor(this);
			if (actor != null)
			{
				actor.SetDamage();
				if (critical) actor.MakeCriticalHitEffect();
			}
		}
	}
	
	public void DoDamage(long damage, bool evasion, bool critical)
	{
		// With no attacker, ChangeHP is used instead of ChangeHPWithAttacker, and no damage-type
		// popup can appear.
		DoDamageWithAttacker(null, damage, evasion, critical);
	}
	
	public void SetDead()
	{
		//그 당시의 상태를 기억해두어 나중에 부활할 때 돌아올수 있도록 해야한다.
		status.ChangeHP(long.MinValue, false, false);
	}
	/// <summary>
	/// Converts a ratio of max HP to an absolute value, truncated: MAX_HP 1000 and ratio 0.35 give
	/// 350. Simulated battles then mark the hero WillDead.
	/// </summary>
	public static void Revive(cHeroInfo hero, float hp_ratio = 1f, int revive_type = 0, bool makeHud = true, bool show_effect = true)
	{
		if (hero == null) return;
		hero.Revive((int)(hero.status.MAX_HP * hp_ratio), revive_type, makeHud, show_effect);
		if (GlobalData.Instance.IsSimulateBattle)
		{
			hero.status.TempStatus.WillDead = true;
		}
	}
	// REVIVE_PASSIVE_CONDITION
	public void Revive(int reviveHP, int revive_type, bool makeHud = true, bool show_effect = true)
	{
		// revive_type 2 ignores CanNotRevive and later skips the core's Revive additive condition.
		if (CanNotRevive && revive_type != 2) return;
		
		// A full-HP request is remembered so the hero gets exactly MAX_HP. Otherwise HP is capped:
		// 1000 max with 350 requested gives 350.
		bool is_full_hp = reviveHP == status.MAX_HP;
		
		cBattleCoreBase core = Core;
		
		//대사는 재생하지 않고 읽어주기만한다.
		bool readOnly = true;
		// Without a core, readOnly stays true. With one, it is true only at EndGame, and the core
		// is flagged as reviving until the sequence ends.
		if (core != null)
		{
			readOnly = core.BattleState == cBattleCoreBase.EState.EndGame;
			core.IsRevive = true;
		}
		
		float v = 1f;
		
		// Cancels any pending auto-revive timer.
		SetDeadTime(-1);
		
		// 부활 수치와 관계된 것
		if (GlobalData.Instance.IsSimulateCore())
		{
			// HP 감소된 상태로 조건 로직 실행하므로 뒤로 뺀다.
			simulateReviveCallback = delegate() {
				status.HP = 0;
				SetState(EHeroState.Normal);
				
				cHeroInfo revive_hero = this;
				if (core != null)
				{
					// Leader skills, talents, combo passives, mission, passive skills and
					// equipment additives are applied again in this order, because they were lost
					// when the hero died.
					ReviveLeaderSkill(revive_hero, revive_type);
					ReviveTalent(revive_hero, revive_type);
					ReviveComboSkill(revive_hero, revive_type);
					ReviveMission(revive_hero, revive_type);
					RevivePassiveSkill(revive_hero, revive_type);
					setEquipAdditive();
					if (revive_type != 2)
					{
						// 추가 CoreDestroy
						core.AdditiveManager.Run(cAdditiveManager.ECondition.Revive, this);
					}
				}
				// v is fixed at 1, so hp is MAX_HP and remainHP is the lesser of the request and
				// max HP.
				int hp = (int)(status.MAX_HP * v);
				int remainHP = is_full_hp ? hp : Mathf.Min(reviveHP, hp);
				status.SetHP(remainHP, false);
				IsIgnoreDeadCount = true;
				Notify(new cHeroRevive());
			};
			if (revive_type == 1)
			{
				// 자동 부활은 Callback 강제 실행
				if (simulateReviveCallback != null)
				{
					simulateReviveCallback();
				}
					
				simulateReviveCallback = null;
			}
			
			// A simulated battle stops here without touching the actor. IsRevive is cleared
			// because the actor callback that would clear it never runs.
			if (GlobalData.Instance.IsSimulateBattle)
			{
				status.TempStatus.WillDead = true;
				if (core != null)
					core.IsRevive = false;
				//시뮬레이션이라면 부활하지 않고 곧바로 종료
				return;
			}
		}
		
		// Turns off UI value updates while the revive animation plays; the callback turns them
		// back on.
		cActor actor = ActorManager.GetActor(this);
		if (actor.ActorUI != null)
		{
			actor.ActorUI.IsUpdateValue = false;
		}
		
		// Runs when the actor's revive animation finishes. Outside simulate cores it applies the
		// same steps as the deferred callback and sets HP with makeHud. In a simulate core the HP
		// work belongs to simulateReviveCallback, so only the HUD is shown here.
		actor.Revive(readOnly, delegate() {
			cHeroInfo revive_hero = this;
			if (!GlobalData.Instance.IsSimulateCore())
			{
				status.HP = 0;
				SetState(EHeroState.Normal);
				if (core != null)
				{
					ReviveLeaderSkill(revive_hero, revive_type);
					ReviveTalent(revive_hero, revive_type);
					ReviveComboSkill(revive_hero, revive_type);
					ReviveMission(revive_hero, revive_type);
					RevivePassiveSkill(revive_hero, revive_type);
					setEquipAdditive();
					if (revive_type != 2)
					{
						// 추가 CoreDestroy
						core.AdditiveManager.Run(cAdditiveManager.ECondition.Revive, this);
					}
				}
				
				int hp = (int)(status.MAX_HP * v);
				int remainHP = is_full_hp ? hp : Mathf.Min(reviveHP, hp);
				status.SetHP(remainHP, makeHud);
			}
			else
			{
				int hp = (int)(status.MAX_HP * v);
				int remainHP = is_full_hp ? hp : Mathf.Min(reviveHP, hp);
				status.MakeHud(remainHP);
			}
			
			if (show_effect)
			{
				// Takes the "revival" effect from the object pool, attaches it under FreezeBottom
				// and resets its local transform so it sits at the actor's feet.
				GameObject effectObj = cObjectPoolManager.Instance.Get("revival", -1, true);
				effectObj.transform.parent = actor.FreezeBottom;
				effectObj.transform.localPosition = Vector3.zero;
				effectObj.transform.localEulerAngles = Vector3.zero;
				effectObj.transform.localScale = Vector3.one;
				effectObj.SetActive(true);
				cEffectManager.SetEffectScale(effectObj);
			}
		
			if (actor.ActorUI != null)
			{
				actor.ActorUI.IsUpdateValue = true;
			}

			cUIAdditiveUI ui_additive_ui = cUIAdditiveUI.Make();
			ui_additive_ui.SetData(this, cDamageInfo.EType.Revive);
			ui_additive_ui.Run();
			
			if (core != null)
			{
				// Puts the hero's icon back in the selector and ends the core's revive flag.
				core.BattleController.HeroSelector.ReattachIcon(revive_hero);
				core.IsRevive = false;
			}
			IsIgnoreDeadCount = true;
			
			Notify(new cHeroRevive());
		});
	}
	
	/// <summary>
	/// In guild struggle and its replay, enemy heroes only, the space's penalty percent is turned
	/// into a rate and subtracted from five status rates. A penalty of 15 gives 0.15 off each rate.
	/// </summary>
	private void ReviveCheckPenalty()
	{
		switch(GlobalData.Instance.CoreType)
		{
		case ECoreType.GuildStruggle:
			if (!IsEnemy)
				return;

			DataFormGuildCastleSpaceInfo f_data = cGuildStruggleManager.Instance.CurrCastleSpace;
			tGuildStruggleSpaceSearch.tCastleSpaceData d_data = cGuildStruggleManager.Instance.SpaceSearch.GetCastleSpaceData(f_data.space_num);
			if (d_data != null)
			{
				float p = (float)(d_data.penalty_percent * 0.01f);
				status.CustomStatus.PHYSICS_ATTACK_RATE -= p;
				status.CustomStatus.SKILL_ATTACK_RATE -= p;
				status.CustomStatus.PHYSICS_DEF_RATE -= p;
				status.CustomStatus.MAGIC_DEF_RATE -= p;
				status.CustomStatus.HP_RATE -= p;
			}
			break;
		case ECoreType.GuildStruggleReplay:
			if (!IsEnemy)
				return;
			
			if (Core != null && Core is cBattleCoreGuildStruggleReplay)
			{
				cBattleCoreGuildStruggleReplay core = Core as cBattleCoreGuildStruggleReplay;
				float penalty_percent = (core.PenaltyPercent * 0.01f);
				status.CustomStatus.PHYSICS_ATTACK_RATE -= penalty_percent;
				status.CustomStatus.SKILL_ATTACK_RATE -= penalty_percent;
				status.CustomStatus.PHYSICS_DEF_RATE -= penalty_percent;
				status.CustomStatus.MAGIC_DEF_RATE -= penalty_percent;
				status.CustomStatus.HP_RATE -= penalty_percent;
			}
			break;
		}
	}
	
	/// <summary>
	/// Applies each leader skill of the team's leader to the revived hero, with the leader as
	/// caster.
	/// </summary>
	private void ReviveLeaderSkill(cHeroInfo revive_hero, int revive_type)
	{
		if (Team != null)
		{
			cHeroInfo lord_hero = Team.LeaderHero;
			if (lord_hero != null)
			{
				List<cHeroSkill> leader_skill_list = lord_hero.skillManager.GetLeaderSkills();
				
				for (int sk = 0; sk < leader_skill_list.Count; sk++)
				{
					cHeroSkill leader_skill = leader_skill_list[sk];
					Core.AddAdditiveTargetWithSkill(lord_hero, lord_hero.IsEnemy, revive_hero, leader_skill, revive_type);
				}
			}
		}
	}
	
	private void ReviveTalent(cHeroInfo revive_hero, int revive_type)
	{
		List<cTalent> talent_list = null;
		
		// Talents come from the core's enemy list for enemies, from the core's attacker list in
		// simulate cores, and otherwise from the user's current talent section.
		if (revive_hero.IsEnemy)
		{
			talent_list = Core.EnemyTalentList;
		}
		else if (GlobalData.Instance.IsSimulateCore())
		{
			talent_list = Core.AttackerTalentList;
		}
		else
		{
			talent_list = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList.GetAllTalentList();
		}
		
		if (talent_list != null)
		{
			cTalent talent = null;
			for (int tl = 0; tl < talent_list.Count; tl++)
			{
				talent = talent_list[tl];
				Core.AddAdditiveWithTalent(revive_hero.IsEnemy, talent, revive_hero, revive_type);
			}
		}
	}
	
	private void ReviveComboSkill(cHeroInfo revive_hero, int revive_type)
	{
		// Friend heroes get no combo skills.
		if (Core == null) return;
		if (revive_hero.IsFriend) return;
		
		List<cComboSkill> combo_skill_list;
		
		if (revive_hero.IsEnemy)
		{
			combo_skill_list = Core.EnemyComboskillList.GetPassiveSkillList();
		}
		else
		{
			combo_skill_list = Core.UserComboskillList.GetPassiveSkillList();
		}
		
		for (int cs = 0; cs < combo_skill_list.Count; cs++)
		{
			// Each non-Active combo skill is wrapped in a temporary passive cHeroSkill, built from
			// its first skill info number, and applied with no caster.
			if (combo_skill_list[cs].SkillType != cBattleSkill.EType.Active)
			{
				cHeroSkill con_sk = new cHeroSkill(combo_skill_list[cs].GetSkillInfoNo(0), -1, -1, -1, cHeroSkill.EType.PassiveSkill);
				Core.AddAdditiveTargetWithSkill(null, revive_hero.IsEnemy, revive_hero, con_sk, revive_type);
			}
		}
	}

	/// <summary>
	/// Has no body, so the mission step adds nothing to the revive sequence.
	/// </summary>
	private void ReviveMission(cHeroInfo revive_hero, int revive_type)
	{
	}
	
	/// <summary>
	/// Works in three passes. The passives of each other living teammate are applied to the revived
	/// hero. Then each passive of the revived hero is applied to every other living teammate, with
	/// a trailing false argument, and finally to itself. The revived hero is skipped by reference
	/// wherever it appears in the alive list.
	/// </summary>
	private void RevivePassiveSkill(cHeroInfo revive_hero, int revive_type)
	{
		List<cHeroSkill> list;

		List<cHeroInfo> hero_list = revive_hero.Team.GetHeroListWithAlive();
		for (int i = 0; i < hero_list.Count; i++)
		{
		    if (revive_hero == hero_list[i])
			    continue;
			
			list = hero_list[i].skillManager.GetPassiveSkills();
			for (int sk = 0; sk < list.Count; sk++)
			{
				cHeroSkill skill = list[sk];
				Core.AddAdditiveTargetWithSkill(hero_list[i], hero_list[i].isEnemy, revive_hero, skill, revive_type);
			}
		}
		
		list = revive_hero.skillManager.GetPassiveSkills();
		for (int sk = 0; sk < list.Count; sk++)
		{
			cHeroSkill skill = list[sk];
			for (int i = 0; i < hero_list.Count; i++)
			{
			    if (revive_hero == hero_list[i])
				    continue;
				
				Core.AddAdditiveTargetWithSkill(revive_hero, revive_hero.isEnemy, hero_list[i], skill, revive_type, false);
			}
			
			Core.AddAdditiveTargetWithSkill(revive_hero, revive_hero.isEnemy, revive_hero, skill, revive_type);
		}
	}
	
	public void ChangeAvatar(string name)
	{
	}
	
	public void RestoreAvatar()
	{
	}
	
	/// <summary>
	/// Reserves the skill through the battle controller's skill manager instead of casting it at
	/// once.
	/// </summary>
	public void UseSkill(cHeroSkill skill)
	{
		Core.BattleController.SkillManager.ReserveSkill(this, skill);
	}
	
	public void CancelSkill(bool isCancelByTeam)
	{
		Core.BattleController.SkillManager.CancelReserve(new cSkillReserveCancel(this, isCancelByTeam));
	}
	
	public void AutoSkill()
	{
		// Does nothing when the skill manager has no auto skill.
		cHeroSkill skill = skillManager.GetAutoSkill();
		if (skill == null) return; 
		UseSkill(skill);
	}
	
	private bool IsAlreadyReserved()
	{
		// Asks whether the skill manager has a reserved skill for the side given by !IsEnemy.
		return Core.BattleController.SkillManager.IsReservedSkill(!IsEnemy);
	}
#endregion
#region 아이템 관련 Item
	public void ChangeStrengthenEquipStatus(cEquipInfo equip, int preEnchantCount )
	{
		
		// A copy with the previous enchant count removes the old stat contribution, then the
		// current item adds its new one. The slot keeps the same object.
		if (equip == null) return;

		removeEquipStatus(new cEquipInfo(equip.mEquipNo, equip.form, preEnchantCount, equip.mBonusEnchantPoint, equip.mSocketAddedCount,
			equip.mSocketItemCnt, equip.mSocketItemInfoNo, equip.nEmperorSocketAddeddCount, equip.nEmperorSocketCnt,
			equip.nEmperorSocketItemInfoNo, equip.ExtraAddtiveInfoNo, true));
		
		setEquipStatus(equip);
	}
    
	public bool RemoveEquip(cEquipInfo equip)
    {
        if (equip==null) return false;

        // Stats are subtracted first. A form type other than 0, 1 or 2 leaves every slot as it
        // was, and the method still returns true.
        removeEquipStatus(equip);

        switch (equip.form.mType)
        {
            case 0:
                mWeapon = null;
                break;
            case 1:
                mArmor = null;
                break;
            case 2:
                mAccessory = null;
                break;
        }

        return true;
    }

	/// <summary>
	/// Returns -5 for a null item and 0 otherwise. The old item's stats are removed before the slot
	/// is replaced, and for an unknown form type the stats are added without filling a slot.
	/// </summary>
	public int addEquip(cEquipInfo equip)
	{
		if (equip==null)	return -5;

		switch(equip.form.mType)
		{
		case 0:
			removeEquipStatus(mWeapon);
			mWeapon = equip;
			break;
		case 1:
			removeEquipStatus(mArmor);
			mArmor = equip;
			break;
		case 2:
			removeEquipStatus(mAccessory);
			mAccessory = equip;
			break;
		}
		
		setEquipStatus(equip);
		
		return 0;
	}
	
	// 조합해야 하는 경우 인터페이스
	public int addEquip(int equip_no, int equip_info_no, int equip_enchant_cnt, int equip_bonus_point, int socketAddCount,int socketCount, int[] socket_item_info_no, int added_emperor_socket_cnt, int emperor_socket_cnt, int[] emperor_socket_item_info_no, int[] extra_additive_info_no)
	{
		// Returns -3 when equip_no is 0 and -1 when the equip table has no row; otherwise it
		// returns what the object overload returns.
		if (equip_no == 0)	return -3;
		
		cUserInfo user_data = GlobalData.Instance.UserInfo;

		DataFormEquip data = GameData.Instance.mEquip.Get(equip_info_no);
		if (data == null)	return -1;

		return addEquip(new cEquipInfo(equip_no, data, equip_enchant_cnt, equip_bonus_point, socketAddCount, socketCount, socket_item_info_no,added_emperor_socket_cnt,emperor_socket_cnt,emperor_socket_item_info_no, extra_additive_info_no, true));
	}
	
	private void removeEquipStatus(cEquipInfo equip)
	{
		if (equip == null)	return;
		
		// Adds the negated stats, which undoes an earlier setEquipStatus for the same values.
		status.EquipStatus.addStatus(-equip.STR, -equip.DEF, -equip.HP, -equip.DEX, -equip.INT);
	}

	private void setEquipStatus(cEquipInfo equip)
	{
		if (equip == null)	return;
		
		status.EquipStatus.addStatus(equip.STR, equip.DEF, equip.HP, equip.DEX, equip.INT);
	}
	
	public void setEquipUpdateSTR(cEquipInfo equip)
	{
		if (equip == null)	return;
		
		status.EquipStatus.UpdateSTR(equip.STR);
	}
	
	public void setEquipUpdateDEF(cEquipInfo equip)
	{
		if (equip == null)	return;
		
		status.EquipStatus.UpdateDEF(equip.DEF);
	}
	
	/// <summary>
	/// Re-adds the additives of all three slots; Revive calls it to restore equipment effects.
	/// </summary>
	public void setEquipAdditive()
	{
		setEquipAdditive(mWeapon);
		setEquipAdditive(mArmor);
		setEquipAdditive(mAccessory);
	}
	
	private void setEquipAdditive(cEquipInfo equip)
	{
		if (equip == null)	return;
		
		// Adds the form's first three additive ids, then those of every filled socket and emperor
		// socket item, then the extra additives. Zero ids and ids with no table row are skipped,
		// and each additive is built for this hero.
		for (int i = 0; i < 3; i++)
		{
			DataFormAdditiveInfo equip_add_data = GameData.Instance.mAdditiveInfo.Get(equip.form.additive_info_no[i]);
			if (equip_add_data == null)	continue;
			
			HeroAdditiveManager.Add(cAdditiveFactory.GetAdditive(equip_add_data.additive_info_no, equip_add_data.chance, equip_add_data.rate, equip_add_data.value, equip_add_data.turn, null, this), null);
		}
		
		for (int i = 0; i < equip.mSocketItemCnt; i++)
		{
			if (equip.mSocketItemInfoNo[i] == 0)	continue;
			
			DataFormItem socket_item_readonly_data = GameData.Instance.mItems.Get(equip.mSocketItemInfoNo[i]);
			
			if (socket_item_readonly_data != null)
			{
				for (int j = 0; j < 3; j++)
				{
					DataFormAdditiveInfo socket_add_data = GameData.Instance.mAdditiveInfo.Get(socket_item_readonly_data.additive_info_no[j]);
					if (socket_add_data == null)	continue;
					
					HeroAdditiveManager.Add(cAdditiveFactory.GetAdditive(socket_add_data.additive_info_no, socket_add_data.chance, socket_add_data.rate, socket_add_data.value, socket_add_data.turn, null, this), null);
				}
			}
		}

		for (int i = 0; i < equip.nEmperorSocketCnt; i++)
		{
			if (equip.nEmperorSocketItemInfoNo[i] == 0)	continue;

			DataFormItem socket_item_readonly_data = GameData.Instance.mItems.Get(equip.nEmperorSocketItemInfoNo[i]);

			if (socket_item_readonly_data != null)
			{
				for (int j = 0; j < 3; j++)
				{
					DataFormAdditiveInfo socket_add_data = GameData.Instance.mAdditiveInfo.Get(socket_item_readonly_data.additive_info_no[j]);
					if (socket_add_data == null)	continue;

					HeroAdditiveManager.Add(cAdditiveFactory.GetAdditive(socket_add_data.additive_info_no, socket_add_data.chance, socket_add_data.rate, socket_add_data.value, socket_add_data.turn, null, this), null);
				}
			}
		}
		
		for ( int i = 0; i < equip.ExtraAddtiveInfoNo.Length; i++)
		{
			if (equip.ExtraAddtiveInfoNo[i] == 0)	continue;
			
			DataFormAdditiveInfo extra_add_data = GameData.Instance.mAdditiveInfo.Get(equip.ExtraAddtiveInfoNo[i]);
			if (extra_add_data == null) continue;
			
			HeroAdditiveManager.Add(cAdditiveFactory.GetAdditive(extra_add_data.additive_info_no, extra_add_data.chance, extra_add_data.rate, extra_add_data.value, extra_add_data.turn, null, this), null);
		}
		
	}
#endregion
#region 리더 스킬
	public DataFormSkill GetLeaderSkill()
	{
		// Reads the skill rows again from the table and returns the first skill of Leader type, or
		// null when there is none.
		List<DataFormHeroSkill> heroskills = GameData.Instance.mHeroSkills.Gets(hero_info_no);
		DataSkill dataskills = GameData.Instance.mSkills;
		for (int j = 0; j < heroskills.Count; j++)
		{
			DataFormSkill skill = dataskills.Get(heroskills[j].skillInfoNo);
			if (skill.type == (int)cBattleSkill.EType.Leader)
			{
				return skill;
			}
		}
		return null;
	}
#endregion
#region 캐스팅
	public int CastProbability
	{
		get
		{
			return mCastProbability;
		}
		set
		{
			mCastProbability = value;
		}
	}
	
	// 캐스트 레벨 (보호막 있는 만큼 HP가 차감되면 좀 더 강한 스킬을 쓰게 된다.)
	public ECastState CastState
	{
		get {
			return mCastState;
		}
	}
	
	public void SetCastState(ECastState cast_state)
	{
		// Skips the notification when the state does not change.
		if (mCastState == cast_state)
			return;
		
		mCastState = cast_state;
		Notify(new cHeroCastState(mCastState));
	}

#endregion

#region Costume
	public cHeroCostumeData CostumeInfo
	{
		get
		{
			return mCostumeInfo;
		}
	}
	
	public void SetCostume(int costume_no)
	{
		// Only an owned costume is applied; it is marked as used by this hero and as equipped
		// before its stats are added. When the costume is not found, nothing changes.
		tCostumeData my_costume = cCostumeManager.Instance.GetMyCostume(costume_no);
		
		if (my_costume != null)
		{
			CostumeInfo.SetCostumeData(my_costume.costume_info_no, my_costume.enchant_cnt);
			my_costume.UpdateUseHeroData(hero_no);
			my_costume.UpdateStatus(tCostumeData.eStatus.Equip);
			SetCostumeStatus(my_costume);
		}
	}
	
	/// <summary>
	/// 보유 유무는 상관, 스탯 정보 복원시에도 사용하므로 이 안에서 유무를 판단하는 것은 X
	/// </summary>
	/// <param name="costume_info_no">Costume info no.</param>
	/// <param name="enchant_cnt">Enchant_cnt.</param>
	public void SetCostumeWithStatus(int costume_info_no, int enchant_cnt)
	{
		// Only adds stats. Stats from a costume applied earlier stay in CostumeStatus unless
		// UnSetCostume ran first.
		CostumeInfo.SetCostumeData(costume_info_no, enchant_cnt);
		tCostumeData my_costume = new tCostumeData();
		my_costume.TempCostumeData(costume_info_no, enchant_cnt);
		SetCostumeStatus(my_costume);
	}
	
	/// <summary>
	/// 유닛 판타지 데이터에서만 해제, 조작은 밖에서
	/// </summary>
	public void UnSetCostume()
	{
		// Subtracts stats only when the owned costume can be found by its info number. The costume
		// data is cleared in every case.
		if (CostumeInfo.costume_info_no > 0)
		{
			tCostumeData my_costume = cCostumeManager.Instance.GetMyCostumeByInfoNo(CostumeInfo.costume_info_no);
			if (my_costume != null)
			{
				RemoveCostumeStatus(my_costume);
			}
		}
		CostumeInfo.RemoveCostumeData();
	}
	
	private void SetCostumeStatus(tCostumeData my_costume)
	{
		if (my_costume == null)
			return;
		
		status.CostumeStatus.addStatus(my_costume.STR, my_costume.DEF, my_costume.HP, my_costume.DEX, my_costume.INT);
	}
	
	private void RemoveCostumeStatus(tCostumeData my_costume)
	{

		if (my_costume == null)
			return;
		
		status.CostumeStatus.addStatus(-my_costume.STR, -my_costume.DEF, -my_costume.HP, -my_costume.DEX, -my_costume.INT);
	}
#endregion
#region 전투 기여도
	public cHeroDamageMeter DamageMeter
	{
		get
		{
			return mDamageMeter;
		}
	}
#endregion
#region Getter, UNGUIProps
	public string getIconFace()
	{
		return hero_data.face;
	}
	
	public string getIconGrade()
	{
		// The grade icon getters below all build the same "hero_star_" name from the grade, except
		// getUIIconGrade3, which uses the "vocabu_star_" prefix.
		return GetIconGrade(hero_data.grade);
	}
	public string getUIIconGrade()
	{
		return GetIconGrade(hero_data.grade);
	}
	public string getUIIconGrade2()
	{
		return GetIconGrade(hero_data.grade);
	}
	public string getUIIconGrade3()
	{
		return LocalDefine.GetConcatString("vocabu_star_", hero_data.grade);
	}
	public string getIconGradeForHeroDetail()
	{
		return GetIconGrade(hero_data.grade);
	}
	public string getIconGradeforHeroEvo1()
	{
		return GetIconGrade(hero_data.grade);
	}
	public string getIconGradeforMerge(int grade)
	{
		return GetIconGrade(grade);
	}
	
	public static string GetIconGrade(int grade)
	{
		return LocalDefine.GetConcatString("hero_star_", grade);
	}
	
	public static string GetIconAttribute(int attribute) // int EBattleType
	{
		// For example, attribute 3 gives "hero_attribute_3".
		return string.Format("hero_attribute_{0}", attribute);
	}
	public static string GetIconAttribute(cBattleType.EBattleType attribute)
	{
		return GetIconAttribute((int)attribute);
	}
	public string GetIconAttribute()
	{
		return GetIconAttribute(hero_data.battleType);
	}
	
	public string getUILevel()
	{
		return LocalDefine.GetConcatString(string.Empty, LevelInfo.Level);
	}
	
	public int getSellCost()
	{
		// 2014.09.19 추가
		int discharge = hero_data.discharge_reward_gold_cnt;		
		int lv = LevelInfo.Level;
		int st = LevelInfo.currStrengthenLevel;
		// 레벨당 2%의 추가 보상과 강화 레벨당 20% 추가 보상
		return Mathf.FloorToInt(discharge + discharge * (lv-1) * 0.02f + (discharge * st * 0.2f));
	}
	
	public int getMergeCost()
	{
		// 2014.09.19 수정
		return  LocalDefine.GetHeroGradeMergeCost(hero_data.grade);
	}
	
	public int GetFusionNormalCost()
	{
		return cDataUtil.GetConstant("hero_fusion_normal_gold_cost");
	}
	
	public int GetFusionHighCost()
	{
		return cDataUtil.GetConstant("hero_fusion_high_star_cost");
	}
	
	public int getUpgradeCost(List<cHeroInfo> list)
	{
		// 2014.09.19 수정
		// 2015.09.19 수정
		float const_num = LocalDefine.GetHeroGradeUpgradeConst(hero_data.grade);
		// (strengthen level + 1) times the grade constant, plus grade² × 300 + 300 for each
		// material hero. Example: constant 500 at level 2 gives 1500, and one grade-3 material
		// adds 3000, so 4500.
		float cost = (UpgradeLevelInfo.mCurrStrengthenLevel + 1) * const_num;
		if (list != null && list.Count > 0)
		{
			for (int i = 0; i < list.Count; i++)
			{
				cost += Mathf.Floor((list[i].hero_data.grade * list[i].hero_data.grade * 300) + 300);
			}
		}

		return (int)cost;
	}

	public int GetStrengthenCost(int[][] item_list)
	{
		// 2014.09.19 수정
		// 2015.09.19 수정
		float const_num = LocalDefine.GetHeroGradeUpgradeConst(hero_data.grade);
		// Each entry of item_list is read as [item number, count]. Per item the cost adds (grade²
		// × 1000 + 1000) times the slot count: a grade-2 item in one slot adds 5000. The total
		// then goes through the event discount with key 10.
		float cost = (UpgradeLevelInfo.mCurrStrengthenLevel + 1) * const_num;
		if (item_list != null && item_list.Length > 0)
		{
			for (int i = 0; i < item_list.Length; i++)
			{
				cItemInfo item_info = GlobalData.Instance.UserInfo.GetItem(item_list[i][0]);
				int slot_count = cHeroDetailManager.Instance.HeroUpgrade.GetSlotCount(item_info.mForm.grade, item_list[i][1]);
				cost += Mathf.Floor((item_info.mForm.grade * item_info.mForm.grade * 1000) + 1000) * slot_count;
			}
		}
		
		return GlobalData.Instance.mEventManager.GetGold_DC(10, (int)cost);
	}
	
	public int GetHeroLevelUpCost(List<cHeroInfo> hero_info_list) 
	{
		int cost = 0;
		if (hero_info_list != null && hero_info_list.Count > 0)
		{
			for (int i = 0; i < hero_info_list.Count; i++)
			{
				// 1000 gold per grade of each material hero: grades 3 and 5 give 8000 before the
				// discount with key 4.
				cost += hero_info_list[i].hero_data.grade * 1000;
			}
		}

		return GlobalData.Instance.mEventManager.GetGold_DC(4, cost);
	}
	
	public int getLimitBreakCost()
	{
		// 2014.09.19 수정
		// 2015.09.19 수정
		int cost = (LevelInfo.LimitBreakCount + 1) * hero_data.grade * LocalDefine.GetHeroLimitConst();
		return GlobalData.Instance.mEventManager.GetGold_DC(11, cost);
	}
	

	
	
	public string getIconBattleType()
	{
		return GetIconAttribute();
	}
	
	public string getIconBattleType3()
	{
		return GetIconAttribute();
	}
	public static string getIconBattleType3(cBattleType.EBattleType battle_type)
	{
		return GetIconAttribute(battle_type);
	}
	public static string getIconBattleType_CS_HERO_MANAGER(cBattleType.EBattleType battleType)
	{
		return GetIconAttribute(battleType);
	}
	
	public string getIconBattleTypeForHeroDetail()
	{
		return GetIconAttribute();
	}

	public string getEffectBattleType()
	{
		// Battle types not listed keep the plain fog effect.
		string effect_string = "ui_hero_detail_fog";
		switch (BattleType)
		{
		case cBattleType.EBattleType.Water:	// 수
			effect_string = "ui_hero_detail_fog_water";
			break;
		case cBattleType.EBattleType.Wood:	// 목
			effect_string = "ui_hero_detail_fog_wood";
			break;
		case cBattleType.EBattleType.Fire:	// 화
			effect_string = "ui_hero_detail_fog_fire";
			break;
		case cBattleType.EBattleType.Special:	// 특
			effect_string = "ui_hero_detail_fog_none";
			break;
		case cBattleType.EBattleType.Light:	// 빛
			effect_string = "ui_hero_detail_fog_none";
			break;
		}
		
		return effect_string;
	}
	public static string GetBattleTypeBackGround2D(cBattleType.EBattleType battle_type)
	{
		// Types not listed keep the first box sprite.
		string icon_string = "cs_hero_manager_active_box_1";
		switch (battle_type)
		{
		case cBattleType.EBattleType.Water:	// 수
			icon_string = "cs_hero_manager_active_box_1";
			break;
		case cBattleType.EBattleType.Wood:	// 목
			icon_string = "cs_hero_manager_active_box_2";
			break;
		case cBattleType.EBattleType.Fire:	// 화
			icon_string = "cs_hero_manager_active_box_3";
			break;
		case cBattleType.EBattleType.Special:	// 특
			icon_string = "cs_hero_manager_active_box_4";
			break;
		case cBattleType.EBattleType.Light:	// 빛
			icon_string = "cs_hero_manager_active_box_5";
			break;
		}
		
		return icon_string;
	}
	
	public string getIconTribeType()
	{
		// Tribe types not listed keep the first characteristic sprite.
		string icon_string = "vocabu_herodetail_characteristic_1";
		switch (TribeType)
		{
		case cBattleType.ETribeType.Attack:	// 공격
			icon_string = "vocabu_herodetail_characteristic_4";
			break;
		case cBattleType.ETribeType.Defence:	// 방어
			icon_string = "vocabu_herodetail_characteristic_5";
			break;
		case cBattleType.ETribeType.Magic:	// 마법
			icon_string = "vocabu_herodetail_characteristic_1";
			break;
		case cBattleType.ETribeType.Support:	// 지원
			icon_string = "vocabu_herodetail_characteristic_3";
			break;
		case cBattleType.ETribeType.Healer:	//회복
			icon_string = "vocabu_herodetail_characteristic_2";
			break;
		}
		
		return icon_string;
	}
	
	public string GetDataStringTribeType()
	{
		return GetDataStringTribeType((cBattleType.ETribeType)hero_data.tribeType);
	}
	public static string GetDataStringTribeType(cBattleType.ETribeType tribe_type)
	{
		switch (tribe_type)
		{
		case cBattleType.ETribeType.Attack:
			return DataString.Get("UI_LABEL_BATTLETYPE_ATT");
		case cBattleType.ETribeType.Defence:
			return DataString.Get("UI_LABEL_BATTLETYPE_DEF");
		case cBattleType.ETribeType.Magic:
			return DataString.Get("UI_LABEL_BATTLETYPE_MAG");
		case cBattleType.ETribeType.Healer:
			return DataString.Get("UI_LABEL_BATTLETYPE_REC");
		case cBattleType.ETribeType.Support:
			return DataString.Get("UI_LABEL_BATTLETYPE_SUP");
		default:
			return string.Empty;
		}
	}

	
	#region 비교 함수
	
	/// <summary>
	/// Heroes in the current placement group sort before others; when both or neither are in it,
	/// the result is 0, so later keys decide.
	/// </summary>
	public static int battlePlacementCompare(cHeroInfo s1, cHeroInfo s2)
	{
		if (cPlacementGroupManager.Instance.isCurrentGroupPlacement(s1.hero_no))
		{
			if (cPlacementGroupManager.Instance.isCurrentGroupPlacement(s2.hero_no))
			{
				return 0;
			}
			return -1;
		}
		else
		{
			if (cPlacementGroupManager.Instance.isCurrentGroupPlacement(s2.hero_no))
			{
				return 1;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Higher grade first, then name. On equal names it calls DefaultCompare, which compares the
	/// names again and then puts the higher level first.
	/// </summary>
	public static int DefaultCompareByGrade(cHeroInfo s1, cHeroInfo s2)
	{
		int val;
		
		if (s1.hero_data.grade > s2.hero_data.grade)	val = -1;
		else if (s1.hero_data.grade == s2.hero_data.grade)
		{
			val = string.Compare(s1.hero_data.name, s2.hero_data.name);
			
			if (val == 0)
			{
				val = DefaultCompare(s1, s2);
			}
		} else	val = 1;
		
		return val;
	}
	/// <summary>
	/// Orders by name, then by higher level first; the same name and level give 0.
	/// </summary>
	public static int DefaultCompare(cHeroInfo s1, cHeroInfo s2)
	{		
		int val = string.Compare(s1.hero_data.name, s2.hero_data.name);

		if (val == 0 && s1.status.Level != s2.status.Level)
			val =  (s1.status.Level > s2.status.Level) ? -1 : 1;

		return val;
	}
		
	/// <summary>
	/// Exploring heroes sort after those that are not exploring.
	/// </summary>
	public static int ExploreCompare(cHeroInfo s1, cHeroInfo s2)
	{
		if (s1.IsExplore())
		{
			if (s2.IsExplore()) return 0;
			return 1;
		}
		else
		{
			if (s2.IsExplore()) return -1;
			return 0;
		}
	}
	
	/// <summary>
	/// Every comparer below checks the tutorial order, then the placement group, then exploring,
	/// and uses its own key only when all three tie.
	/// </summary>
	public class CompareHeroInfoDefault : IComparer<cHeroInfo>		// 비교합니다.
	{
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;
	
			return DefaultCompare(s1, s2);
		}
	}
	
	public class CompareHeroInfoStr : IComparer<cHeroInfo>		// 비교합니다.
	{
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;
	
			// Higher STR first; equal STR falls back to name and level.
			if (s1.status.STR == s2.status.STR)
			{
				return DefaultCompare(s1, s2);
			}
			else
			{
				if (s1.status.STR > s2.status.STR)	return -1;
				return 1;
			}
		}
	}
	
	public class CompareHeroInfoDef : IComparer<cHeroInfo>		// 비교합니다.
	{
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;
			
			// Higher DEF first; equal DEF falls back to name and level.
			if (s1.status.DEF == s2.status.DEF)
			{
				return DefaultCompare(s1, s2);
			}
			else
			{
				if (s1.status.DEF > s2.status.DEF)	return -1;
				return 1;
			}
		}
	}
	
	public class CompareHeroInfoHP : IComparer<cHeroInfo>		// 비교합니다.
	{
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;
			
			// Higher current HP first; equal HP falls back to name and level.
			if (s1.status.HP == s2.status.HP)
				return DefaultCompare(s1, s2);
			else
			{
				if (s1.status.HP > s2.status.HP)	return -1;
				return 1;
			}
		}
	}
	
	public class CompareHeroInfoGradeAscending : IComparer<cHeroInfo>		// 비교합니다.
	{
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;
			
			if (s1.hero_data.grade == s2.hero_data.grade)
			{
				return DefaultCompare(s1, s2);
			}
			else
			{
				// Lower grade first.
				if (s1.hero_data.grade < s2.hero_data.grade)	return -1;
				return 1;
			}
		}
	}
	
	public class CompareHeroInfoGradeDescending : IComparer<cHeroInfo>		// 비교합니다.
	{
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;
			
			if (s1.hero_data.grade == s2.hero_data.grade)
			{
				return DefaultCompare(s1, s2);
			}
			else
			{
				// Higher grade first.
				if (s1.hero_data.grade > s2.hero_data.grade)	return -1;
				return 1;
			}
		}
	}
		
	public class CompareHeroInfoLevelAscending : IComparer<cHeroInfo>		// 비교합니다.
	{
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;
			
			if (s1.status.Level == s2.status.Level)
			{
				return DefaultCompare(s1, s2);
			}
			else
			{
				// Lower level first.
				if (s1.status.Level < s2.status.Level)	return -1;
				return 1;
			}
		}
	}
	
	public class CompareHeroInfoLevelDescending : IComparer<cHeroInfo>		// 비교합니다.
	{
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;

			if (s1.status.Level == s2.status.Level)
			{
				return DefaultCompare(s1, s2);
			}
			else
			{
				// Higher level first.
				if (s1.status.Level > s2.status.Level)	return -1;
				return 1;
			}
		}
	}
	
	public class CompareHeroInfoNew : IComparer<cHeroInfo>		// 비교합니다.
	{
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;
			
			// New heroes come first; inside each group the order is by grade, then name, then
			// level.
			if (s1.isNewHero)
			{
				if (s2.isNewHero)
				{
					// 2014.09.19 수정
					return DefaultCompareByGrade(s1, s2);
				}
				else
					return -1;
			}
			else if (s2.isNewHero)
				return 1;
			// 2014.09.19 수정
			return DefaultCompareByGrade(s1, s2);
		}
	}
	
	public class CompareHeroInfoRandom : IComparer<cHeroInfo>		// 비교합니다.
	{
		// A random order for each sort (one comparer a sort) that holds for every pair within it.
		private int mSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);

		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			int val = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (val != 0)	return val;
			
			val = battlePlacementCompare(s1, s2);
			if (val != 0)	return val;
	
			val = ExploreCompare(s1, s2);
			if (val != 0)	return val;
			
			// XOR with one fixed value maps each hero_no to a different key, so two distinct
			// heroes never tie.
			return (s1.hero_no ^ mSeed).CompareTo(s2.hero_no ^ mSeed);
		}
	}
	#endregion	
	
#endregion
#region 판타지 성역가이드라인 진형 보너스
	public cBattleCoreBase.EFormationType  GetFormationType()
	{
		// A hero with no team reports formation type 0.
		return (cBattleCoreBase.EFormationType)(Team == null ? 0 : (int)Team.FormationType);
	}
#endregion
	
#region 서포트 영웅 여부
	public bool IsSupport()
	{
		// Scans every lord row and is true when any lord's ippn_hero_info_no equals this hero's
		// info number.
		List<DataFormLord> lords = GameData.Instance.mLords.toList();
		for (int i = 0; i < lords.Count; i++)
		{
			if (lords[i].ippn_hero_info_no == hero_data.heroInfoNo)
			{
				return true;
			}
		}
		
		return false;
	}
#endregion

#region AutoRevive Time
	/// <summary>
	/// Battle time of death; -1 means no auto revive is pending. is_reward and hunt_gold are plain
	/// public fields.
	/// </summary>
	private float mDeadTime;
	public bool is_reward;
	public float hunt_gold;
	public float DeadTime
	{
		get
		{
			return mDeadTime;
		}
	}
	
	public void SetDeadTime(float t)
	{
		mDeadTime = t;
	}
	
	public void UpdateAutoRevive(int auto_revive_time)
	{
		// Revives at full HP with revive_type 1 once the elapsed time passes death time + delay.
		// Example: died at 12.0 with a delay of 5 revives on the first update after 17.0. The time
		// is reset first, so it fires only once.
		if (mDeadTime >= 0 && mDeadTime + auto_revive_time < cBattleTimer.ElapseTime)
		{
			mDeadTime = -1f;
			Revive(this, 1f, 1, true, true);
		}
	}
	
	public void SetDefaultSkillLevel()
	{
		// Resets the first four skill levels to 1.
		for (int i = 0; i < 4; i++)
		{
			mSkillLevel[i] = 1;
		}
	}
#endregion
	
#region 제왕 커맨드 추가
	
	/// <summary>
	/// Pending lord command data; entries in state None count as finished and are pruned.
	/// </summary>
	List<cCommandDataBase> mCommandDataList;
	
	public void AddLordCommandData(cCommandDataBase data)
	{
		// Prunes finished entries before appending, so the list does not keep growing.
		CheckLordCommandData();
		mCommandDataList.Add(data);
	}
	
	public void CheckLordCommandData()
	{
		// 거쳤던 것들은 제거
		for (int i = 0; i < mCommandDataList.Count; i++)
		{
			if (mCommandDataList[i].state == cCommandDataBase.EState.None)
			{
				// i-- keeps the index on the element that moved into the freed spot: [None, None,
				// Active] loses both None entries and keeps Active.
				mCommandDataList.RemoveAt(i--);
			}
		}
	}
	
	public void FinishLordCommandData()
	{
		for (int i = 0; i < mCommandDataList.Count; i++)
		{
			// Every Active entry is marked None and then pruned, so only entries in other states
			// remain.
			if (mCommandDataList[i].state == cCommandDataBase.EState.Active)
				mCommandDataList[i].state = cCommandDataBase.EState.None;
		}
	
		CheckLordCommandData();
	}
#endregion
}

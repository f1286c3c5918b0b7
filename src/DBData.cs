/// <summary>
/// Holds every static game table the client loads. Each field is a container that a reader fills in
/// place, so a field must be non-null before DBReaderManager.Prepare hands it to a reader.
/// </summary>
public class DBData
{
	// 합산 수치 테이블
	public DataAdditive mAdditives;
	// 합산 수치 표기 테이블
	public DataAdditiveInfo mAdditiveInfo;
	// 합산 수치 표기 상세 테이블 
	public DataAdditiveInfoUp mAdditiveInfoUp;
	// 프로토콜 설명 테이블
	public DataProtocolDesc mProtocolDesc;
	// 터치 영웅 테이블
	public DataLord mLords;
	// (재료) 아이템 테이블
	public DataItem mItems;
	// (재료) 아이템 테이블
	public DataItemBoxInfo mItemBox;
	// 영웅 테이블
	public DataHero mHeros;
	/// <summary>
	/// Uses the same DataHero type as mHeros but is a separate instance, filled by its own reader
	/// (DBReaderHugeBoss), so its rows never mix with the regular hero table.
	/// </summary>
	public DataHero mHugeBoss;
	// 영웅 스킬 테이블
	public DataHeroSkill mHeroSkills;
	// 스킬 테이블
	public DataSkill mSkills;
	// 스테이지 테이블
	public DataStage mStages;
	// 웨이브 테이블
	public DataWave mWaves;
	// 스킬 강화 공식 테이블
	public DataSkillUp mSkillUp;
	// 강화 공식 ai 공격 테이블
	public DataAIAttack mAIAttack;
	// 강화 공식 ai 버프 테이블
	public DataAIBuff mAIBuff;
	// 강화 공식 ai 디버프 테이블
	public DataAIDebuff mAIDebuff;
	// 진화 공식 테이블
	public DataHeroEvo mHeroEvo;
	// 경험치 공식
	public DataLevelUpExp mLevelUpExp;
	// 경험치 공식 패턴
	public DataLevelUpPattern mLevelUpParttern;
	// 필드 테이블
	public DataField mField;
	// 업적 테이블
	public DataAchieve mAchieve;
	// 랭킹 보상 정보테이블
	public DataRankingRewardInfo mRankingRewardInfo;
	// 랭킹 보상 아이템 정보테이블
	public DataRewardItemInfo mRewardItemInfo;
	// 몬스터 도감 테이블
	public DataMonBook mMonBook;
	// 장비 테이블
	public DataEquip mEquip;
	// 콤보 스킬 테이블
	public DataComboSkill mComboSkill;
	// 상수 테이블
	public DataConstant mConstant;
	// 특성 테이블
	public DataTalent mTalent;
	// command 테이블
	public DataCommand mCommand;
	// 소환 정보 
	public DataSummonHeroInfo mSummonHeroInfo;
	// AnimationEvent 테이블
	public DataAnimationEvent mAnimationEvent;
	// Shop 테이블
	public DataShop mShop;
	// TradeShop 테이블
	public DataTradeShop mTradeShop;
	// 발굴
	public DataExplore mExplore;
	// SmartSNS 구글플레이 업적 테이블
	public DataGoogleAchievement mGoogleAchievement;
	// 스토리 테이블 built-in
	public DataString mString;
	// 욕설 테이블 built-in
	public DataBadWord mBadword;
	// 채팅 욕설 테이블 built-in
	public DataBadWordChat mBadwordChat;
	// 팁 테이블 built-in
	public DataTIP mTip;
	// 근위병 테이블 built-in
	public DataPPLMer mPPLMer;
	// 신수무기 테이블
	public DataRaidWeapon mRaidWeapon;
	// 길드 정보레벨 테이블
	public DataGuildInfo mGuildInfo;
	// 길드 출석 보상 정보 테이블
	public DataGuildAttendanceRewardInfo mGuildAttendanceRewardInfo;
	// 보스 배틀 정보 테이블
	public DataBossBattleInfo mBossBattleInfo;
	// 괴수 테이블
	public DataMal mMal;
	// 괴수 도감 테이블
	public DataMalTable mMalTable;
	// 도우미 테이블
	public DataBattleSupport mBattleSupport;
	// 공성전 테이블
	public DataSiegeInfo mSiegeInfo;
	// 공성전 보상 테이블
	public DataSiegeRewardInfo mSiegeRewardInfo;
	// 면역 테이블
	public DataImmuneType mImmuneType;
	// 장군의 길 테이블
	public DataJanggumai mJanggumai;
	// 장군의 길 목표처리 테이블
	public DataJanggumaiTargetInfo mJanggumaiTargetInfo;
	// 장군의 길 순위별 테이블
	public DataScoreRewardInfo mScoreRewardInfo;
	// 튜토리얼 오프닝 테이블
	public DataTutorialOpening mTutorialOpening;
	// 튜토리얼 그룹 테이블
	public DataTutorialGroup mTutorialGroup;
	// 튜토리얼 테이블
	public DataTutorial mTutorial;
	// 스카이박스 테이블
	public DataBattleSkybox mBattleSkybox;
	// 장비 제작 테이블
	public DataEquipRecipe mEquipRecipe;
	// 데일리 미션 테이블
	public DataMission mMission;
	// 데일리 미션 타입 1 테이블
	public DataMissionTypeBase mMissionType1;
	// 데일리 미션 타입 2 테이블
	public DataMissionTypeBase mMissionType2;
	// 데일리 미션 타입 3 테이블
	public DataMissionTypeBase mMissionType3;
	// 데일리 미션 타입 4 테이블
	public DataMissionTypeBase mMissionType4;
	// 데일리 미션 타입 5 테이블
	public DataMissionTypeBase mMissionType5;
	// 데일리 미션 타입 6 테이블
	public DataMissionTypeBase mMissionType6;
	// 데일리 미션 타입 7 테이블
	public DataMissionTypeBase mMissionType7;
	// 데일리 미션 타입 8 테이블
	public DataMissionTypeBase mMissionType8;
	// 데일리 미션 타입 9 테이블
	public DataMissionTypeBase mMissionType9;
	// 데일리 미션 타입 10 테이블
	public DataMissionTypeBase mMissionType10;
	// 데일리 미션 타입 11 테이블
	public DataMissionTypeBase mMissionType11;
	// 데일리 미션 타입 12 테이블
	public DataMissionTypeBase mMissionType12;
	// 사운드 테이블
	public DataSound mSound;
	// 사운드 씬 테이블
	public DataSceneSound mSceneSound;
	// 사운드 팝업 테이블
	public DataPopupSound mPopupSound;
	// 사운드 버튼 테이블
	public DataButtonSound mButtonSound;
	// 영웅별 특화 데이터 테이블
	public cHeroEffectData mHeroEffectData;
	// 임시로 포워드할 보드 영웅 데이터 테이블
	public DataTempPostingHero mTempPostingHero;
	// 스킬 습득 테이블
	public DataSkillLevelUpInfo mSkillLevelUpInfo;
	/// <summary>
	/// Filled by DBReaderExtraBehaviour, which is queued after the skill-learning and friendship
	/// readers.
	/// </summary>
	public DataExtraBehaviour mExtraBehaviour;
	// 우호도 시스템 테이블
	public DataExperienceFriendInfo mExperienceFriendInfo;
	// 스토리 테이블 - 튜토리얼 - 그룹 
	public DataStoryGroup mStoryGroupTuto;
	// 스토리 테이블 - 튜토리얼 - 일반
	public DataStoryNormal mStoryNormalTuto;
	// 스토리 테이블 - 튜토리얼 - 편지
	public DataStoryLetter mStoryLetterTuto;
	// 스토리 테이블 - 튜토리얼 - 나레이션
	public DataStoryNarration mStoryNarrationTuto;
	// 스토리 테이블 - 이벤트 - 그룹 
	public DataStoryGroup mStoryGroupEvent;
	// 스토리 테이블 - 이벤트 - 일반
	public DataStoryNormal mStoryNormalEvent;
	// 스토리 테이블 - 이벤트 - 편지
	public DataStoryLetter mStoryLetterEvent;
	// 스토리 테이블 - 이벤트 - 나레이션
	public DataStoryNarration mStoryNarrationEvent;
	// 커스텀 모션 정보
	public DataCustomMotionInfo mCustomMotionInfo;
	// 커스텀 클립 정보
	public DataCustomClipInfo mCustomClipInfo;
	// 메뉴 잠금 정보
	public DataLockMenu mLockMenuInfo;
	// 스테이지 이펙트 정보
	public DataStageEffectInfo mStageEffectInfo;
	// 무한의 시련 정보
	public DataInfiniteOrdeal mInfiniteOrdeal;
	// 무한의 도전 정보
	public DataInfiniteChallenge mInfiniteChallenge;
	// 모션 카메라 정보
	public DataMotionCamera mMotionCamera;
	// 빕 레벨 정보
	public DataVipLevelInfo mVipLevelInfo;
	// 빕 보너스 정보
	public DataVipBonusInfo mVipBonusInfo;
	// 아이템 교환 정보
	public DataItemExchangeInfo mItemExchangeInfo;
	// 신수 성채 정보
	public DataLandTowerInfo mLandTowerInfo;
	// 성채 정보
	public DataHomeLandInfo mHomeLandInfo;
	// 성채 업그레이드 정보
	public DataHomeLandUpgradeInfo mHomeLandUpgradeInfo;
	// 이벤트 성채 정보
	public DataEventHomeLandInfo mEventHomeLandInfo;
	// 신수 성채 보너스 보상 정보
	public DataLandBonusRewardInfo mLandBonusRewardInfo;
	// 네비 공지
	public DataNoticeNavi mNoticeNavi;
	// 도움말
	public DataHelp mHelp;
	// NPC 의상
	public DataCostume mCostume;
	// NPC 의상 패키지
	public DataCostumePackage mCostumePackage;
	// NPC 의상 패키지 아이템
	public DataCostumePackageItem mCostumePackageItem;
	// NPC 가챠 선택
	public DataGachaSelect mGachaSelect;
	// 상점 아이템
	public DataShopItem mShopItem;
	// 길드 성채
	public DataGuildCastleInfo mGuildCastleInfo;
	// 길드 성채 꾸미기 공간 확장
	public DataGuildCastleSpaceInfo mGuildCastleSpaceInfo;
	// 돌팔매 놀이
	public DataSocketInfo mSocketInfo;
	// 장군의 길 잭팟  보상
	public DataJumpingReward mJumpingReward;

	/// <summary>
	/// Every table is created empty here, so a reader can be built against any field right after
	/// construction.
	/// </summary>
	public DBData()
	{
		MakeDefault();
	}

	/// <summary>
	/// Replaces every field with a fresh empty table. Any reader already built holds the old
	/// instance and keeps filling that one, so calling this after Prepare leaves the new tables
	/// empty.
	/// </summary>
	public void MakeDefault()
	{
		mProtocolDesc = new DataProtocolDesc();
		mAdditives = new DataAdditive();
		mAdditiveInfo = new DataAdditiveInfo();
		mAdditiveInfoUp = new DataAdditiveInfoUp();
		mLords = new DataLord();
		mItems = new DataItem();
		mItemBox = new DataItemBoxInfo();
		mHeros = new DataHero();
		// A separate instance from mHeros, so the boss rows and the hero rows each go to their own
		// reader and their own table.
		mHugeBoss = new DataHero();
		mHeroSkills = new DataHeroSkill();
		mSkills = new DataSkill();
		mStages = new DataStage();
		mWaves = new DataWave();
		mSkillUp = new DataSkillUp();
		mEquip = new DataEquip();
		mHeroEvo = new DataHeroEvo();
		mAIAttack = new DataAIAttack();
		mAIBuff = new DataAIBuff();
		mAIDebuff = new DataAIDebuff();
		mLevelUpExp = new DataLevelUpExp();
		mLevelUpParttern = new DataLevelUpPattern();
		mField = new DataField();
		mAchieve = new DataAchieve();
		mRankingRewardInfo = new DataRankingRewardInfo();
		mRewardItemInfo = new DataRewardItemInfo();
		mMonBook = new DataMonBook();
		// mEquip is also assigned above, so only this second instance survives. It is the one the
		// manager's equip reader receives.
		mEquip = new DataEquip();
		mComboSkill = new DataComboSkill();
		mConstant = new DataConstant();
		mTalent = new DataTalent();
		mCommand = new DataCommand();
		mSummonHeroInfo = new DataSummonHeroInfo();
		mAnimationEvent = new DataAnimationEvent();
		mShop = new DataShop();
		mTradeShop = new DataTradeShop();
		mExplore = new DataExplore();
		mGoogleAchievement = new DataGoogleAchievement();
		mString = new DataString();
		mBadword = new DataBadWord();
		mBadwordChat = new DataBadWordChat();
		mTip = new DataTIP();
		mPPLMer = new DataPPLMer();
		mRaidWeapon = new DataRaidWeapon();
		mGuildInfo = new DataGuildInfo();
		mGuildAttendanceRewardInfo = new DataGuildAttendanceRewardInfo();
		mBossBattleInfo = new DataBossBattleInfo();
		mMal = new DataMal();
		mMalTable = new DataMalTable();
		mBattleSupport = new DataBattleSupport();
		mSiegeInfo = new DataSiegeInfo();
		mSiegeRewardInfo = new DataSiegeRewardInfo();
		mJanggumai = new DataJanggumai();
		mJanggumaiTargetInfo = new DataJanggumaiTargetInfo();
		mScoreRewardInfo = new DataScoreRewardInfo();
		mTutorialOpening = new DataTutorialOpening();
		mTutorialGroup = new DataTutorialGroup();
		mTutorial = new DataTutorial();
		mImmuneType = new DataImmuneType();
		mBattleSkybox = new DataBattleSkybox();
		mEquipRecipe = new DataEquipRecipe();
		mMission = new DataMission();
		// All twelve mission-type tables share DataMissionTypeBase. Which table is which comes
		// only from the numbered reader each one is passed to in Prepare.
		mMissionType1 = new DataMissionTypeBase();
		mMissionType2 = new DataMissionTypeBase();
		mMissionType3 = new DataMissionTypeBase();
		mMissionType4 = new DataMissionTypeBase();
		mMissionType5 = new DataMissionTypeBase();
		mMissionType6 = new DataMissionTypeBase();
		mMissionType7 = new DataMissionTypeBase();
		mMissionType8 = new DataMissionTypeBase();
		mMissionType9 = new DataMissionTypeBase();
		mMissionType10 = new DataMissionTypeBase();
		mMissionType11 = new DataMissionTypeBase();
		mMissionType12 = new DataMissionTypeBase();
		mHeroEffectData = new cHeroEffectData();
		mTempPostingHero = new DataTempPostingHero();
		mSound = new DataSound();
		mSceneSound = new DataSceneSound();
		mPopupSound = new DataPopupSound();
		mButtonSound = new DataButtonSound();
		mSkillLevelUpInfo = new DataSkillLevelUpInfo();
		mExtraBehaviour = new DataExtraBehaviour();
		mExperienceFriendInfo = new DataExperienceFriendInfo();
		// The tutorial and event story sets use the same four types. They are told apart only by
		// the group number (1 or 99) given to their readers.
		mStoryGroupTuto = new DataStoryGroup();
		mStoryNormalTuto = new DataStoryNormal();
		mStoryLetterTuto = new DataStoryLetter();
		mStoryNarrationTuto = new DataStoryNarration();

		mStoryGroupEvent = new DataStoryGroup();
		mStoryNormalEvent = new DataStoryNormal();
		mStoryLetterEvent = new DataStoryLetter();
		mStoryNarrationEvent = new DataStoryNarration();
		mCustomMotionInfo = new DataCustomMotionInfo();
		mCustomClipInfo = new DataCustomClipInfo();
		mLockMenuInfo = new DataLockMenu();
		mStageEffectInfo = new DataStageEffectInfo();
		mInfiniteOrdeal = new DataInfiniteOrdeal();
		mInfiniteChallenge = new DataInfiniteChallenge();
		mMotionCamera = new DataMotionCamera();
		mVipLevelInfo = new DataVipLevelInfo();
		mVipBonusInfo = new DataVipBonusInfo();
		mItemExchangeInfo = new DataItemExchangeInfo();		
		mLandTowerInfo = new DataLandTowerInfo();
		mHomeLandInfo = new DataHomeLandInfo();
		mHomeLandUpgradeInfo = new DataHomeLandUpgradeInfo();
		mLandBonusRewardInfo = new DataLandBonusRewardInfo();
		mEventHomeLandInfo = new DataEventHomeLandInfo();
		mNoticeNavi =  new DataNoticeNavi();
		mHelp = new DataHelp();
		mCostume = new DataCostume();
		mCostumePackage = new DataCostumePackage();
		mCostumePackageItem = new DataCostumePackageItem();
		mGachaSelect = new DataGachaSelect();
		mShopItem = new DataShopItem();
		mGuildCastleInfo = new DataGuildCastleInfo();
		mGuildCastleSpaceInfo = new DataGuildCastleSpaceInfo();
		mSocketInfo = new DataSocketInfo();
		mJumpingReward = new DataJumpingReward();
	}
}

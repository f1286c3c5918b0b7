//=============================================================================
// 타입 정의 및 enum 설정
//=============================================================================

using System;

/*====================================================================*/
// <summary> 게임 상태 관리자의 상태 관리 ENUM </summary>
//--------------------------------------------------------------------
public enum STATE_ID
{
    NONE    = -1,


    //-----------------------------\\
    START   = 10,                   // 시작
    //-----------------------------\\
    INTRO   = 20,                   // 인트로 영상
    TITLE   = 30,                   // 타이틀
    /// <summary>
    /// PATCH and REGISTER take 31 and 32 from TITLE, so any member inserted after TITLE shifts
    /// them.
    /// </summary>
    PATCH,
    REGISTER,
  
    //-----------------------------\\
    LOBBY = 100,                    // 로비.
    /// <summary>
    /// MONBOOK is 101; the gaps of 100 leave room for each group.
    /// </summary>
    MONBOOK,                        // 대도감.    
    //-----------------------------\\
    BATTLE = 200,                   // 전투
    //-----------------------------\\
}
public enum EPlayerPrefs
{
    // 게임 설정
    BGM = 0,                       // 배경 음악
    /// <summary>
    /// Values follow from BGM = 0 in order, up to StageFirstClear = 13, so inserting or reordering
    /// members shifts every later value.
    /// </summary>
    Sound,                          // 효과 음
    BattleSpeed,                    // 전투 속도
    BattleAutoMode,                 // 배틀 자동전투
    TargetFrameRate,                // 프래임
    QualitySetting,                 // 화질
    CAMERA_EFFECT,                  // 카메라 연출
    SKILL_EFFECT,                   // 스킬 연출
    KAKAO_ALRAM,                    // 알림여부
    KAKAO_PICTURE,                  // 사진동영상옵션
    SHOW_SCENARIO,                  // 시나리오 보기

    // 게임 진행 관련
    BattleCameraModeInit,           // 전투 카메라 초기 설정
    BattleCameraMode,               // 전투 중 카메라 컨트롤
    StageFirstClear                 // 스테이지 첫 클리어 체크
}

public enum EMonsterType
{
    /// <summary>
    /// These are sequential values, not bit flags: HugeBoss (0x03) equals Normal | Boss, so don't
    /// combine them with OR.
    /// </summary>
    Normal              = 0x01,
    Boss                = 0x02,
    HugeBoss            = 0x03,     //메가 몬스터
}
public interface IActor
{
    void Idle(bool isIncludeEvent);
    void Attack(bool isCri, bool isIncludeEvent);
    void Run(bool isIncludeEvent);
    void Damaged(bool isIncludeEvent);
    void Die(bool isIncludeEvent, bool isHideActor, float normalized_time);
    void Skill1(bool isIncludeEvent, bool isCameraAction);
    void Skill2(bool isIncludeEvent, bool isCameraAction);
}
public enum EMarketTypeSNS
{
    ALL = 0,
    KAKAO = 1,
    FACEBOOK = 2,
    AFREECA = 3,
}
/// <summary>
/// OS 정보.
/// </summary>
public enum EMarketTypeOS
{
    /// <summary>
    /// There is no 0 member, so default(EMarketTypeOS) matches no named value.
    /// </summary>
    ANDROID = 1,
    IOS = 2,
}

/// <summary>
/// 판매 정보.
/// </summary>
public enum EMarketTypeVender
{
    ALL = 0,
    GOOGLE_PLAY = 1,
    APPLE_APPSTORE = 2,
    SK_TSTORE = 3,
}

public interface IBattleUI
{
    UnityEngine.GameObject UIRoot { get; }
}

public delegate void LoadSceneCompeleteDelegate(cUIState state);


// 아이템 교환 타입 (3개 탭에서 같은 교환 정보를 사용하기 위해 사용)
// Excel Enum : EXCHANGE_ITEM_TYPE.
public enum ItemExchangeType
{
    FIELD_PIECE     = 1, // 라벨.조각 탭.   - 플레이어가 보유중인 필드 조각으로 새로운 땅을 얻음.
    NEW_LAND        = 2  // 라벨.신규 땅 탭 - 플레이어가 이미 보유중인 땅던전을 조각으로 교환하여 다른 조각을 얻음.
}

/// <summary>
/// 재화 결제 타입.
/// </summary>
public enum MoneyCostType
{
    /// <summary>
    /// Values run from AP = 0 to MAX = 11, one per kind; add new kinds before MAX so it stays the
    /// count.
    /// </summary>
    AP,
    STAR,

    GOLD,
    HONOR,
    PVP_SHOP_POINT,     // PvP 상점 포인트.

    GUILD_SHOP_POINT,   // 길드 상점 포인트.
    GUILD_POINT,        // 길드 기여도.

    CHALLENGE_SHOP_POINT, // 대전 상점 포인트.
    DRAGON_ORB,           // 용구슬.
    OKSAE_POINT,          // 옥새 포인트

    STRUGGLE_BATTLE_AP,   // 길드 결투장 입장 소모 AP

    MAX,
}

/// <summary>
/// 서버에서 Group Tie 포인트 모으는 타입. ( IZenreroData를 구현하는 타입들을 묶음 )
/// </summary>
public enum GroupTieType
{
    MISSION = 0, // 미션.
    SOCIAL = 1, // 소셜 활동.
    NEWLAND_ACTIVE = 2, // 신규지역 발견. (활성화된 아이템)
    NEWLAND_INACTIVE = 3, // 신규지역 발견. (비활성화된 아이템)
    EXPLORE = 4, // 심층 탐험.
    HIRE = 5,    // 동료 고용.
    GUILD_STRUGGLE_SPACE = 6, // 길드견제 (길드 결투장)

    /// <summary>
    /// COUNT is set by hand, so raise it whenever a member is added.
    /// </summary>
    COUNT = 7,
}

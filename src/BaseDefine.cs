using UnityEngine;
using System;

//! 세력 정보
public enum ECommandType : int
{
    //! 공격
    Offence = 0,

    //! 방어
    Defence,

    //! 유틸
    Utility,
}

//! 데미지 타입
public enum EDamageType : int
{
    //! 물리
    Physics = 0,

    //! 마법
    Magic,
}

//! 코어 타입.
public enum ECoreType : int
{
    /// <summary>
    /// Special modes count down from 999, away from the sequential range below.
    /// </summary>
    HeroPreview = 999,
    EventBattle = 998,          // 이벤트 전투     
    EventBattleRaid = 997,      // 이벤트 전투 소탕
    BalaceTest = 996,
    None = 0,
    Normal,                     // 일반
    Colosseum,                  // 콜로세움
    FriendRaid,                 // 프랜드만 보스전
    GuildBattle,                // 유파전
    GuildRaid,                  // 유파 보스진
    GuildWar,                   // 유파 전쟁
    GlobalRaid,                 // 글로벌 보스전
    FriendMatch,                // 우정전
    TutorialBattleRaid,         // 튜토리얼 전투
    /// <summary>
    /// TutorialBattleRaid is 9, so 10 stays unused; the members after this run from 12 to 18.
    /// </summary>
    ScenarioTest = 11,
    InfiniteOrdeal,             // 시련
    InfiniteChallenge,          // 시련 도전
    NewLand,                    // 신대륙
    EventPVP,                   // 이벤트 PVP
    Replay,                     // 리플레이
    GuildStruggle,              // 유파 쟁탈전
    GuildStruggleReplay,        // 유파 쟁탈전 리플레이
}

//! 한글 종성 확인
public enum EHangulJongsungChecker : int
{
    Eun_Nun = 0,
    I_Ga,
    Eul_Reul,
    Ero_Ro,
    Wa_Gwa
}

//! 공격 타입
public enum EHeroAttackType
{
    /// <summary>
    /// Starts at 1, so the default value 0 names no attack type.
    /// </summary>
    Closed = 1,
    Range = 2
}  // enum EHeroAttackType

//! 셰이더 타입
public enum EHeroShaderType : int
{
    /// <summary>
    /// Numbered 0 to 7 by order; max is 8, the type count, so new types go before it.
    /// </summary>
    specular_toon,
    diffuse,
    grayscale,
    hit,
    color_balance,
    set_2pass_alpha,
    matcap_plain_additive,
    specular_toon2,
    //! 최대
    max,
}

//! 선택 타입 ( 사용 구분 )
public enum EHeroChoiceType : int
{
    NONE = 0,
    MULTI_SELL,
    SALE_HERO,
}

//! 퍼널 타입
public enum EFunnelType
{
    FUNNEL_APP_START = 1,               // 시작
    FUNNEL_PATCH_START,                 // 패치 시작
    FUNNEL_PATCH_FINISH,                // 패치 끝
}

public enum EBossAppearZone
{
	Event	= 0,	// 이벤트 지역
	Friend	= 1,	// 프랜드 지역
	Guild	= 2,	// 길드 지역
	Hellgate = 3,	// 헬게이트
}

public enum EGuildGrade
{
    /// <summary>
    /// Implicit values 0, 1 and 2 follow declaration order, so reordering changes them.
    /// </summary>
    Normal,
    Elder,
    Master
}

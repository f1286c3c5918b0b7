/*
 * Holds the game's shared numeric codes as public const fields, grouped by area (stage, field,
 * battle, skill, reward, cost, deeplink, alarm, event and others), plus one static array of eight
 * shader paths addressed by position, so inserting an entry shifts every later index. Nothing here
 * computes anything; other code compares its own integers against these names. The groups are
 * plain int constants rather than C# enums, so the compiler will not stop a value from one group
 * being passed where another is expected, and several groups reuse the same numbers with different
 * meanings.
 */
using UnityEngine;

/// <summary>
/// Every member is static (const fields are implicitly static), so each value is reached as
/// Types.NAME without creating an instance.
/// </summary>
public class Types
{
#region 下面是枚举
//----C# 版枚举(Enum) 定义开始-----------------

    public const int STAGE_TYPE_NORMAL          = 1 ;
    public const int STAGE_TYPE_BOSS            = 2 ;
    public const int STAGE_TYPE_SECRET          = 3 ;
    public const int STAGE_TYPE_SEMIBOSS        = 4 ;
    /// <summary>
    /// The five SPECIAL levels are consecutive, so level n is 10 + n; LV3 is 11 + 2 = 13. The
    /// UNLIMIT levels below follow the same pattern from 31, giving 30 + n.
    /// </summary>
    public const int STAGE_TYPE_SPECIAL_LV1     = 11 ;
    public const int STAGE_TYPE_SPECIAL_LV2     = 12 ;
    public const int STAGE_TYPE_SPECIAL_LV3     = 13 ;
    public const int STAGE_TYPE_SPECIAL_LV4     = 14 ;
    public const int STAGE_TYPE_SPECIAL_LV5     = 15 ;
    public const int STAGE_TYPE_UNLIMIT_LV1     = 31 ;
    public const int STAGE_TYPE_UNLIMIT_LV2     = 32 ;
    public const int STAGE_TYPE_UNLIMIT_LV3     = 33 ;
    public const int STAGE_TYPE_UNLIMIT_LV4     = 34 ;
    public const int STAGE_TYPE_UNLIMIT_LV5     = 35 ;
    public const int STAGE_TYPE_COLOSSEUM       = 21 ;      // 랭킹던젼 스테이지 
    public const int STAGE_TYPE_HUGOBOSS        = 99;

    /// <summary>
    /// FIELD_TYPE values skip 6, 7 and 13, which have no name in this list.
    /// </summary>
    public const int FIELD_TYPE_NORMAL         = 1 ;
    public const int FIELD_TYPE_EVENT          = 2 ;
    public const int FIELD_TYPE_DAILY          = 3 ;
    public const int FIELD_TYPE_UNLIMITE       = 4 ;
    public const int FIELD_TYPE_EXTREME        = 5 ;
    public const int FIELD_TYPE_ELITE          = 8 ;
    public const int FIELD_TYPE_EVENT_EX       = 9 ;	// EventField 'EX' Type Added.
    public const int FIELD_TYPE_HELL_1         = 10 ;
    public const int FIELD_TYPE_HELL_2         = 11 ; //DungeonFeild 중 sweep 가능한 지하감옥
    public const int FIELD_TYPE_INFINITE_TOWER = 12 ;
    public const int FIELD_TYPE_GOLD_DUNGEON   = 14 ;
    public const int FIELD_TYPE_EXP_DUNGEON    = 15 ;
    public const int FIELD_TYPE_HARD           = 16 ;
    public const int FIELD_TYPE_HERO           = 17 ;


    public const int MER_COUPON_HONOR           = 10701 ;
    public const int MER_COUPON_STAR            = 10702 ;

    public const int BATTLE_TYPE_ATTACK         = 1 ;
    public const int BATTLE_TYPE_DEFENCE        = 2 ;
    public const int BATTLE_TYPE_RECOVARY       = 3 ;
    public const int BATTLE_TYPE_SUPPORT        = 4 ;
    public const int BATTLE_TYPE_SPECIAL        = 5 ;

    public const int TRIBE_TYPE_WATER           = 1 ;
    public const int TRIBE_TYPE_WOOD            = 2 ;
    public const int TRIBE_TYPE_FIRE            = 3 ;
    public const int TRIBE_TYPE_NOTHING         = 4 ;

    /// <summary>
    /// Each _DEAD target is its living counterpart plus 10: SKILL_WHO_ENEMY 1 becomes
    /// SKILL_WHO_ENEMY_DEAD 11, and likewise 2 to 12, 3 to 13 and 4 to 14.
    /// </summary>
    public const int SKILL_WHO_ENEMY            = 1 ;
    public const int SKILL_WHO_SELF             = 2 ;
    public const int SKILL_WHO_OUR              = 3 ;
    public const int SKILL_WHO_EVERY            = 4 ;
    public const int SKILL_WHO_ENEMY_DEAD       = 11 ;
    public const int SKILL_WHO_SELF_DEAD        = 12 ;
    public const int SKILL_WHO_OUR_DEAD         = 13 ;
    public const int SKILL_WHO_EVERY_DEAD       = 14 ;
    public const int ATTACK_RNAGE_SINGLE        = 1 ;
    public const int ATTACK_RNAGE_VERTICAL      = 2 ;
    public const int ATTACK_RNAGE_HORIZN        = 3 ;
    public const int ATTACK_RNAGE_EVERY         = 4 ;

    /// <summary>
    /// This SKILL_TYPE set (1 to 3) and the later SKILL_TYPE_ACTIVE1 to SKILL_TYPE_LEADER set (1 to
    /// 5) overlap: value 2 is SKILL_TYPE_PASSIVE here but SKILL_TYPE_ACTIVE2 there, so a skill type
    /// must be read against the scheme it was written with.
    /// </summary>
    public const int SKILL_TYPE_ACTIVE          = 1 ;
    public const int SKILL_TYPE_PASSIVE         = 2 ;
    public const int SKILL_TYPE_SPECIAL         = 3 ;

    public const int SKILL_CAT_TURNLIMIT        = 1 ;
    public const int SKILL_CAT_UNLIMIT          = 2 ;
    public const int SKILL_CAT_RATE             = 3 ;
    
    /// <summary>
    /// BOSS_TYPE starts at 0, so a default-initialized int field reads as BOSS_TYPE_HUGEBOSS rather
    /// than as an absent type.
    /// </summary>
    public const int BOSS_TYPE_HUGEBOSS         = 0 ;
    public const int BOSS_TYPE_NORMAL           = 1 ;
    public const int BOSS_TYPE_LEADER           = 2 ;
    public const int BOSS_TYPE_NONEBATTLE       = 3 ;


    public const int ITEMPRODUCT_STAR           = 1 ;
    public const int ITEMPRODUCT_GOLD           = 2 ;
    public const int ITEMPRODUCT_HERO           = 3 ;
    public const int ITEMPRODUCT_ITEM           = 4 ;
    public const int ITEMPRODUCT_GACHA          = 5 ;
    /// <summary>
    /// ITEMPRODUCT_NONE is 6, not 0, so an unset int does not mean none in this group.
    /// </summary>
    public const int ITEMPRODUCT_NONE           = 6 ;
    public const int ITEMPRODUCT_AP             = 7 ;
    public const int ITEMPRODUCT_POINT          = 8 ;


    public const int SKILL_AI_TYPE_HEAL         = 1 ;
    public const int SKILL_AI_TYPE_REVIVAL      = 2 ;
    public const int SKILL_AI_TYPE_DEBUFFCANCEL = 3 ;
    public const int SKILL_AI_TYPE_BUFF         = 4 ;
    public const int SKILL_AI_TYPE_BUFFCANCEL   = 5 ;
    public const int SKILL_AI_TYPE_ATTACK       = 6 ;


	/// <summary>
	/// World types step by 100 (0, 100, 200) rather than by 1.
	/// </summary>
	public const int WORLD_TYPE_NORMAL			= 0 ;
	public const int WORLD_TYPE_EXTREME			= 100 ;
    public const int WORLD_TYPE_SPECIAL			= 200 ;

    /// <summary>
    /// _dSTAGE_TYPE shares 1 to 4 with STAGE_TYPE above, but 11 here is _dSTAGE_TYPE_DAILY while
    /// STAGE_TYPE uses 11 for SPECIAL_LV1, so the two sets are not interchangeable.
    /// </summary>
    public const int _dSTAGE_TYPE_NORMAL        = 1 ;
    public const int _dSTAGE_TYPE_BOSS          = 2 ;       // 보스 스테이지 
    public const int _dSTAGE_TYPE_SECRET        = 3 ;       // 비밀 스테이지 
    public const int _dSTAGE_TYPE_BOSS_SMALL    = 4 ;       // 미니 보스 스테이지 
    public const int _dSTAGE_TYPE_DAILY         = 11 ;      // 데일리 던젼 스테이지 
    public const int _dSTAGE_TYPE_GOLD_AND_EXP_DUNGEON = 12 ;   // 데일리 던젼 스테이지 
    
    /// <summary>
    /// Hell, event and elite stages use the tens digit 7, 8 and 9 for the mode and 1 to 4 for the
    /// kind, but their kind order (normal, mini boss, boss, secret) differs from the base values
    /// above, where boss is 2, secret is 3 and mini boss is 4; the units digit cannot be mapped
    /// onto the base values by itself.
    /// </summary>
    public const int _dSTAGE_TYPE_HELL_NORMAL           = 71 ;      // 지옥 이벤트 
    public const int _dSTAGE_TYPE_HELL_BOSS_SMALL       = 72 ;      // 지옥 미니 보스 스테이지 (현재 x)
    public const int _dSTAGE_TYPE_HELL_BOSS             = 73 ;      // 지옥 보스 스테이지      (현재 x)
    public const int _dSTAGE_TYPE_HELL_SECRET           = 74 ;      // 지옥 비밀 스테이지      (현재 x)
    
    public const int _dSTAGE_TYPE_EVENT_NORMAL          = 81 ;      // 이벤트 노말 
    public const int _dSTAGE_TYPE_EVENT_BOSS_SMALL      = 82 ;      // 이벤트 미니 보스 스테이지 (현재 x)
    public const int _dSTAGE_TYPE_EVENT_BOSS            = 83 ;      // 이벤트 보스 스테이지      (현재 x)
    public const int _dSTAGE_TYPE_EVENT_SECRET          = 84 ;      // 이벤트 비밀 스테이지      (현재 x)
    
    public const int _dSTAGE_TYPE_ELITE_NORMAL          = 91 ;      // 엘리트 노말 
    public const int _dSTAGE_TYPE_ELITE_BOSS_SMALL      = 92 ;      // 엘리트 미니 보스 스테이지 (현재 x)
    public const int _dSTAGE_TYPE_ELITE_BOSS            = 93 ;      // 엘리트 보스 스테이지      (현재 x)
    public const int _dSTAGE_TYPE_ELITE_SECRET          = 94 ;      // 엘리트 비밀 스테이지      (현재 x)

    /// <summary>
    /// REWARD_TYPE (1 to 5) and _dREWARD_ETC_TYPE (1 to 8) are separate numberings; 3 is HERO in
    /// the first and AP in the second.
    /// </summary>
    public const int REWARD_TYPE_ITEM           = 1 ; 
    public const int REWARD_TYPE_EQUIP          = 2 ;
    public const int REWARD_TYPE_HERO           = 3 ;
    public const int REWARD_TYPE_PLUNDER        = 4 ;
    public const int REWARD_TYPE_CHOICE         = 5 ;


    /// <summary>
    /// These name the two values of a bool side flag: true for the user's side, false for the
    /// enemy's.
    /// </summary>
    public const bool _dIS_USER                 = true ;
    public const bool _dIS_ENEMY                = false ;
    
    public const int SKILL_TYPE_ACTIVE1         = 1 ;   // 배틀 시작시 자신의 의향과 일정 확률에 따라 발동하는 스킬
    public const int SKILL_TYPE_ACTIVE2         = 2 ;
    public const int SKILL_TYPE_PASSIVE1        = 3 ;   // 오토바틀 진입시 
    public const int SKILL_TYPE_PASSIVE2        = 4 ;   // 필드 진입시 
    public const int SKILL_TYPE_LEADER          = 5 ;   // 진입하면 활성화되는 리더스킬
    
    public const int eGRADE_NORMAL              = 1 ;
    public const int eGRADE_HIGH                = 2 ;
    public const int eGRADE_BEST                = 3 ;   
    

    /// <summary>
    /// Explore costs use 2 for cash and 3 for gold, while _dCOST_TYPE below uses 1 for gold and 4
    /// for cash, so a cost type must be checked against its own group.
    /// </summary>
    public const int _dEXPLORE_COST_TYPE_CASH   = 2 ;
    public const int _dEXPLORE_COST_TYPE_GOLD   = 3 ;

    public const int _dSHADER_SET_NONE          = 0 ;
    public const int _dSHADER_SET_1             = 1 ;
    public const int _dSHADER_SET_2             = 2 ;
    public const int _dSHADER_SET_3             = 3 ;
    public const int _dSHADER_SET_4             = 4 ;
    public const int _dSHADER_SET_5             = 5 ;
    /// <summary>
    /// _dSHADER_SET_MAX equals _dSHADER_SET_5, so it is an inclusive bound: sets run from 1 to 5,
    /// with 0 as NONE.
    /// </summary>
    public const int _dSHADER_SET_MAX           = 5 ;
    
    /// <summary>
    /// _dATLAS_* and ATLAS_* both put ITEM at 0 but put EQUIP at 1 and 2 respectively, so values
    /// from the two atlas groups cannot be mixed.
    /// </summary>
    public const int _dATLAS_ITEM               = 0 ;
    public const int _dATLAS_EQUIP              = 1 ;
    public const int _dATLAS_HEROS              = 2 ;
    
    /// <summary>
    /// Each notice type's value is its suffix plus one: TYPE_1 is 2 and TYPE_3 is 4.
    /// </summary>
    public const int _dSERVER_NOTICE_TYPE_1         = 2 ;   // 이벤트 , 강제 변경이 필요한 경우
    public const int _dSERVER_NOTICE_TYPE_2         = 3 ;   // 강제 서버 점검
    public const int _dSERVER_NOTICE_TYPE_3         = 4 ;   // 서버 점검
    
    public const int _dACCOUNT_TYPE_NORMAL          = 0 ;
    public const int _dACCOUNT_TYPE_SNS_GOOLE_PLUS  = 1 ;
    public const int _dACCOUNT_TYPE_SNS_FACEBOOK    = 2 ;
    
    public const int _dMAKE_EQUIP_MAT_TYPE_ITEM     = 1 ;
    public const int _dMAKE_EQUIP_MAT_TYPE_EQUIP    = 2 ;
    
    public const int _dREWARD_ETC_TYPE_GOLD         = 1 ;
    public const int _dREWARD_ETC_TYPE_STAR         = 2 ;
    public const int _dREWARD_ETC_TYPE_AP           = 3 ;
    public const int _dREWARD_ETC_TYPE_HONOR        = 4 ;
    public const int _dREWARD_ETC_TYPE_HERO         = 5 ;
    public const int _dREWARD_ETC_TYPE_HERO_CARD    = 6 ;
    public const int _dREWARD_ETC_TYPE_ETC          = 7 ;
    public const int _dREWARD_ETC_TYPE_DRAGON_ORB   = 8 ;
    
    public const int _dCOST_TYPE_GOLD               = 1 ;
    public const int _dCOST_TYPE_STAR               = 2 ;
    public const int _dCOST_TYPE_ITEM               = 3 ;
    public const int _dCOST_TYPE_CASH               = 4 ;
    public const int _dCOST_TYPE_DRGN               = 5 ;

    public const int ATLAS_ITEM         = 0 ;
    public const int ATLAS_OTHER        = 1 ;
    public const int ATLAS_EQUIP        = 2 ;
    
    /// <summary>
    /// Equipment rarity values rise in list order from NORMAL_EQUIP 1 to LEGEND_EQUIP 4.
    /// </summary>
    public const int NORMAL_EQUIP       = 1 ;
    public const int RARE_EQUIP         = 2 ;
    public const int HERO_EQUIP         = 3 ;
    public const int LEGEND_EQUIP       = 4 ;
	
	/// <summary>
	/// The CS page codes are strings, not ints, so they compare by string equality and cannot be
	/// mixed with the int groups.
	/// </summary>
	public  const   string  _dTYPE_CS_PAGE_MAIN         = "1" ;
	public  const   string  _dTYPE_CS_PAGE_1_1          = "2" ;
	public  const   string  _dTYPE_CS_PAGE_FAQ          = "3" ;
	public  const   string  _dTYPE_CS_PAGE_EVENT        = "4" ;
	public  const   string  _dTYPE_CS_PAGE_NOTICE       = "5" ;
	public  const   string  _dTYPE_CS_PAGE_TERM         = "6" ;

	public  const   int     CHAT_OBTAIN_ITEM            = 1 ;
    public  const   int     CHAT_OBTAIN_EQUIP           = 2 ;
    public  const   int     CHAT_OBTAIN_HERO            = 3 ;

    public const int IS_SEND_NOT_HONOR_FRIEND           = 0 ;
    public const int IS_SEND_HONOR_FRIEND               = 1 ;



    /// <summary>
    /// Deeplink targets are distinct powers of two, so several can be combined with | into one int
    /// and tested with &amp;; for example fieldBoss | pvp is 1 | 16 = 17.
    /// </summary>
    public const int _dDEEPLINK_GO_fieldBoss = 1 ;
    public const int _dDEEPLINK_GO_hugeBoss = 2 ;
    public const int _dDEEPLINK_GO_lobby = 4 ;
    public const int _dDEEPLINK_GO_landPlunder = 8 ;
    public const int _dDEEPLINK_GO_pvp = 16 ;
    public const int _dDEEPLINK_GO_localSearch = 32 ;
    public const int _dDEEPLINK_GO_siege = 64 ;

    /// <summary>
    /// Alarm flags use the same bit positions as the deeplink flags, except that 4 is night here
    /// but lobby there.
    /// </summary>
    public const int _dALARM_fieldBoss = 1 ;
    public const int _dALARM_hugeBoss = 2 ;
    public const int _dALARM_night = 4 ;
    public const int _dALARM_landPlunder = 8 ;
    public const int _dALARM_pvp = 16 ;
    public const int _dALARM_localSearch = 32 ;
    public const int _dALARM_siege = 64 ;

    /// <summary>
    /// Event types run from 1 to 15 without gaps.
    /// </summary>
    public const int EVT_TYPE_ITEM_DROP_RATE                    = 1 ;
    public const int EVT_TYPE_EXP_DROP_RATE                     = 2 ;
    public const int EVT_TYPE_LORD_EXP_DROP_RATE                = 3 ;
    public const int EVT_TYPE_AP_DC                             = 4 ;
    public const int EVT_TYPE_HERO_GACHA_RATE                   = 5 ;
    public const int EVT_TYPE_NEWLAND                           = 6 ;
    public const int EVT_TYPE_HERO_STRENGTHEN_GOLD_DC           = 7 ;
    public const int EVT_TYPE_HERO_EXP_GOLD_DC                  = 8 ;
    public const int EVT_TYPE_HERO_EVO_GOLD_DC                  = 9 ;
    public const int EVT_TYPE_HERO_MERGE_GOLD_DC                = 10 ;
    public const int EVT_TYPE_HERO_LIMIT_BREAK_GOLD_DC          = 11 ;
    public const int EVT_TYPE_EQUIP_ENCHANT_GOLD_DC             = 12 ;
    public const int EVT_TYPE_EQUIP_MERGE_GOLD_DC               = 13 ;
    public const int EVT_TYPE_BUY_GOLD                          = 14 ;
    public const int EVT_TYPE_GOLD_DROP_RATE                    = 15;

    /// <summary>
    /// The stored values differ from the numbers in the FPS30 and FPS60 names, so compare against
    /// these constants rather than against those numbers.
    /// </summary>
    public const int FPS_LOW                        = 16;
    public const int FPS30                          = 26;
    public const int FPS60                          = 30;

//----C# 版枚举(Enum) 定义结束-------
#endregion

    
    //***   쉐이더 패스(경로)   ***
    public static string[] _dHERO_SHADER_NAME =
    {
          "Shaders/Toon+SpecTex+Nolight"            //그림자 & 외곽선
        , "Shaders/BasicDiffuse"                    //외곽선
        , "Shaders/MyDiffuseGrayscale"              //흑백
        , "Shaders/HitShader"                       //피격
        , "Shaders/ColorBalance"                    //지하감옥, 스테이지 아이콘
        , "Shaders/MY2PassAlpha"                    //부활
        , "Shaders/MatCap_Plain_Additive"           //히어로 조각 낼 때 타격받고 발광하는 Additive
        , "Shaders/Toon+SpecTex+Nolight_2"          //그림자 & 외곽선 + 히어로 뽑을 때 필요한 Color 변경 기능
    } ;
}

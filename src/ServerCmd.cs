/// <summary>
/// A static table of named integer codes, as public const fields, with no state or methods. Names
/// sharing a prefix mostly sit in one numeric block, such as NEWLAND_ in 9800–9882 or EVENT_PVP_ in
/// 6200–6222, and paired variants tend to differ by 2 (MER_MERGE 780, MER_MERGE_AGAIN 782).
/// Declaration order does not follow numeric order: GET_USERINFO (400) is declared after GET_MERS
/// (600). Blocks are not always contiguous either: EXCHANGE_ITEM_LIST (9852) falls among the
/// NEWLAND_ codes. Because these are const, C# copies each value into the code that uses it, so
/// changing a value only takes effect where that code is recompiled.
/// </summary>
public class ServerCmd
{
	public const int SERVER_CHECK_FREE_PASS = 80;

	public const int CHECK_TETRIS = 90;

	public const int GET_VERSION = 100;

	public const int SERVER_TIME = 110;

	public const int LOGIN_SNS = 302;

	public const int LOGIN_CONTINUE_SNS = 307;

	public const int REGISTER_SNS = 312;

	public const int PING = 310;

	public const int SET_PASSWORD = 315;

	public const int CHANGE_PASSWORD = 317;

	public const int UNREGISTER = 330;

	public const int CANCEL_UNREGISTER = 335;

	public const int PUSH_KEY_REGIST = 340;

	public const int GCM_SWITCH = 350;

	public const int GPS_SWITCH = 352;

	public const int GET_ATTENDANCE_BOARD = 360;

	public const int SET_ATTENDANCE = 365;

	public const int GET_EVENT_REWARD_INFO = 372;

	public const int GET_EVENT_REWARD_DETAIL_INFO = 374;

	public const int RECEIVE_EVENT_REARD = 376;

	public const int GET_SERVER_NOTICE = 390;

	public const int GET_COMMAND_LIST = 440;

	public const int SET_COMMAND_LIST = 442;

	public const int BUY_COMMAND = 446;

	public const int GET_LORD_LIST = 500;

	public const int GET_MERS = 600;

	public const int GET_USERINFO = 400;

	public const int MER_SLOT_EXTEND = 430;

	public const int ITEM_SLOT_EXTEND = 432;

	public const int EQUIP_SLOT_EXTEND = 434;

	public const int AP_RESTORE = 410;

	public const int REGIST_LEADER_HERO = 590;

	public const int GET_INVOKED_ITEM_BOOST_LIST = 490;

	public const int MER_FIRE = 610;

	public const int MER_EVO = 650;

	public const int MER_UPGRADE = 740;

	public const int MER_BREAK_LIMIT = 730;

	public const int MER_MERGE = 780;

	public const int MER_MERGE_AGAIN = 782;

	public const int MER_FUSION_NORMAL = 784;

	public const int MER_FUSION_NORMAL_AGAIN = 786;

	public const int MER_FUSION_HIGH = 788;

	public const int MER_FUSION_HIGH_AGAIN = 790;

	public const int MER_CHECK_GOTCHA_PAN = 750;

	public const int MER_HIRE_HERO_GOTCHA_PAN = 3630;

	public const int MER_GET_LEFT_TIME_LIST = 40000;

	public const int MER_UPGRADE_BY_ITEM = 742;

	public const int MONBOOK_LIST = 700;

	public const int MONBOOK_RECIEVE = 710;

	public const int USE_HERO_SKILL_POTION = 760;

	public const int USE_HERO_LEVEL_POTION = 770;

	public const int HERO_LEVEL_UP_BY_MATERIAL_HERO = 772;

	public const int GET_INVENTORY = 800;

	public const int GET_PARTY_ALL = 1505;

	public const int SET_PARTY_ALL = 1515;

	public const int SET_PARTY_ALL_NEW = 1517;

	public const int SET_PARTY_ALL_NEW2 = 1519;

	public const int SET_PARTY_TALENT = 1521;

	public const int SHOP_LIST = 3500;

	public const int GET_SHOP_LIST = 3502;

	public const int BUY_SHOP_ITEM = 3504;

	public const int BUY_SHOP_ITEM_PRODUCT_CODE = 3506;

	public const int GET_EVENT_SHOP_LIST = 3508;

	public const int IS_EVENT_SHOP_OPEN = 3522;

	public const int ITEM_SELL = 3530;

	public const int ITEM_USE_STAR = 3560;

	public const int ITEM_USE_GOLDBOX = 3565;

	public const int ITEM_USE_HONOR = 3575;

	public const int ITEM_USE_MER_BOX = 3610;

	public const int ITEM_USE_STAR_BOX = 3600;

	public const int FIELD_CLEAR_LIST = 3005;

	public const int FIELD_CLEAR_INFO = 3000;

	public const int GET_FIELD_CLEAR_REWARD = 3008;

	public const int FIELD_SPECIAL_DATA = 3090;

	public const int FIELD_SPECIAL_VIP_BUY_PLAY_CNT = 3092;

	public const int FIELD_FORCE_CLEAR_INFO = 3094;

	public const int FIELD_FORCE_CLEAR_USE = 3096;

	public const int BATTLE_START = 3040;

	public const int BATTLE_CONTINUE = 3055;

	public const int BATTLE_COMPLETE = 3060;

	public const int FRIEND_BOSS_CREATE = 21000;

	public const int RAID_BOSS_LIST = 21010;

	public const int RAID_BOSS_JOIN = 21020;

	public const int RAID_BOSS_INFO = 21030;

	public const int RAID_BOSS_MY_RANK = 21035;

	public const int RAID_BOSS_ADD_DAMAGE = 21040;

	public const int RAID_BOSS_COMPLETE = 21050;

	public const int RAID_ITEM_LIMIT = 21052;

	public const int RAID_BOSS_SIMPLE_LIST = 21012;

	public const int TUTORIAL_CHECK = 22000;

	public const int TUTORIAL_COMPLETE = 22010;

	public const int RECEIVE_JUMPING_REWARD = 22012;

	public const int FRIEND_RECOMMEND_LIST = 5000;

	public const int FRIEND_RECOMMEND_LIST_NONE_FIELD = 5002;

	public const int FRIEND_INVITATIONS = 5015;

	public const int FRIEND_LIST = 5010;

	public const int FRIEND_INVITE = 5030;

	public const int FRIEND_DELETE = 5040;

	public const int FRIEND_INVITE_ACCEPT = 5050;

	public const int FRIEND_INVITE_REJECT = 5060;

	public const int FRIEND_SERCH = 5070;

	public const int VISIT_FRIEND = 5090;

	public const int FRIEND_MER_INFO = 5100;

	public const int CLS_INFO = 6000;

	public const int CLS_NEW_START = 6012;

	public const int CLS_TOP_RANKING = 6020;

	public const int CLS_FRIEND_RANKING = 6110;

	public const int CLS_TARGET_RANKING = 6070;

	public const int CLS_COMPLETE = 6040;

	public const int CLS_RESTART_TIME_CLEAR = 6120;

	public const int CLS_VIP_BUY_PLAY_CNT = 6122;

	public const int FRIENDLY_MATCH = 6100;

	public const int CLS_HISTORY = 6130;

	public const int CLS_GET_ENEMY_LIST = 6005;

	public const int CLS_NEW_GET_ENEMY_LIST = 6014;

	public const int GET_TRADE_SHOP_INFO = 6140;

	public const int BUY_TRADE_SHOP = 6150;

	public const int CHANGE_TRADE_SHOP_INFO = 6145;

	public const int BATTLE_HISTORY = 10010;

	public const int GET_VIP_INFO = 9720;

	public const int MESSAGE_LIST = 7000;

	public const int GET_MESSAGE_ITEM = 7010;

	public const int DELETE_TEXT_MESSAGE = 7020;

	public const int MESSAGE_SEND_HONOR = 7030;

	public const int ACHIEVE_LIST = 8000;

	public const int RECIEVE_ACHIEVE_REWARD = 8010;

	public const int TALENT_LIST = 9000;

	public const int TALENT_INIT = 9010;

	public const int TALENT_APPLY = 9020;

	public const int TALENT_POINT_BUY = 9030;

	public const int EQUIP_LIST = 870;

	public const int EQUIP_SELL = 880;

	public const int EQUIP_EQUIP = 890;

	public const int EQUIP_RELEASE = 892;

	public const int EQUIP_ENCHANT = 900;

	public const int EQUIP_ENCHANT_STRAIGHT = 902;

	public const int EQUIP_MERGE = 910;

	public const int PRODUCT_EQUIP = 920;

	public const int INSERT_JEWEL = 930;

	public const int EQUIP_SOCKET_ADD = 950;

	public const int DISCHARGE_JEWEL = 960;

	public const int GET_SALE_LOCK_LIST = 940;

	public const int SET_SALE_LOCK_LIST = 942;

	public const int GUILD_CREATE = 9100;

	public const int GUILD_CHECK_DUPLICATE_NAME = 9102;

	public const int GUILD_MYINFO = 9105;

	public const int GUILD_RECOMMEND_LIST = 9110;

	public const int GUILD_INFO = 9120;

	public const int GUILD_SET_ATTENDANCE = 9130;

	public const int GUILD_RECEIVE_ATTENDANCE_REWARD = 9132;

	public const int GUILD_JOIN_REQUEST_LIST = 9140;

	public const int GUILD_SEARCH = 9150;

	public const int GUILD_DESCRIPTION_SET = 9160;

	public const int GUILD_NOTICE_SET = 9170;

	public const int GUILD_JOIN_REQUEST = 9200;

	public const int GUILD_JOIN_REQUEST_CANCEL = 9205;

	public const int GUILD_UNREGISTER = 9210;

	public const int GUILD_JOIN_ACCEPT = 9220;

	public const int GUILD_BAN_USER = 9230;

	public const int GUILD_SEND_MESSAGE = 9240;

	public const int GUILD_TYPE_SET = 9250;

	public const int GUILD_JOIN_REQUEST_USER_LIST = 9260;

	public const int GUILD_DESTROY = 9270;

	public const int GUILD_APPOINT_ELDER = 9280;

	public const int GUILD_DISMISS_ELDER = 9290;

	public const int SET_GUILD_MASTER = 9292;

	public const int GUILD_BATTLE_INFO = 9300;

	public const int GUILD_BATTLE_VIP_BUY_PLAY_CNT = 9360;

	public const int GUILD_WEAPON_MAKE = 9372;

	public const int GUILD_BATTLE_START = 9330;

	public const int GUILD_BATTLE_COMPLETE = 9350;

	public const int GET_EXPLORE_LIST = 10100;

	public const int GET_EXPLORE_START = 10110;

	public const int GET_EXPLORE_CLEAR = 10120;

	public const int GET_EXPLORE_CANCEL = 10130;

	public const int GET_EXPLORE_QUICK_CLEAR = 10140;

	public const int GUILD_RAID_BOSS_SUMMON_IMMEDIATELY = 30092;

	public const int GUILD_RAID_BOSS_LIST_ALL = 30117;

	public const int GUILD_WAR_TOP_LIST = 9420;

	public const int GUILD_WAR_SELECT = 9430;

	public const int GUILD_WAR_START = 9440;

	public const int GUILD_WAR_COMPLETE = 9450;

	public const int GUILD_WAR_GUILD_RANK_LIST = 9460;

	public const int GUILD_WAR_USER_RANK_LIST = 9470;

	public const int GUILD_WAR_CASTLE_INFO = 9480;

	public const int GUILD_WAR_GUILD_SELECTED = 9490;

	public const int GUILD_WAR_WAVE_CLEAR = 9500;

	public const int NETHER_WORLD_STATE = 31000;

	public const int NETHER_WORLD_VALUE = 31010;

	public const int GET_GUILD_RANKING = 9600;

	public const int GET_GUILD_MEMBER_RANKING = 9602;

	public const int PLUNDER_TARGET_LIST = 9620;

	public const int PLUNDER_START = 9630;

	public const int PLUNDER_FOR_DEATHNOTE_START = 9635;

	public const int PLUNDER_COMPLETE = 9640;

	public const int PLUNDER_FOR_DEATHNOTE_COMPLETE = 9645;

	public const int PLUNDER_REVENGE_LIST = 9650;

	public const int PLUNDER_GET_PROVO_MSG = 9660;

	public const int PLUNDER_SET_PROVO_MSG = 9670;

	public const int PLUNDER_ADD_DEATHNOTE = 9680;

	public const int PLUNDER_DEATHNOTE_LIST = 9690;

	public const int PLUNDER_DEFECE_REWARD = 9695;

	public const int GET_ALL_NOTIFY_LIST = 22100;

	public const int GET_NOTIFY = 22110;

	public const int SET_NOTIFY = 22120;

	public const int USE_COUPON_MESSAGE = 40010;

	public const int USE_COUPON_DIRECT = 40020;

	public const int USE_COUPON_MESSAGE_HIDE_USER = 40162;

	public const int INFINITE_ORDEAL_INFO = 9700;

	public const int INFINITE_ORDEAL_START = 9702;

	public const int INFINITE_ORDEAL_END = 9704;

	public const int INFINITE_ORDEAL_RESET = 9706;

	public const int INFINITE_CHALLENGE_INFO = 9710;

	public const int INFINITE_CHALLENGE_START = 9712;

	public const int INFINITE_CHALLENGE_END = 9714;

	public const int INFINITE_CHALLENGE_GET_REWARD = 9716;

	public const int INFINITE_CHALLENGE_RESET = 9718;

	public const int INFINITE_CHALLENGE_ADD_FLOOR = 9722;

	public const int NEWLAND_MY_INFO = 9800;

	public const int NEWLAND_SEARCH_FOR_PLUNDER = 9802;

	public const int NEWLAND_MY_INFO_SIMPLE = 9804;

	public const int NEWLAND_PLUNDER_START = 9806;

	public const int NEWLAND_SEARCH_FOR_NEAR_OCCUPY = 9808;

	public const int NEWLAND_RESERVE_FOR_NEAR_OCCUPY = 9810;

	public const int NEWLAND_OCCUPY_START = 9812;

	public const int NEWLAND_SEARCH_ALL_AREA_OCCUPY = 9814;

	public const int NEWLAND_EXPLORER_LAND = 9816;

	public const int NEWLAND_REGISTER = 9818;

	public const int NEWLAND_CHANGE_NAME = 9820;

	public const int NEWLAND_DISCARD = 9822;

	public const int NEWLAND_UPGRADE = 9824;

	public const int NEWLAND_RECLAIM_GIVE_UP = 9826;

	public const int NEWLAND_SET_PROVOCATION_MESSAGE = 9828;

	public const int NEWLAND_PROTECT_LAND = 9830;

	public const int NEWLAND_GET_MY_HIRE_SOLDIER_LIST = 9834;

	public const int NEWLAND_REGISTER_HIRE_SOLDIER = 9836;

	public const int NEWLAND_UNREGISTER_HIRE_SOLDIER = 9838;

	public const int NEWLAND_GET_HIRE_SOLDIER_LIST = 9840;

	public const int NEWLAND_SET_HIRE_SOLDIER = 9842;

	public const int NEWLAND_RECLAIM_ENEMY_INFO = 9844;

	public const int NEWLAND_RECLAIM_START = 9846;

	public const int NEWLAND_RECEIVE_LAND_REWARD = 9848;

	public const int NEWLAND_RECEIVE_HOME_LAND_REWARD = 9850;

	public const int NEWLAND_EXCHANGE_LAND_PIECE = 9856;

	public const int NEWLAND_HOME_LAND_UPGARDE = 9858;

	public const int NEWLAND_HOME_LAND_UPGARDE_RESET = 9860;

	public const int NEWLAND_RESERVE_LAND_CANCEL = 9862;

	public const int NEWLAND_GET_HISTORY = 9864;

	public const int NEWLAND_GET_HISTORY_DATA = 9866;

	public const int NEWLAND_RECEIVE_HISTORY_REWARD = 9868;

	public const int NEWLAND_RECEIVE_AX_REARD = 9870;

	public const int NEWLAND_HOT_LAND_LIST_INFO = 9872;

	public const int NEWLAND_DETAIL_INFO_HOT_LAND = 9874;

	public const int NEWLAND_RESERVE_FOR_HOT_LAND_OCCUPY = 9876;

	public const int NEWLAND_START_HOT_LAND_OCCUPY = 9878;

	public const int NEWLAND_GET_EVENT_PLUNDER_INFO = 9880;

	public const int NEWLAND_START_EVENT_PLUNDER = 9882;

	public const int CLEAR_TICKET_INFO = 3098;

	public const int CLEAR_TICKET_USE = 3100;

	public const int CLEAR_TICKET_BUY = 3102;

	public const int EXCHANGE_ITEM_LIST = 9852;

	public const int EXCHANGE_ITEM_TRADE = 9854;

	public const int EVENT_PVP_GET_LIST = 6200;

	public const int EVENT_PVP_GET_INFO = 6202;

	public const int EVENT_PVP_ENEMY_LIST = 6204;

	public const int EVENT_PVP_BATTLE_START = 6208;

	public const int EVENT_PVP_ENEMY_LIST_WITH_REPLAY = 6222;

	public const int EVENT_PVP_BATTLE_START_WITH_REPLAY = 6220;

	public const int EVENT_PVP_BATTLE_COMPLETE = 6210;

	public const int EVENT_PVP_GET_RANK = 6212;

	public const int EVENT_PVP_GET_ALL_PARTY_LIST = 6214;

	public const int EVENT_PVP_SET_PARTY = 6216;

	public const int EVENT_PVP_JOIN = 6218;

	public const int PROTOCOL_SEQUENCE = 70000;

	public const int OPEN_CONTROL_LIST = 10204;

	public const int HOT_TIME_EVENT = 10200;

	public const int HERO_BUFF_EVENT = 10202;

	public const int CHECK_GROWTH_LORD_PACKAGE = 3510;

	public const int BUY_GROWTH_LORD_PACKAGE = 3512;

	public const int GET_MONTHLY_SHOP_ITEM_LIST = 3514;

	public const int GET_MONTHLY_SHOP_ITEM_DAILY_REWARD = 3516;

	public const int GET_MY_MONTHLY_SHOP_INFO = 3518;

	public const int BUY_MONTHLY_SHOP_ITEM = 3520;

	public const int GET_ACCUM_MILEAGE = 3524;

	public const int USE_ACCUM_MILEAGE = 3526;

	public const int BUY_ACCUM_MILEAGE_REWARD = 3528;

	public const int GET_MY_COSTUME_INFO = 12010;

	public const int ENCHANT_COSTUME = 12012;

	public const int SET_COSTUME = 12018;

	public const int UNSET_COSTUME = 12020;

	public const int BUY_COSTUME = 12022;

	public const int BUY_COSTUME_PACKAGE = 12024;

	public const int SET_COSTUME_VISIBLE = 12026;

	public const int GET_COSTUME_TOP_SALE = 12014;

	public const int GET_COSTUME_TOP_UPDATE = 12016;

	public const int GUILD_STRUGGLE_INFO = 3900;

	public const int GUILD_STRUGGLE_RANK = 3902;

	public const int GUILD_STRUGGLE_SEARCH = 3904;

	public const int GUILD_STRUGGLE_SPACE_SEARCH = 3906;

	public const int GET_GUILD_STRUGGLE_ENEMY_INFO = 3908;

	public const int START_GUILD_STRUGGLE = 3950;

	public const int GIVE_UP_GUILD_STRUGGLE = 3920;

	public const int GUILD_STRUGGLE_HISTORY = 3910;

	public const int GUILD_STRUGGLE_REPLAY_DATA = 3912;

	public const int GUILD_STRUGGLE_GET_SEAL = 3914;

	public const int GUILD_STRUGGLE_BUY_BATTLE_POINT = 3916;

	public const int GUILD_STRUGGLE_SET_PARTY = 3918;

	public const int GUILD_STRUGGLE_MY_INFO = 3922;

	public const int GUILD_STRUGGLE_OCCUPY_RANK = 3924;

	public const int GUILD_STRUGGLE_GIVE_UP_LIST = 3926;

	public const int GUILD_STRUGGLE_GET_REWARD = 3952;

	public const int GUILD_STRUGGLE_CHECK_REWARD = 3954;

	public const int GET_TAPJOY_GIFT = 41923;

	public const int SET_CLIENT_EXCEPTION = 40130;

	public const int GET_MY_ROULETTE_EVENT_INFO = 3700;

	public const int GET_ROULETTE_FINISH_REWARD = 3702;

	public const int SELECT_ROULETTE_FINISH_REWARD = 3704;

	public const int RUN_ROULETTE = 3706;

	public const int RETRY_ROULETTE = 3708;

	public const int ADDITIONAL_RUN_ROULETTE = 3710;

	public const int CHANGE_NICK_NAME = 3800;
}

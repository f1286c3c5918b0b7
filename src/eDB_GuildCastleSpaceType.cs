// Column indexes of the guild_castle_space_info table, as DBReaderGuildCastleSpaceInfo reads them (11 columns).
public enum eDB_GuildCastleSpaceType
{
	STATUS,
	CASTLE_SPACE_INFO_NO,
	CASTLE_INFO_NO,
	SPACE_NUM,
	COLD_OCCUPY_BONUS,
	OCCUPY_BONUS,
	HOT_OCCUPY_BONUS,
	TOKEN_BONUS,
	REWARD_INFO_NO,
	MISSION_INFO_NO,
	MAP_NAME,
}

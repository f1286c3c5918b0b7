// Column indexes of the guild_castle_info table, as DBReaderGuildCastleInfo reads them (15 columns).
public enum eDB_GuildCastleType
{
	STATUS,
	CASTLE_INFO_NO,
	CASTLE_NAME,
	START_GUILD_LEVEL,
	END_GUILD_LEVEL,
	CASTLE_TYPE,
	GRADE_TYPE,
	DESCRIPTION,
	CASTLE_ICON,
	SPACE_NUM,
	RANKING_REWARD_GROUP_NO,
	BUFF_ITEM_INFO_NO,
	FIELD_MAP_PREFAB_NAME,
	UNUSED_1,
	UNUSED_2,
}

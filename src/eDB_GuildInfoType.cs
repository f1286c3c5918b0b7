// Column indexes of the guild_info table, as DBReaderGuildInfo reads them (9 columns).
public enum eDB_GuildInfoType
{
	GUILD_LEVEL,
	NEED_FAME_EXP,
	NEED_PEACE_EXP,
	NEED_RESEARCH_EXP,
	MAX_MEMBER,
	GOLD_BUFF,
	ITEM_BUFF,
	BOSS_BATTLE_INFO_NO,
	BG_NAME,
}

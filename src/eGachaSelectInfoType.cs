// Column indexes of the gacha_select_info table, as DBReaderGachaSelect reads them (5 columns).
public enum eGachaSelectInfoType
{
	STATUS,
	ITEM_INFO_NO,
	REWARD_TYPE,
	REWARD_INFO_NO,
	REWARD_COUNT,
}

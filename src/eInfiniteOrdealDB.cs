// Column indexes of the infinite_ordeal table, as DBReaderInfiniteOrdeal reads them (12 columns).
public enum eInfiniteOrdealDB
{
	STAGE_ID,
	STAGE_NAME,
	STAGE_NO,
	RESTRICTION,
	RESTRICTION_COUNT,
	STAGE_INFO_NO,
	TYPE_1,
	INFO_NO_1,
	COUNT_1,
	TYPE_2,
	INFO_NO_2,
	COUNT_2,
}

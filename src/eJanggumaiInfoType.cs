// Column indexes of the janggumai_info table, as DBReaderJanggumai reads them (10 columns).
public enum eJanggumaiInfoType
{
	INFO_NO,
	RANGE_1,
	RANGE_2,
	RANGE_3,
	RANGE_4,
	RANGE_5,
	RANGE_6,
	PROBABILITY,
	UNUSED_1,
	UNUSED_2,
}

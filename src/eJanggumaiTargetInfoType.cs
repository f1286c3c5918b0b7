// Column indexes of the janggumai_target_info table, as DBReaderJanggumaiTargetInfo reads them (8 columns).
public enum eJanggumaiTargetInfoType
{
	STATUS,
	JANGGUMAI_TARGET_INFO_NO,
	JANGGUMAI_INFO_NO,
	JANGGUMAI_TARGET_TYPE,
	TARGET_NO,
	LEVEL,
	AMOUNT,
	CHOICE_RATE,
}

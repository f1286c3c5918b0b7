// Column indexes of the home_land_upgrade_info table, as DBReaderHomeLandUpgradeInfo reads them (8 columns).
public enum eHomeLandUpgradeInfoType
{
	HOME_LAND_UPGRADE_INFO_NO,
	NAME,
	VALUE,
	MIN_LEVEL,
	MAX_LEVEL,
	CONDITION_INFO_NO,
	CONDITION_LEVEL,
	UNUSED_1,
}

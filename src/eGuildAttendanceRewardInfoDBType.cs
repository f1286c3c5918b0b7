// Column indexes of the guild_attendance_reward_info table, as DBReaderGuildAttendanceRewardInfo reads them (8 columns).
public enum eGuildAttendanceRewardInfoDBType
{
	GUILD_LEVEL,
	ATTENDANCE_MEMBER,
	TARGET_TYPE1,
	TARGET_INFO_NO1,
	TARGET_CNT1,
	TARGET_TYPE2,
	TARGET_INFO_NO2,
	TARGET_CNT2,
}

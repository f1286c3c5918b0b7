// Column indexes of the google_achievement table, as DBReaderGoogleAchievement reads them (4 columns).
public enum eGoogleAchievementDBType
{
	InfoNo,
	Type,
	Key,
	MaxStep,
}

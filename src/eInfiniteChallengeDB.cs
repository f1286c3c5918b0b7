// Column indexes of the infinite_challenge table, as DBReaderInfiniteChallenge reads them (15 columns).
public enum eInfiniteChallengeDB
{
	STAGE_ID,
	STAGE_NAME,
	STAGE_NO,
	START_RANK,
	END_RANK,
	NEED_AP,
	TYPE_1,
	INFO_NO_1,
	COUNT_1,
	TYPE_2,
	INFO_NO_2,
	COUNT_2,
	TYPE_3,
	INFO_NO_3,
	COUNT_3,
}

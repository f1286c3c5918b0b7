// Stage types (DataFormStage.type) that the monster book's "where to get" buttons send the player to.
public enum StageType
{
	NormalField	= Types._dSTAGE_TYPE_NORMAL,
	Daily		= Types._dSTAGE_TYPE_DAILY,
	COLOSSEUM	= Types.STAGE_TYPE_COLOSSEUM,
	EventField	= Types._dSTAGE_TYPE_EVENT_NORMAL,
	EliteField	= Types._dSTAGE_TYPE_ELITE_NORMAL,

	// 아래 종류는 스테이지 데이터에 번호가 없다 (데이터의 어떤 type 과도 겹치지 않게 둔다)
	HardField = 1000,
	LightNormalMagic,
	FireNormalMagic,
	WaterNormalMagic,
	WindNormalMagic,
	LightHardMagic,
	FireHardMagic,
	WaterHardMagic,
	WindHardMagic,
	LightNightMare,
	FireNightMare,
	WaterNightMare,
	WindNightMare,
	GUILD_BATTLE,
	GUILD_WAR,
}

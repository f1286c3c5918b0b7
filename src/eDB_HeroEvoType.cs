// Column indexes of the hero_info_evo table, as DBReaderHeroEvo reads them (12 columns).
public enum eDB_HeroEvoType
{
	HERO_INFO_NO,
	NEED_LEVEL,
	EVO_HERO_INFO_NO,
	EVO_HERO_LEVEL,
	NEED_HERO1_INFO_NO,
	NEED_HERO1_LEVEL,
	NEED_HERO2_INFO_NO,
	NEED_HERO2_LEVEL,
	GOLD_COST,
	FIRST_HERO_INFO,
	NAVIGATION_INFO_NO1,
	NAVIGATION_INFO_NO2,
}

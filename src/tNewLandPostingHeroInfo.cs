// A hero posted (stationed) on a new land: land, slot, leader flag and the hero's look, from the server's posting_mercenary_list entry.
using LitJson;

public class tNewLandPostingHeroInfo
{
	public int		land_seq;
	public int		hero_no;
	public int		hero_info_no;
	public int		hero_level;
	public int		hero_strengthen;
	public int		costume_info_no;
	public int		is_leader;			// 1 = 리더
	public int		slot_no;
	public bool		is_home_land;
	public bool		is_TempHero;		// 빈 자리를 채운 임시 영웅

	public cHeroInfo heroInfoData;

	public tNewLandPostingHeroInfo() { }

	/// <summary>
	/// Each field is set only when its key is present, so keys missing from the entry leave earlier
	/// values (zero or false on a new object). The server's mercenary_no fills hero_no and
	/// mercenary_info_no fills hero_info_no.
	/// </summary>
	public void Build(JsonData data)
	{
		if (data.ContainKey("land_seq"))			land_seq = (int)data["land_seq"];
		if (data.ContainKey("mercenary_no"))		hero_no = (int)data["mercenary_no"];
		if (data.ContainKey("mercenary_info_no"))	hero_info_no = (int)data["mercenary_info_no"];
		if (data.ContainKey("level"))				hero_level = (int)data["level"];
		if (data.ContainKey("strengthen"))			hero_strengthen = (int)data["strengthen"];
		if (data.ContainKey("costume_info_no"))		costume_info_no = (int)data["costume_info_no"];
		if (data.ContainKey("is_leader"))			is_leader = (int)data["is_leader"];
		if (data.ContainKey("slot_no"))				slot_no = (int)data["slot_no"];
		// is_home_land arrives as an int, and only 1 gives true; 0 or any other number gives
		// false.
		if (data.ContainKey("is_home_land"))		is_home_land = (int)data["is_home_land"] == 1;

		// heroInfoData is built from the whole entry only when mercenary_info_no is present;
		// otherwise the cHeroInfo set earlier stays.
		if (data.ContainKey("mercenary_info_no"))
			heroInfoData = LocalDefine.AddDetailHero(data, false);
	}

	/// <summary>
	/// Copies every field of info except hero_no and is_TempHero, which keep this object's own
	/// values.
	/// </summary>
	public void UpdateInfo(tNewLandPostingHeroInfo info)
	{
		land_seq		= info.land_seq;
		hero_info_no	= info.hero_info_no;
		hero_level		= info.hero_level;
		hero_strengthen	= info.hero_strengthen;
		costume_info_no	= info.costume_info_no;
		is_leader		= info.is_leader;
		slot_no			= info.slot_no;
		is_home_land	= info.is_home_land;
		heroInfoData	= info.heroInfoData;
	}
}

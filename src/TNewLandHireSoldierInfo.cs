/// <summary>
/// Holds one hire-soldier entry for a land. Build reads the sequence numbers and turns an
/// is_home_land value of 1 into true and any other value into false. It then rebuilds hero_info
/// from the whole JSON object through LocalDefine.AddDetailHero on every call. UpdateInfo copies
/// only land_seq, hire_soldier_seq and hero_info from another entry, so is_home_land and
/// left_use_cnt keep their current values.
/// </summary>
public class tNewLandHireSoldierInfo 
{
	public int land_seq;
	public int hire_soldier_seq;
	public bool is_home_land;
	public int left_use_cnt;
	
	public cHeroInfo		hero_info;
	
	public tNewLandHireSoldierInfo() 
	{
		
    }
	
    public void Build( LitJson.JsonData data )
	{
		if (data.ContainKey ("land_seq"))
			land_seq = (int)data["land_seq"];
		
		if (data.ContainKey ("hire_soldier_seq"))
			hire_soldier_seq = (int)data["hire_soldier_seq"];

		if (data.ContainKey ("is_home_land"))
			is_home_land = (int)data ["is_home_land"] == 1 ? true : false;
		
		if (data.ContainKey ("left_use_cnt"))
			left_use_cnt = (int)data ["left_use_cnt"];
		
		hero_info = LocalDefine.AddDetailHero (data, false);
    }
	
	public void UpdateInfo( tNewLandHireSoldierInfo info )
	{
		land_seq                       = info.land_seq;
		hire_soldier_seq               = info.hire_soldier_seq;
		hero_info                      = info.hero_info;
	}
}

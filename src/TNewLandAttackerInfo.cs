/// <summary>
/// Holds one attacking party slot parsed from server JSON. Build copies each key that is present
/// into its field, storing mercenary_no and mercenary_info_no in hero_no and hero_info_no. An
/// absent key leaves its field unchanged, which is 0 on a fresh instance.
/// </summary>
public class tNewLandAttackerInfo
{
	public int slot_no;
	public int is_leader;
	public int hero_no;
	public int hero_info_no;
	public int hero_level;
	public int hero_strengthen;
	
	public tNewLandAttackerInfo () 
	{
    }

    public void Build( LitJson.JsonData data )
	{
		if (data.ContainKey("slot_no"))
			slot_no = ( int ) data["slot_no"];

		if (data.ContainKey("is_leader"))
			is_leader = Util.ParseInt(data["is_leader"]);

		if (data.ContainKey ("mercenary_no"))
			hero_no = (int)data["mercenary_no"];
		
		if (data.ContainKey("mercenary_info_no"))
			hero_info_no = (int)data["mercenary_info_no"];
		
		if (data.ContainKey("level"))
			hero_level = (int)data["level"];
		
		if (data.ContainKey("strengthen"))
			hero_strengthen = (int)data["strengthen"];
	}
}

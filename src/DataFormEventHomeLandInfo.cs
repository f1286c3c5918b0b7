// Row of the EventHomeLandInfo table (DBReaderEventHomeLandInfo).
#region using
#endregion

public class DataFormEventHomeLandInfo : IDataForm
{
	public int event_home_land_info_no;
	public int event_type;
	public int land_type;
	public string land_name;
	public string description;
	public string icon;
	/// <summary>
	/// The four mat_*_value columns are separate plain ints. Nothing in this class sums, orders or
	/// checks them.
	/// </summary>
	public int mat_water_value;
	public int mat_fire_value;
	public int mat_wood_value;
	public int mat_dark_value;
	public int wave_info_no;
	public int normal_mercenary_level;
	public int boss_mercenary_level;
	public int normal_mercenary_strengthen;
	public int boss_mercenary_strengthen;
	public string status;
}

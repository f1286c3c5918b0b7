/// <summary>
/// Holds one hire soldier the user registered, built from five JSON keys that are read without key
/// checks. registered_time is stored as now minus the received value, which turns a seconds offset
/// into a Unix time.
/// </summary>
public class tNewLandMyHireSoldierInfo 
{
	public int hire_soldier_seq;
	public int mercenary_no;
	public int earned_gold;
	public int use_cnt;
	public int registered_time;

	public tNewLandMyHireSoldierInfo() 
	{
		
	}
	
	public void Build( LitJson.JsonData json_data )
	{
		hire_soldier_seq        = ( int )json_data[ "hire_soldier_seq" ];
		mercenary_no            = ( int )json_data[ "mercenary_no" ];		
		earned_gold             = ( int )json_data[ "earned_gold" ];
		use_cnt                 = ( int )json_data[ "use_cnt" ];
		registered_time         = cTime.Now_Unix - ( int )json_data[ "registered_time" ];
	}
}

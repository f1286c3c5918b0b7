// Row of the exploration table (local_search_info, 19 columns); the row parses its own columns.
#region using
#endregion

public class DataFormExplore : IDataForm
{
	public int local_search_info_no;
	public int local_search_region;		// 지역
	public int local_search_level;		// 위험도
	public string local_search_name;
	public int mercenary_grade;			// 파견 용병 등급
	public int local_search_time;		// 시간 단위
	public int search_cost_type;		// 3 : 골드
	public int search_cost;
	public int reward_type;				// 1 : 아이템, 2 : 장비, 3 : 영웅
	public int reward_info_no;
	public int reward_start_cnt;
	public int success_exp_per_hour;

	/// <summary>
	/// Columns: 0 info no, 1 region, 2 level, 3 name, 4 mercenary grade, 5 time (hours),
	/// 6 cost type, 7 cost, 8 reward type, 9 reward info no, 10 reward count, 11 exp per hour,
	/// 15 status.
	/// </summary>
	public DataFormExplore(string[] arr)
	{
		local_search_info_no = int.Parse(arr[0]);
		local_search_region = int.Parse(arr[1]);
		local_search_level = int.Parse(arr[2]);
		local_search_name = arr[3];
		mercenary_grade = int.Parse(arr[4]);
		local_search_time = int.Parse(arr[5]);
		search_cost_type = int.Parse(arr[6]);
		search_cost = int.Parse(arr[7]);
		reward_type = int.Parse(arr[8]);
		reward_info_no = int.Parse(arr[9]);
		reward_start_cnt = int.Parse(arr[10]);
		success_exp_per_hour = int.Parse(arr[11]);
	}
}

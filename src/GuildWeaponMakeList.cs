/*
 * Holds a weapon production list together with the counters for immediate completion, all read by
 * Build from one JSON object. Entries are looked up by weapon_info_no, and the remaining count of
 * immediate completions is derived from the two counters.
 */
using System.Collections.Generic;
using LitJson;


public class GuildWeaponMakeList
{
	public int is_immediately_complete;
	public int max_immediately_complete_cnt;
	public int today_immediately_complete_cnt;
	
	public List<WeaponList> list = new List<WeaponList>();
	
	
	/// <summary>
	/// Example: max 3 and today 1 give 2; nothing clamps the result, so a today count above max
	/// yields a negative number.
	/// </summary>
	public int remain_immediately_complete_cnt
	{
		get
		{
			return max_immediately_complete_cnt - today_immediately_complete_cnt;
		}
	}

	
	public void Build(JsonData json_data)
	{
		JsonData _data = json_data["weapon_list"];
		list.Clear();
		
		for (int a = 0; a < _data.Count; a++) {
			WeaponList _list = new WeaponList();
			_list.Build(_data[a]);
			
			list.Add(_list);
		}
		
		is_immediately_complete      = (int)json_data["is_immediately_complete"];
		max_immediately_complete_cnt = (int)json_data["max_immediately_complete_cnt"];
		today_immediately_complete_cnt = (int)json_data["today_immediately_complete_cnt"];
	}

	/// <summary>
	/// Linear scan returning the first entry with this weapon_info_no, or null when none matches.
	/// </summary>
	public WeaponList GetWeapon(int weapon_info_no)
	{
		for (int a = 0; a < list.Count; a++) {
			if (list[a].weapon_info_no == weapon_info_no)
				return list[a];
		}
		
		return null;
	}
	
	
	public class WeaponList
	{		
		public int weapon_info_no;
		public int create_remain_time;

		
		public void Build(JsonData json_data)
		{
			weapon_info_no        = Util.ParseInt(json_data["weapon_info_no"]);
			// Adding cTime.ToTimestamp() at parse time turns the remaining duration into an
			// absolute moment, so later checks compare that moment with the current time.
			create_remain_time	=	Util.ParseInt(json_data["create_remain_time"])+cTime.ToTimestamp(); // 정보가 들어간 시간으로 체크해줘야함.
		}
	}
}

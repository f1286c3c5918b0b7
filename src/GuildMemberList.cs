/*
 * Holds a guild member roster parsed from a JSON array and offers lookup, removal and grade
 * changes keyed by user_no. GetUser does the linear scan that GetGrade and SetGrade rely on, so
 * they act on the first matching entry only. Grades are kept on each entry as one-letter codes,
 * and SetGrade and List.GetGrade convert them to and from EGuildGrade.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;


public class GuildMemberList
{
	public List<GuildMemberList.List> list = new List<List>();

	
	public void Build(JsonData json_data)
	{
		// Unlike the other list builders, the JSON passed in is itself the array, not an object
		// holding a "list" key.
		JsonData _data = json_data;
		list.Clear();
		
		for (int a = 0; a < _data.Count; a++) {
			List _list = new List();
			_list.Build(_data[a]);
			
			list.Add(_list);
		}
	}

	
	public GuildMemberList.List GetUser(int user_no)
	{
		for (int a = 0; a < list.Count; a++) {
			if (list[a].user_no == user_no)
				return list[a];
		}
		
		return null;
	}
	
	
	/// <summary>
	/// A user missing from the list is reported as Normal, so this result alone does not tell
	/// absence apart from an ordinary member.
	/// </summary>
	public EGuildGrade GetGrade(int user_no)
	{
		GuildMemberList.List _userInfo = GetUser(user_no);
		
		if (_userInfo == null)
			return EGuildGrade.Normal;
		
		return _userInfo.GetGrade();
	}

	/// <summary>
	/// Returns true after removing the first match and false when no entry has this user_no.
	/// </summary>
	public bool RemoveUser(int user_no)
	{
		for (int a = 0; a < list.Count; a++) {
			if (list[a].user_no == user_no) {
				list.RemoveAt(a);
				
				return true;
			}
		}
		
		return false;
	}
	
	public void SetGrade(int user_no, EGuildGrade grade)
	{
		GuildMemberList.List _userInfo = GetUser(user_no);
		
		if (_userInfo == null)
			return;
		
		
		// Master becomes "M" and Elder "E"; any other grade, Normal included, is written as "G",
		// which GetGrade reads back as Normal.
		switch (grade)
		{
			case EGuildGrade.Master:
				_userInfo.grade = "M";
				break;
				
			case EGuildGrade.Elder:
				_userInfo.grade = "E";
				break;
				
			default:
				_userInfo.grade = "G";
				break;
		}
	}
	
	
	public class List
	{
		public int user_no;
		public string nick_name;
		public int level;
		public string grade;
		public int leader_mercenary_info_no;
		public int leader_costume_info_no;
		public int last_connect_time;
		public int is_today_attendance;
		public int daily_point;
		public int weekly_point;
		
		
		public void Build(JsonData json_data)
		{
			user_no                  = (int)    json_data["user_no"];
			nick_name                = (string) json_data["nick_name"];
			level                    = (int)    json_data["level"];
			grade                    = (string) json_data["grade"];
			leader_mercenary_info_no = (int)    json_data["leader_mercenary_info_no"];
			
			if (json_data.ContainKey("leader_costume_info_no"))
				leader_costume_info_no = (int)json_data["leader_costume_info_no"];
			
			
			last_connect_time        = (int)    json_data["last_connect_time"];
			is_today_attendance      = (int)    json_data["is_today_attendance"];
			
			// Both point keys are optional; the IDictionary cast checks for the key, and a missing
			// one leaves the field at its previous value.
			if (((IDictionary)json_data).Contains("daily_point"))	daily_point		= (int)    json_data["daily_point"];
			if (((IDictionary)json_data).Contains("weekly_point"))	weekly_point		= (int)    json_data["weekly_point"];
		}
		
		
		public bool IsTodayAttendance()
		{
			return (is_today_attendance == 1);
		}
		
		public EGuildGrade GetGrade()
		{
			// Any code other than "M" or "E", including null, maps to Normal.
			if (grade == "M")
				return EGuildGrade.Master;
			else if (grade == "E")
				return EGuildGrade.Elder;
			else
				return EGuildGrade.Normal;
		}
	}
}

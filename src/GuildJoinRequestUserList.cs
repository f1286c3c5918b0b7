/*
 * Reads the "list" array of a JSON object into user entries and lets single users be removed by
 * user_no afterwards. Build clears the list before filling it, so each call replaces what an
 * earlier call produced.
 */
using System.Collections.Generic;
using LitJson;


public class GuildJoinRequestUserList
{
	public List<GuildJoinRequestUserList.List> list = new List<List>();

	
	public void Build(JsonData json_data)
	{
		JsonData _data = json_data["list"];
		list.Clear();
		
		for (int a = 0; a < _data.Count; a++) {
			List _list = new List();
			_list.Build(_data[a]);
			
			list.Add(_list);
		}
	}

	
	/// <summary>
	/// Removes only the first entry whose user_no matches; the break ends the scan right after
	/// RemoveAt shifts the later indexes. An unknown user_no leaves the list unchanged.
	/// </summary>
	public void Remove(int user_no)
	{
		for (int a = 0; a < list.Count; a++) {
			if (list[a].user_no == user_no) {
				list.RemoveAt(a);
				
				break;
			}
		}
	}

	
	public class List
	{
		public int user_no;
		public string nick_name;
		public int level;
		public int leader_mercenary_info_no;
		public int leader_costume_info_no;
		public int last_connect_time;

		
		public void Build(JsonData json_data)
		{
			user_no                  = (int)    json_data["user_no"];
			nick_name                = (string) json_data["nick_name"];
			level                    = (int)    json_data["level"];
			leader_mercenary_info_no = (int)    json_data["leader_mercenary_info_no"];
			last_connect_time        = (int)    json_data["last_connect_time"];
			
			// The costume number is optional in the payload; when the key is absent the field
			// keeps its previous value, which is 0 on a freshly created entry.
			if (json_data.ContainKey("leader_costume_info_no"))
				leader_costume_info_no = (int)json_data["leader_costume_info_no"];
		}
	}
}

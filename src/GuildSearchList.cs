/*
 * Reads the "list" array of a JSON object into guild search results, one nested List per element.
 * The fields match the join request entries plus join_type, and Build clears the list first, so
 * each call replaces the previous results.
 */
using System.Collections.Generic;
using LitJson;


public class GuildSearchList
{
	public List<GuildSearchList.List> list = new List<List>();

	
	public void Build(JsonData json_data)
	{
		JsonData _data = json_data["list"];
		// Clearing first keeps repeated searches from stacking results; an empty array leaves the
		// list empty.
		list.Clear();
		
		for (int a = 0; a < _data.Count; a++) {
			List _list = new List();
			_list.Build(_data[a]);
			
			list.Add(_list);
		}
	}

	
	public class List
	{
		public int guild_no;
		public int level;
		public int point;
		public string guild_name;
		public int guild_icon;
		public int master_user_no;
		public string master_nick_name;
		public int member_cnt;
		public int max_member_cnt;
		public int join_type;
		
		
		public void Build(JsonData json_data)
		{
			guild_no         = (int)    json_data["guild_no"];
			level            = (int)    json_data["level"];
			point            = (int)    json_data["point"];
			guild_name       = (string) json_data["guild_name"];
			guild_icon       = (int)    json_data["guild_icon"];
			master_user_no   = (int)    json_data["master_user_no"];
			master_nick_name = (string) json_data["master_nick_name"];
			member_cnt       = (int)    json_data["member_cnt"];
			max_member_cnt   = (int)    json_data["max_member_cnt"];
			join_type        = (int)    json_data["join_type"];
		}
	}
}

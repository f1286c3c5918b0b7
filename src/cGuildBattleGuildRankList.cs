/*
 * Turns a guild battle ranking response into a list of guild entries: the outer Build reads the
 * array under the given key, and each element fills one GuildRankData through its own Build.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

	public class cGuildBattleGuildRankList
	{
		public class GuildRankData
		{
			public int rank;
			public int guild_no;
			public string guild_name;
			public int guild_icon;
			public int guild_level;
			public string master_nick_name;
			public int score;
			public int subjugationDay; 

			public GuildRankData ()
			{
			}

			public void Build (JsonData json_data)
			{
				guild_no = (int)json_data["guild_no"];
				guild_name = (string)json_data["guild_name"];
				guild_icon = (int)json_data["guild_icon"];
				master_nick_name = (string)json_data["master_nick_name"];
				score = (int)json_data["score"];
				subjugationDay = (int)json_data["subjugation_day"];
			}
		}

		public List<GuildRankData> list;

		public cGuildBattleGuildRankList ()
		{
		}

		/// <summary>
		/// Each call replaces any earlier list with a fresh one, and an empty array gives an empty
		/// list.
		/// </summary>
		public void Build (JsonData json_data, string parseKey = "guild_rank_list")
		{
			list = new List<GuildRankData> ();

			JsonData rank_list_data = json_data[parseKey];
			for (int i = 0; i < rank_list_data.Count; i++) {
				GuildRankData data = new GuildRankData ();
				data.Build (rank_list_data [i]);
				list.Add (data);
			}
		}
}

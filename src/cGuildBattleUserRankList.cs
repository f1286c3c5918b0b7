/*
 * Turns a guild battle member ranking response into a list of GuildUserRankData entries, and can
 * also turn a plain guild member into such an entry with no score. join_member_count then counts
 * how many entries have a score.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class cGuildBattleUserRankList
{
	public class GuildUserRankData
	{
		public int rank;
		public int user_no;
		public string nick_name;
		public int level;
		public int leader_mercenary_info_no;
		public int leader_costume_info_no;
		public int score;
		public int subjugationDay;

		public GuildUserRankData ()
		{
		}

		public void Build (JsonData json_data)
		{
			user_no = (int)json_data["user_no"];
			nick_name = (string)json_data["nick_name"];
			leader_mercenary_info_no = (int)json_data["leader_mercenary_info_no"];


			// The costume number is optional in the response; when the key is absent the field
			// keeps its default of 0.
			if(json_data.ContainKey ( "leader_costume_info_no" ))
			{
				leader_costume_info_no = (int)json_data["leader_costume_info_no"];
			}

			score = (int)json_data["score"];
			subjugationDay = (int)json_data["subjugation_day"];
		}

		public static GuildUserRankData Convert (GuildMemberList.List data)
		{
			GuildUserRankData userRankData = new GuildUserRankData ();
			userRankData.user_no = data.user_no;
			userRankData.nick_name = data.nick_name;
			userRankData.leader_mercenary_info_no = data.leader_mercenary_info_no;
			userRankData.leader_costume_info_no = data.leader_costume_info_no;
			// A converted member starts with score 0, so join_member_count does not count it.
			userRankData.score = 0;
			userRankData.subjugationDay = 0;

			return userRankData;
		}
	}

	public List<GuildUserRankData> list;

	public cGuildBattleUserRankList ()
	{
	}

	/// <summary>
	/// Each call replaces any earlier list, so entries from an earlier response are not kept.
	/// </summary>
	public void Build (JsonData json_data, string parseKey = "guild_members_rank_list")
	{
		JsonData rank_list = json_data [parseKey];
		list = new List<GuildUserRankData> ();
		for (int i = 0; i < rank_list.Count; i++) {
			GuildUserRankData data = new GuildUserRankData ();
			data.Build (rank_list [i]);
			list.Add (data);
		}
	}

	public int join_member_count {
		get { 
			if (list == null)
				return 0;

			int count = 0;

			// Counts entries with a positive score: scores 0, 5 and 12 give 2. A list that was
			// never built gives 0.
			count = list.FindAll (a => {
				return a.score > 0;
			}).Count;

			return count;
		}
	}
}

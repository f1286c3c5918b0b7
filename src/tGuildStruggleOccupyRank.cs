// The guild members' occupation points in the guild struggle.
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Build rebuilds the member list and links every member back to this object, so each member can
/// rank itself against the rest.
/// </summary>
public class tGuildStruggleOccupyRank
{
	public class tMemberData
	{
		public int		user_no;
		public string	nick_name;
		public int		user_level;
		public int		occupy_point;
		public int		leader_mercenary_info_no;
		public int		leader_costume_info_no;

		public tGuildStruggleOccupyRank owner;

		// 점수가 더 높은 멤버 수 + 1 (같은 점수는 같은 순위)
		public int GetRank()
		{
			// Ties share a rank and the next rank is skipped: points 50, 40, 40 and 30 give ranks
			// 1, 2, 2 and 4. Each call scans the whole list.
			int rank = 1;
			for (int i = 0; i < owner.member_list.Count; i++)
			{
				if (owner.member_list[i].occupy_point > occupy_point)
					rank++;
			}
			return rank;
		}
	}

	public List<tMemberData> member_list = new List<tMemberData>();

	public void Build(JsonData data)
	{
		member_list.Clear();
		if (!data.ContainKey("member_list"))
			return;

		JsonData list = data["member_list"];
		for (int i = 0; i < list.Count; i++)
		{
			JsonData row = list[i];
			tMemberData member = new tMemberData();
			member.owner						= this;
			member.user_no						= (int)row["user_no"];
			// user_no and nick_name are required; the rest default to 0.
			member.nick_name					= (string)row["nick_name"];
			member.user_level					= row.ContainKey("user_level") ? (int)row["user_level"] : 0;
			// Missing points count as 0 for ranking.
			member.occupy_point					= row.ContainKey("occupy_point") ? (int)row["occupy_point"] : 0;
			member.leader_mercenary_info_no		= row.ContainKey("leader_mercenary_info_no") ? (int)row["leader_mercenary_info_no"] : 0;
			member.leader_costume_info_no		= row.ContainKey("leader_costume_info_no") ? (int)row["leader_costume_info_no"] : 0;
			member_list.Add(member);
		}
	}
}

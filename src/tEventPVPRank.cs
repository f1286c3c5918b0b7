// The ranking of an event PVP season; asked again once it is a minute old.
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Build stamps the build time with cTime.Now_Unix and rebuilds the rows. is_refresh then tells
/// callers when the data is stale.
/// </summary>
public class tEventPVPRank
{
	const int REFRESH_SECONDS = 60;

	public class tEventPVPRankData
	{
		public int		rank;
		public int		user_no;
		public string	nickname;
		public int		hero_level;
		public int		leader_mercenary_info_no;
		public int		leader_costume_info_no;
	}

	public List<tEventPVPRankData> ranking = new List<tEventPVPRankData>();

	private int mBuildTime;

	/// <summary>
	/// If built at 1000, this turns true from 1060. Before any Build the time is 0, so it starts
	/// out true.
	/// </summary>
	public bool is_refresh { get { return cTime.Now_Unix - mBuildTime >= REFRESH_SECONDS; } }

	public void Build(JsonData data)
	{
		mBuildTime = cTime.Now_Unix;
		ranking.Clear();
		if (!data.ContainKey("ranking"))
			return;

		JsonData list = data["ranking"];
		for (int i = 0; i < list.Count; i++)
		{
			JsonData row = list[i];
			tEventPVPRankData rank = new tEventPVPRankData();
			// rank, user_no and nickname are required; the remaining columns fall back to 0.
			rank.rank						= (int)row["rank"];
			rank.user_no					= (int)row["user_no"];
			rank.nickname					= (string)row["nickname"];
			// The JSON key "level" fills hero_level.
			rank.hero_level					= row.ContainKey("level") ? (int)row["level"] : 0;
			rank.leader_mercenary_info_no	= row.ContainKey("leader_mercenary_info_no") ? (int)row["leader_mercenary_info_no"] : 0;
			rank.leader_costume_info_no		= row.ContainKey("leader_costume_info_no") ? (int)row["leader_costume_info_no"] : 0;
			ranking.Add(rank);
		}
	}
}

// The colosseum top ranking; asked again once the server's next ranking change time has passed.
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Keeps the colosseum top ranking from a server reply: BuildRank empties the list, sets the
/// refresh time to now plus the reply's seconds left, and adds one colosseum rank entry per
/// rank_list row.
/// </summary>
public class cColosseumTopRankList
{
	public List<cBattleRankInfo> list = new List<cBattleRankInfo>();
	public int next_change_ranking_time;

	public bool is_refresh { get { return cTime.Now_Unix >= next_change_ranking_time; } }

	public void BuildRank(JsonData data)
	{
		list.Clear();
		// A missing countdown gives 0, so is_refresh is already true.
		next_change_ranking_time = cTime.Now_Unix + (data.ContainKey("next_change_ranking_left_sec") ? (int)data["next_change_ranking_left_sec"] : 0);
		if (!data.ContainKey("rank_list"))
			return;

		JsonData rows = data["rank_list"];
		for (int i = 0; i < rows.Count; i++)
		{
			cBattleRankInfoWithColosseum info = new cBattleRankInfoWithColosseum();
			info.Build(rows[i]);
			list.Add(info);
		}
	}
}

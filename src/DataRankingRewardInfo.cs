// Ranking rewards keyed by ranking_reward_info_no.
using System.Collections.Generic;

/// <summary>
/// Stores ranking reward rows keyed by ranking_reward_info_no. Two query methods each scan every
/// row and return a new list filtered by ranking_type or by group_no, sorted by id. Format empties
/// the store between loads.
/// </summary>
public class DataRankingRewardInfo : IZenreroData
{
	private Dictionary<int, DataFormRankingRewardInfo> mList = new Dictionary<int, DataFormRankingRewardInfo>();

	public bool Add(DataFormRankingRewardInfo form)
	{
		// A duplicate id returns false, and the row added first is kept.
		if (mList.ContainsKey(form.ranking_reward_info_no)) return false;

		mList.Add(form.ranking_reward_info_no, form);
		return true;
	}

	/// <summary>
	/// Rewards of one ranking type in ascending id order.
	/// </summary>
	public List<DataFormRankingRewardInfo> ToListByRankingType(int ranking_type)
	{
		// The method scans every row once. If no row matches, it returns an empty list, never
		// null.
		List<DataFormRankingRewardInfo> list = new List<DataFormRankingRewardInfo>();
		foreach (KeyValuePair<int, DataFormRankingRewardInfo> pair in mList)
		{
			if (pair.Value.ranking_type == ranking_type) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormRankingRewardInfo x, DataFormRankingRewardInfo y) { return x.ranking_reward_info_no.CompareTo(y.ranking_reward_info_no); });
		return list;
	}

	/// <summary>
	/// Rewards of one group in ascending id order.
	/// </summary>
	public List<DataFormRankingRewardInfo> ToListWithGroupNo(int group_no)
	{
		// This follows the same scan as ToListByRankingType but filters on group_no. For example,
		// group rows with ids 30, 12 and 21 come back as 12, 21, 30.
		List<DataFormRankingRewardInfo> list = new List<DataFormRankingRewardInfo>();
		foreach (KeyValuePair<int, DataFormRankingRewardInfo> pair in mList)
		{
			if (pair.Value.group_no == group_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormRankingRewardInfo x, DataFormRankingRewardInfo y) { return x.ranking_reward_info_no.CompareTo(y.ranking_reward_info_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormRankingRewardInfo>();
	}
}

/*
 * Stores siege reward rows keyed by siege_reward_info_no. GetWithSiegeInfo picks one siege's rows,
 * orders them by that number, and writes the rank range each row covers. Format clears all rows.
 */
using System;
using System.Collections.Generic;

public class DataSiegeRewardInfo : IZenreroData
{
	public Dictionary<int, DataFormSiegeRewardInfo> list = new Dictionary<int, DataFormSiegeRewardInfo>();

	public bool Add(DataFormSiegeRewardInfo form)
	{
		if (list.ContainsKey(form.siege_reward_info_no))
		{
			return false;
		}
		list.Add(form.siege_reward_info_no, form);
		return true;
	}

	public DataFormSiegeRewardInfo Get(int siege_reward_info_no)
	{
		DataFormSiegeRewardInfo result;
		if (!list.ContainsKey(siege_reward_info_no))
		{
			result = null;
		}
		else
		{
			result = list[siege_reward_info_no];
		}
		return result;
	}

	public List<DataFormSiegeRewardInfo> GetWithSiegeInfo(int siege_info_no)
	{
		List<DataFormSiegeRewardInfo> reward_list = new List<DataFormSiegeRewardInfo>();
		using (Dictionary<int, DataFormSiegeRewardInfo>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormSiegeRewardInfo> current = enumerator.Current;
				if (current.Value.siege_info_no == siege_info_no)
				{
					reward_list.Add(current.Value);
				}
			}
		}
		// Ordering by reward number is what lets the ranges chain, since each row's range starts
		// just after the previous row's rank.
		reward_list.Sort(
			new Comparison<DataFormSiegeRewardInfo>(
				(DataFormSiegeRewardInfo x, DataFormSiegeRewardInfo y) =>
				x.siege_reward_info_no.CompareTo(y.siege_reward_info_no)
			)
		);
		// Each row's range runs from one past the previous row's rank to its own rank. For
		// example, ranks 1, 10 and 50 give 1–1, 2–10 and 11–50. The values are written onto the
		// shared row objects, so each call rewrites them.
		int next_start_rank = 1;
		for (int i = 0; i < reward_list.Count; i++)
		{
			reward_list[i].start_rank = next_start_rank;
			reward_list[i].end_rank = reward_list[i].rank;
			next_start_rank = reward_list[i].rank + 1;
		}
		return reward_list;
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormSiegeRewardInfo>();
	}
}

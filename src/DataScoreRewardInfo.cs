/*
 * Stores score reward rows keyed by score_reward_info_no. Get is a lookup that returns null for a
 * missing key. toList returns the rows of one score type, ordered from highest to lowest
 * target_start_score. Format discards every row.
 */
using System;
using System.Collections.Generic;

public class DataScoreRewardInfo
{
	private Dictionary<int, DataFormScoreRewardInfo> list = new Dictionary<int, DataFormScoreRewardInfo>();

	public bool Add(DataFormScoreRewardInfo form)
	{
		if (list.ContainsKey(form.score_reward_info_no))
		{
			return false;
		}
		list.Add(form.score_reward_info_no, form);
		return true;
	}

	/// <summary>
	/// The argument is used as a score_reward_info_no key, the same key Add stored under.
	/// </summary>
	public DataFormScoreRewardInfo Get(int subjugation_info_no)
	{
		DataFormScoreRewardInfo result;
		if (!list.ContainsKey(subjugation_info_no))
		{
			result = null;
		}
		else
		{
			result = list[subjugation_info_no];
		}
		return result;
	}

	public List<DataFormScoreRewardInfo> toList(int score_type)
	{
		List<DataFormScoreRewardInfo> list = new List<DataFormScoreRewardInfo>();
		using (Dictionary<int, DataFormScoreRewardInfo>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormScoreRewardInfo> current = enumerator.Current;
				if (current.Value.score_type == score_type)
				{
					list.Add(current.Value);
				}
			}
		}
		// Comparing y against x reverses the order. For example, start scores 100, 500 and 300
		// come out as 500, 300, 100.
		list.Sort(
            new Comparison<DataFormScoreRewardInfo>(
                (DataFormScoreRewardInfo x, DataFormScoreRewardInfo y) => 
                y.target_start_score.CompareTo(x.target_start_score)
            )
        );
		return list;
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormScoreRewardInfo>();
	}
}

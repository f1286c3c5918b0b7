// Jackpot (jumping) rewards keyed by jumping_reward_info_no, listed one row per reward group.
using System.Collections.Generic;

/// <summary>
/// Stores jumping reward rows in a dictionary keyed by jumping_reward_info_no. ToListByGroupOnlyOne
/// reduces them to one representative row per group_info_no. Format drops every row so the table
/// can be loaded again.
/// </summary>
public class DataJumpingReward : IZenreroData
{
	private Dictionary<int, DataFormJumpingReward> mList = new Dictionary<int, DataFormJumpingReward>();

	public bool Add(DataFormJumpingReward form)
	{
		// A duplicate key is rejected with false, and the row added first is kept.
		if (mList.ContainsKey(form.jumping_reward_info_no)) return false;

		mList.Add(form.jumping_reward_info_no, form);
		return true;
	}

	/// <summary>
	/// The lowest-numbered row of each group, in group order.
	/// </summary>
	public List<DataFormJumpingReward> ToListByGroupOnlyOne()
	{
		// For example, rows 12 and 5 in group 2 and row 7 in group 1 leave first = {2: row 5, 1:
		// row 7}. After sorting by group this returns [row 7, row 5]. If there are no rows, the
		// list is empty.
		Dictionary<int, DataFormJumpingReward> first = new Dictionary<int, DataFormJumpingReward>();
		foreach (KeyValuePair<int, DataFormJumpingReward> pair in mList)
		{
			DataFormJumpingReward form = pair.Value;
			if (!first.ContainsKey(form.group_info_no))
			{
				first.Add(form.group_info_no, form);
			}
			else if (form.jumping_reward_info_no < first[form.group_info_no].jumping_reward_info_no)
			{
				first[form.group_info_no] = form;
			}
		}

		List<DataFormJumpingReward> list = new List<DataFormJumpingReward>(first.Values);
		list.Sort(delegate(DataFormJumpingReward x, DataFormJumpingReward y) { return x.group_info_no.CompareTo(y.group_info_no); });
		return list;
	}

	public void Format()
	{
		// Format assigns a new dictionary. Lists that were already returned are separate copies
		// and keep their rows.
		mList = new Dictionary<int, DataFormJumpingReward>();
	}
}

/*
 * Holds reward item rows keyed by their own number in a public dictionary, while a private list
 * keeps the same rows for filtered, ordered lookups. Add fills both collections together.
 * MakeSortList must run after loading so that GetWithRewardInfoNo returns rows in ascending
 * choice_rate order, because that method keeps the list's order. Format replaces both collections
 * and drops every row.
 */
using System;
using System.Collections.Generic;

public class DataRewardItemInfo
{
	public Dictionary<int, DataFormRewardItemInfo> list = new Dictionary<int, DataFormRewardItemInfo>();

	/// <summary>
	/// Holds the dictionary's rows in insertion order until MakeSortList reorders them.
	/// </summary>
	private List<DataFormRewardItemInfo> mSortList = new List<DataFormRewardItemInfo>();

	public bool Add(DataFormRewardItemInfo form)
	{
		// A duplicate number returns false before either collection changes, so the first row
		// loaded wins and the dictionary and list hold the same rows.
		if (list.ContainsKey(form.reward_item_info_no))
		{
			return false;
		}
		list.Add(form.reward_item_info_no, form);
		mSortList.Add(form);
		return true;
	}

	public DataFormRewardItemInfo Get(int infoNo)
	{
		// Unlike the null-returning lookups in the other tables, an unknown number here throws
		// KeyNotFoundException.
		return list[infoNo];
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormRewardItemInfo>();
		mSortList = new List<DataFormRewardItemInfo>();
	}

	public void MakeSortList()
	{
		// List.Sort is not stable, so rows with equal choice_rate may end up in any relative
		// order.
		mSortList.Sort(
			new Comparison<DataFormRewardItemInfo>(
				(DataFormRewardItemInfo x, DataFormRewardItemInfo y) =>
				x.choice_rate.CompareTo(y.choice_rate)
			)
		);
	}

	public List<DataFormRewardItemInfo> GetWithRewardInfoNo(int reward_info_no)
	{
		List<DataFormRewardItemInfo> list = new List<DataFormRewardItemInfo>();
		for (int i = 0; i < mSortList.Count; i++)
		{
			if (mSortList[i].reward_info_no == reward_info_no)
			{
				list.Add(mSortList[i]);
			}
		}
		return list;
	}

	public Dictionary<int, DataFormRewardItemInfo> GetWithItemInfoNo(int item_type, int info_no)
	{
		Dictionary<int, DataFormRewardItemInfo> dictionary = new Dictionary<int, DataFormRewardItemInfo>();
		// Scans the dictionary, not the sorted list, and keys the result by reward_info_no. When
		// several rows match with the same reward_info_no, only the first one enumerated is kept.
		using (Dictionary<int, DataFormRewardItemInfo>.Enumerator rewardItemInfoEnumerator = this.list.GetEnumerator())
		{
			while (rewardItemInfoEnumerator.MoveNext())
			{
				KeyValuePair<int, DataFormRewardItemInfo> keyValuePair = rewardItemInfoEnumerator.Current;
				DataFormRewardItemInfo value = keyValuePair.Value;
				if (value.item_type_no == item_type)
				{
					if (value.item_info_no == info_no)
					{
						if (!dictionary.ContainsKey(value.reward_info_no))
						{
							dictionary.Add(value.reward_info_no, value);
						}
					}
				}
			}
		}
		return dictionary;
	}
}

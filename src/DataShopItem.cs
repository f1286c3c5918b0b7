/*
 * Holds shop item rows keyed by shop_item_info_no. It returns them one at a time with null for an
 * unknown number, all together unsorted, or filtered to one shop group in ascending sort_no order.
 */
using System;
using System.Collections.Generic;

public class DataShopItem
{
	public Dictionary<int, DataFormShopItem> list = new Dictionary<int, DataFormShopItem>();

	public bool Add(DataFormShopItem form)
	{
		if (list.ContainsKey(form.shop_item_info_no))
		{
			return false;
		}
		list.Add(form.shop_item_info_no, form);
		return true;
	}

	public DataFormShopItem Get(int shop_item_info_no)
	{
		DataFormShopItem result;
		if (!list.ContainsKey(shop_item_info_no))
		{
			result = null;
		}
		else
		{
			result = list[shop_item_info_no];
		}
		return result;
	}

	/// <summary>
	/// Each call builds a new list, so callers may reorder or trim it without affecting the
	/// dictionary. The row objects themselves are shared.
	/// </summary>
	public List<DataFormShopItem> ToList()
	{
		List<DataFormShopItem> list = new List<DataFormShopItem>();
		using (Dictionary<int, DataFormShopItem>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormShopItem> current = enumerator.Current;
				list.Add(current.Value);
			}
		}
		return list;
	}

	public List<DataFormShopItem> ToListByShopGroupNo(int shop_group_no)
	{
		List<DataFormShopItem> list = new List<DataFormShopItem>();
		using (Dictionary<int, DataFormShopItem>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormShopItem> current = enumerator.Current;
				if (current.Value.shop_group_no == shop_group_no)
				{
					list.Add(current.Value);
				}
			}
		}
		// List.Sort is not stable, so items with equal sort_no may come out in any relative order.
		// A group with no items gives an empty list.
		list.Sort(
            new Comparison<DataFormShopItem>(
                (DataFormShopItem x, DataFormShopItem y) => x.sort_no.CompareTo(y.sort_no)
            )
        );
		return list;
	}
}

/*
 * Stores item exchange records keyed by item_exchange_info. ToList returns them sorted by that
 * number. Other queries filter by exchange type, by type plus material item, or by world number.
 * Add keeps the first record for a number, Get returns null when it is missing, and Format swaps
 * in an empty dictionary.
 */
using UnityEngine;

using System.Collections.Generic;

public class DataItemExchangeInfo
{
	private Dictionary<int, DataFormItemExchangeInfo> list = new Dictionary<int, DataFormItemExchangeInfo>();
	
	public DataItemExchangeInfo()
	{
		
	}
	
	public bool Add(DataFormItemExchangeInfo form)
	{
		if (list.ContainsKey(form.item_exchange_info)) return false;
		
		list.Add(form.item_exchange_info, form);
		return true;
	}
	
	public DataFormItemExchangeInfo Get(int item_exchange_info)
	{
		if (!list.ContainsKey(item_exchange_info)) return null;
		return list[item_exchange_info];
	}
	
	public void Format()
	{
		list = new Dictionary<int, DataFormItemExchangeInfo>();
	}

	public List<DataFormItemExchangeInfo> ToList()
	{
		List<DataFormItemExchangeInfo> listForSort = new List<DataFormItemExchangeInfo>();
		
		foreach (KeyValuePair<int, DataFormItemExchangeInfo> pair in list)
		{
			listForSort.Add (pair.Value);
		}

		// sort
		listForSort.Sort(delegate(DataFormItemExchangeInfo x, DataFormItemExchangeInfo y) {
			return x.item_exchange_info.CompareTo(y.item_exchange_info);
		});
		
		return listForSort;
	}

	/// <summary>
	/// Unlike ToList, the matches come back in dictionary enumeration order, with no sort.
	/// </summary>
	public List<DataFormItemExchangeInfo> ToListByItemExchangeType(int type)
	{
		List<DataFormItemExchangeInfo> listData = new List<DataFormItemExchangeInfo>();
		
		foreach (KeyValuePair<int, DataFormItemExchangeInfo> pair in list)
		{
			if (pair.Value.item_exchange_type == type)
			{
				listData.Add (pair.Value);
			}
		}
		
		return listData;
	}

	/// <summary>
	/// Returns the first record in enumeration order that matches both the type and the material
	/// item. If several match, which one comes back depends on that order, and null means none
	/// matched.
	/// </summary>
	public DataFormItemExchangeInfo GetDataByTypeAndMaterialItemInfoNo(int type, int material_item_info_no)
	{
		foreach (KeyValuePair<int, DataFormItemExchangeInfo> pair in list)
		{
			if (pair.Value.item_exchange_type == type && pair.Value.material_item_info_no == material_item_info_no)
			{
				return pair.Value;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Records are kept only on an exact world_no match and are returned unsorted.
	/// </summary>
	public List<DataFormItemExchangeInfo> ToListByWorldNo(int world_no)
	{
		List<DataFormItemExchangeInfo> listData = new List<DataFormItemExchangeInfo>();
		
		foreach (KeyValuePair<int, DataFormItemExchangeInfo> pair in list)
		{
			if (pair.Value.world_no == world_no)
			{
				listData.Add (pair.Value);
			}
		}
		
		return listData;
	}
}

/*
 * Stores infinite ordeal stages keyed by stage_id. toList returns them sorted by ascending id, and
 * GetFirstData and GetLastData scan for the smallest and largest id and then look that id up.
 * Format replaces the public dictionary with an empty one.
 */
using UnityEngine;

using System.Collections.Generic;

public class DataInfiniteOrdeal
{
	public Dictionary<int, DataFormInfiniteOrdeal> list = new Dictionary<int, DataFormInfiniteOrdeal>();

	public DataInfiniteOrdeal()
	{
	
	}

	public bool Add(DataFormInfiniteOrdeal form)
	{
		if (list.ContainsKey(form.stage_id)) return false;

		list.Add(form.stage_id, form);
		return true;
	}
	
	public DataFormInfiniteOrdeal Get(int stage_id)
	{
		if (!list.ContainsKey(stage_id)) return null;
		return list[stage_id];
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormInfiniteOrdeal>();

	}

	public List<DataFormInfiniteOrdeal> toList()
	{
		List<DataFormInfiniteOrdeal> listData = new List<DataFormInfiniteOrdeal>();

		foreach (KeyValuePair<int, DataFormInfiniteOrdeal> pair in list)
		{
			listData.Add(pair.Value);
		}
		
		listData.Sort(delegate(DataFormInfiniteOrdeal x, DataFormInfiniteOrdeal y) {
			return x.stage_id.CompareTo(y.stage_id);
		});

		return listData;
	}

	public DataFormInfiniteOrdeal GetLastData()
	{
		// -1 marks that nothing was found, so an empty store returns null. Stage ids of -1 or
		// lower can never be chosen.
		int max_key = -1;
		foreach (KeyValuePair<int, DataFormInfiniteOrdeal> pair in list)
		{
			if (max_key < pair.Value.stage_id)
			{
				max_key = pair.Value.stage_id;
			}
		}

		if (max_key != -1)
		{
			return Get(max_key);
		}

		return null;
	}

	public DataFormInfiniteOrdeal GetFirstData()
	{
		int first_key = -1;
		foreach (KeyValuePair<int, DataFormInfiniteOrdeal> pair in list)
		{
			// The first record seeds first_key and any smaller id replaces it afterwards. An empty
			// store leaves -1 and the method returns null.
			if (first_key == -1 || first_key > pair.Value.stage_id)
			{
				first_key = pair.Value.stage_id;
			}
		}
		
		if (first_key != -1)
		{
			return Get(first_key);
		}
		
		return null;
	}
}

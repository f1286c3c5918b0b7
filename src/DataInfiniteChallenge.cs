/*
 * Stores infinite challenge stages keyed by stage_id. toList and ToListByStageId return copies
 * sorted by ascending stage_id, and GetMaxStageId scans for the largest id. Add keeps the first
 * record for an id, and Format replaces the public dictionary with an empty one.
 */
using UnityEngine;

using System.Collections.Generic;

public class DataInfiniteChallenge
{
	public Dictionary<int, DataFormInfiniteChallenge> list = new Dictionary<int, DataFormInfiniteChallenge>();

	public DataInfiniteChallenge()
	{
	
	}

	public bool Add(DataFormInfiniteChallenge form)
	{
		if (list.ContainsKey(form.stage_id)) return false;

		list.Add(form.stage_id, form);
		return true;
	}
	
	public DataFormInfiniteChallenge Get(int stage_id)
	{
		if (!list.ContainsKey(stage_id)) return null;
		return list[stage_id];
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormInfiniteChallenge>();

	}

	public List<DataFormInfiniteChallenge> toList()
	{
		List<DataFormInfiniteChallenge> listData = new List<DataFormInfiniteChallenge>();

		foreach (KeyValuePair<int, DataFormInfiniteChallenge> pair in list)
		{
			listData.Add(pair.Value);
		}
		
		listData.Sort(delegate(DataFormInfiniteChallenge x, DataFormInfiniteChallenge y) {
			return x.stage_id.CompareTo(y.stage_id);
		});

		return listData;
	}

	public List<DataFormInfiniteChallenge> ToListByStageId(int start_stage_id, int end_stage_id)
	{
		List<DataFormInfiniteChallenge> listData = new List<DataFormInfiniteChallenge>();
		
		foreach (KeyValuePair<int, DataFormInfiniteChallenge> pair in list)
		{
			// Both ends are inclusive: a range of 5 to 7 yields whichever of stages 5, 6 and 7
			// exist, sorted ascending, and a start above the end yields an empty list.
			if (pair.Value.stage_id >= start_stage_id && pair.Value.stage_id <= end_stage_id)
			{	
				listData.Add(pair.Value);
			}
		}
		
		listData.Sort(delegate(DataFormInfiniteChallenge x, DataFormInfiniteChallenge y) {
			return x.stage_id.CompareTo(y.stage_id);
		});
		
		return listData;
	}

	public int GetMaxStageId()
	{
		// Starting at 1 means an empty store, or one whose ids are all 1 or lower, reports 1
		// rather than signalling that nothing was found.
		int stage_id = 1;
		
		foreach (KeyValuePair<int, DataFormInfiniteChallenge> pair in list)
		{
			if (pair.Value.stage_id > stage_id)
			{
				stage_id = pair.Value.stage_id;
			}
		}

		return stage_id;
	}
}

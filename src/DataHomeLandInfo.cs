/*
 * Stores home land level records keyed by land_level and answers lookups by level, by accumulated
 * level-up points and for land counts. Format replaces the public dictionary with an empty one.
 */
using UnityEngine;

using System.Collections.Generic;

public class DataHomeLandInfo
{
	public Dictionary<int, DataFormHomeLandInfo> list = new Dictionary<int, DataFormHomeLandInfo>();

	public DataHomeLandInfo()
	{
	
	}

	public bool Add(DataFormHomeLandInfo form)
	{
		if (list.ContainsKey(form.land_level)) return false;

		list.Add(form.land_level, form);
		return true;
	}
	
	public DataFormHomeLandInfo Get(int land_level)
	{
		if (list.ContainsKey(land_level))
		{
			return list[land_level];
		}

		// 못찾았으면 null을 리턴							
		return null;
	}

	public int GetMaxLevel()
	{
		// This expects levels numbered 1 up to Count with no gaps, since it reads the key equal to
		// the record count: levels 1 to 10 give 10. The indexer throws if that key is absent,
		// including on an empty store.
		return list[list.Count].land_level;
	}

	public DataFormHomeLandInfo GetByLevelUpPoint(int level_up_point)
	{	
		foreach (KeyValuePair<int, DataFormHomeLandInfo> pair in list)
		{
			// The first record in dictionary enumeration order that needs more points than given
			// decides the result: the level below it, clamped to 1..10. With 100 points and level
			// 3 needing 150, level 2 is returned. If no record needs more, level 10 is returned.
			if (pair.Value.need_level_up_point > level_up_point)
			{
				return Get(Mathf.Clamp(pair.Value.land_level - 1, 1, 10));
			}
		}
		
		return Get(10);
	}

	public List<DataFormHomeLandInfo> ToList()
	{
		List<DataFormHomeLandInfo> listAll = new List<DataFormHomeLandInfo>();
		
		foreach (KeyValuePair<int, DataFormHomeLandInfo> pair in list)
		{
			listAll.Add (pair.Value);
		}
		
		return listAll;
	}

	public int GetLandCount(int land_level)
	{
		if (list.ContainsKey(land_level))
		{
			return list[land_level].land_cnt;
		}

		return 1; // 최소 값 1
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormHomeLandInfo>();
	}
}

/*
 * Stores hero evolution records keyed by heroInfoNo and rebuilds an evolution chain from them.
 * GetHeroFirstList gathers every record that shares a first_hero_info. It then begins with the
 * record whose heroInfoNo equals that value and adds, one per pass, the record whose heroInfoNo is
 * the previous link's evoHeroInfoNo.
 */
using UnityEngine;

using System.Collections.Generic;

public class DataHeroEvo : IZenreroData
{
	private Dictionary<int, DataFormHeroEvo> _dic = new Dictionary<int, DataFormHeroEvo>();
	public Dictionary<int, DataFormHeroEvo> dic
	{
		get
		{
			return _dic;
		}
	}

	public DataHeroEvo()
	{

	}


	public bool Add(DataFormHeroEvo evo)
	{
		if (_dic.ContainsKey(evo.heroInfoNo)) return false;
		_dic.Add(evo.heroInfoNo, evo);
		return true;
	}
	
	public DataFormHeroEvo Get(int merInfoNo)
	{
		if (!_dic.ContainsKey(merInfoNo)) return null;
		return _dic[merInfoNo];
	}

	public List<DataFormHeroEvo> GetHeroFirstList(int first_hero_info)
	{
		List<DataFormHeroEvo> dataList1 = new List<DataFormHeroEvo>();
		
		foreach (KeyValuePair<int, DataFormHeroEvo> pair in _dic)
		{
			if (pair.Value.first_hero_info == first_hero_info)
			{
				dataList1.Add(pair.Value);
			}
		}

		List<DataFormHeroEvo> restList = new List<DataFormHeroEvo>();

		while (true)
		{
			int countBefore = restList.Count;

			for (int i = 0; i < dataList1.Count; ++i)
			{
				DataFormHeroEvo hero_evo = dataList1[i];

				if (restList.Count == 0)
				{
					if (hero_evo.first_hero_info == hero_evo.heroInfoNo)
					{
						restList.Add(hero_evo);
					
						break;
					}
				}
				else
				{
					if (restList[restList.Count - 1].evoHeroInfoNo == hero_evo.heroInfoNo)
					{
						restList.Add(hero_evo);
					
						break;
					}
				}
			}

			// Each pass adds at most one record, so the loop always ends, either when every
			// gathered record is in the chain or when a pass adds nothing. With links 1→2→3 it
			// returns [1,2,3]; if 2 is absent it returns [1]; with no start record it returns an
			// empty list.
			if (restList.Count == dataList1.Count || restList.Count == countBefore)
			{
				return restList;
			}
		}
	}

	public void Format()
	{
		_dic = new Dictionary<int, DataFormHeroEvo>();
	}
}

/*
 * Holds guild records keyed by guild level and returns them singly or as lists sorted by ascending
 * level. Format swaps in an empty dictionary, so every earlier entry is dropped.
 * GetListForRaidBoss keeps only records whose boss_battle_info_no is nonzero.
 */
using UnityEngine;

using System.Collections.Generic;

public class DataGuildInfo
{
	private Dictionary<int, DataFormGuildInfo> list = new Dictionary<int, DataFormGuildInfo>();

	public DataGuildInfo()
	{
	
	}

	public bool Add(DataFormGuildInfo form)
	{
		// A repeated level does not replace the stored record: the first one added stays and false
		// is returned.
		if (list.ContainsKey(form.guild_level)) return false;

		list.Add(form.guild_level, form);
		return true;
	}
	
	public DataFormGuildInfo Get(int guild_level)
	{
		if (!list.ContainsKey(guild_level)) return null;
		return list[guild_level];
	}


	public void Format()
	{
		list = new Dictionary<int, DataFormGuildInfo>();

	}
	
	public List<DataFormGuildInfo> GetList()
	{
		List<DataFormGuildInfo> listData = new List<DataFormGuildInfo>();

		foreach (KeyValuePair<int, DataFormGuildInfo> pair in list)
		{
			listData.Add(pair.Value);
		}
		
		listData.Sort(delegate(DataFormGuildInfo x, DataFormGuildInfo y) {
			return x.guild_level.CompareTo(y.guild_level);
		});
		
		return listData;
	}

	public List<DataFormGuildInfo> GetListForRaidBoss()
	{
		List<DataFormGuildInfo> listData = new List<DataFormGuildInfo>();

		foreach (KeyValuePair<int, DataFormGuildInfo> pair in list)
		{
			if (pair.Value.boss_battle_info_no != 0)
			{	
				listData.Add(pair.Value);
			}
		}
		
		listData.Sort(delegate(DataFormGuildInfo x, DataFormGuildInfo y) {
			return x.guild_level.CompareTo(y.guild_level);
		});
		
		return listData;
	}
}

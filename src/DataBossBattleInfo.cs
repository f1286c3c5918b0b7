/*
 * Stores boss battle entries keyed by boss_battle_info_no and searches them linearly by boss
 * number, by boss number plus level, or by the world a boss appears in. When several entries share
 * a boss_info_no, GetWithBossInfoNo returns only the first one enumerated, so use the level-aware
 * search to pick a specific entry.
 */
using System.Collections.Generic;

public class DataBossBattleInfo
{
	private Dictionary<int, DataFormBossBattleInfo> list = new Dictionary<int, DataFormBossBattleInfo>();
	
	public DataBossBattleInfo()
	{
	}
	
	public bool Add(DataFormBossBattleInfo form)
	{
		if (list.ContainsKey(form.boss_battle_info_no) == true)
		{
			return false;
		}
		
		list.Add(form.boss_battle_info_no, form);
		
		return true;
	}
	
	public DataFormBossBattleInfo Get(int boss_battle_info_no)
	{
		if (list.ContainsKey(boss_battle_info_no) == false)
		{
			return null;
		}
		
		return list[boss_battle_info_no];
	}
	
	public void Format()
	{
		list = new Dictionary<int, DataFormBossBattleInfo>();
	}
	
	public List<DataFormBossBattleInfo> GetList()
	{
		List<DataFormBossBattleInfo> data_list = new List<DataFormBossBattleInfo>();

		foreach(KeyValuePair<int, DataFormBossBattleInfo> pair in list)
		{
			data_list.Add(pair.Value);
		}

		return data_list;
	}
	
	public DataFormBossBattleInfo GetWithBossInfoNo(int boss_info_no)
	{
		foreach(KeyValuePair<int, DataFormBossBattleInfo> pair in list)
		{
			if (pair.Value.boss_info_no == boss_info_no)
			{
				return pair.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// Both values must match. For example, asking for boss 5 at level 3 skips boss 5 at level 2
	/// and boss 6 at level 3. Null means no entry has that pair.
	/// </summary>
	public DataFormBossBattleInfo GetWithBossInfoNoAndBossLevel(int boss_info_no, int boss_level)
	{
		foreach(KeyValuePair<int, DataFormBossBattleInfo> pair in list)
		{
			if (pair.Value.boss_info_no == boss_info_no && pair.Value.boss_level == boss_level)
			{
				return pair.Value;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns true as soon as any entry's boss_appear_boss equals world_no. An empty table gives
	/// false.
	/// </summary>
	public bool IsExistAppearBoss(int world_no)
	{
		foreach(KeyValuePair<int, DataFormBossBattleInfo> pair in list)
		{
			if (pair.Value.boss_appear_boss == world_no)
			{
				return true;
			}
		}

		return false;
	}
}

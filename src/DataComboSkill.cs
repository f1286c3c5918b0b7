/*
 * Holds combo skills keyed by skillInfoNo and finds those in which one hero, or any hero from a
 * list, takes part. Each skill names up to six heroes in fixed fields, and only the first
 * combo_count of them are read. Both searches copy those fields into a scratch array and scan that
 * prefix.
 */
using System;
using System.Collections.Generic;

public class DataComboSkill
{
	private Dictionary<int, DataFormComboSkill> list = new Dictionary<int, DataFormComboSkill>();

	public DataComboSkill()
	{
	}
	
	public int Count
	{
		get { return list.Count; }
	}

	public bool Add(DataFormComboSkill form)
	{
		if (list.ContainsKey(form.skillInfoNo) == true)
		{
			return false;
		}

		list.Add(form.skillInfoNo, form);

		return true;
	}

	public DataFormComboSkill Get(int skillInfoNo)
	{
		if (list.ContainsKey(skillInfoNo) == false)
		{
			return null;
		}
		
		return list[skillInfoNo];
	}

	public List<DataFormComboSkill> GetList()
	{
		List<DataFormComboSkill> data_list = new List<DataFormComboSkill>();

		foreach(KeyValuePair<int, DataFormComboSkill> pair in list)
		{
			data_list.Add(pair.Value);
		}

		return data_list;
	}

	public List<DataFormComboSkill> GetContainHeroComboSkill(int hero_info_no)
	{
		// The array is reused for every skill. Slots past combo_count may still hold values from
		// an earlier skill, but they are never read. A combo_count above 6 would index past the
		// array and throw.
		int[] comboNoArray = new int[6];

		List<DataFormComboSkill> data_list = new List<DataFormComboSkill>();

		foreach(KeyValuePair<int, DataFormComboSkill> pair in list)
		{
			comboNoArray[0] = pair.Value.combo_hero1_no;
			comboNoArray[1] = pair.Value.combo_hero2_no;
			comboNoArray[2] = pair.Value.combo_hero3_no;
			comboNoArray[3] = pair.Value.combo_hero4_no;
			comboNoArray[4] = pair.Value.combo_hero5_no;
			comboNoArray[5] = pair.Value.combo_hero6_no;
			
			// Each matching slot adds the skill. For example, with combo_count 3, heroes 10, 20
			// and 30, and hero_info_no 20, the skill is added once.
			for(int i = 0; i < pair.Value.combo_count; ++i)
			{
				if(comboNoArray[i] == hero_info_no)
				{
					data_list.Add(pair.Value);
				}
			}
		}
		return data_list;
	}

	/// <summary>
	/// A skill is returned when any one of its first combo_count heroes is in hero_list, not only
	/// when all of them are. For example, a skill with heroes 10 and 20 matches a list that holds
	/// only 20.
	/// </summary>
	public List<DataFormComboSkill> GetContainHeroComboSkillByHeroList(List<cHeroInfo> hero_list)
	{
		int[] comboNoArray = new int[6];
		
		List<DataFormComboSkill> data_list = new List<DataFormComboSkill>();
		
		foreach(KeyValuePair<int, DataFormComboSkill> pair in list)
		{
			comboNoArray[0] = pair.Value.combo_hero1_no;
			comboNoArray[1] = pair.Value.combo_hero2_no;
			comboNoArray[2] = pair.Value.combo_hero3_no;
			comboNoArray[3] = pair.Value.combo_hero4_no;
			comboNoArray[4] = pair.Value.combo_hero5_no;
			comboNoArray[5] = pair.Value.combo_hero6_no;
			
			for(int i = 0; i < pair.Value.combo_count; ++i)
			{
				for(int j = 0; j < hero_list.Count; ++j)
				{
					// The Contains check keeps each skill at most once, even when several of its
					// heroes are in the list. The break leaves only the hero loop, so later slots
					// are still checked but add nothing.
					if(comboNoArray[i] == hero_list[j].hero_info_no && data_list.Contains(pair.Value) == false)
					{
						data_list.Add(pair.Value);
						break;
					}
				}
			}


		}
		return data_list;
	}

	
	public void Format()
	{
		list = new Dictionary<int, DataFormComboSkill>();
	}
}

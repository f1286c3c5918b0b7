/*
 * Keeps hero records keyed by heroInfoNo and offers filtered views of them. The chat, grade,
 * battle-type, new-flag, monster-book, only-type and base-hero queries skip records numbered 10000
 * or more, while toList and toListForReference see every record. updateMonsterInfo copies display
 * and combat fields from each record's reference record, so it must run after all records are
 * added. The list property returns the live dictionary, and Format replaces it, so a reference
 * taken before Format keeps pointing at the old entries.
 */
using System.Collections.Generic;

public class DataHero
{
	private Dictionary<int, DataFormHero> _list = new Dictionary<int, DataFormHero>();
	public Dictionary<int, DataFormHero> list
	{
		get
		{
			return _list;
		}
	}

	public DataHero()
	{

	}

	public bool Add(DataFormHero form)
	{
		// The first record added for a number stays; a repeat returns false without replacing it.
		if (_list.ContainsKey(form.heroInfoNo)) return false;
		_list.Add(form.heroInfoNo, form);
		return true;
	}
	
	public DataFormHero GetHero(int merInfoNo)
	{
		if (!_list.ContainsKey(merInfoNo)) return null;
		return _list[merInfoNo];
	}
	
	public void Format()
	{
		_list = new Dictionary<int, DataFormHero>();
	}

	/// <summary>
	/// Keeps only numbers below 10000 and returns them in dictionary enumeration order, with no
	/// sort.
	/// </summary>
	public List<DataFormHero> toListForChatting()
	{
		List<DataFormHero> listAll = new List<DataFormHero>();

		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			if (pair.Value.heroInfoNo < 10000)
			{
				listAll.Add (pair.Value);
			}
		}
		
		return listAll;
	}

	public List<DataFormHero> toListForReference()
	{
		List<DataFormHero> listAll = new List<DataFormHero>();

		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			// A record counts as a reference record when its ReferenceHeroInfoNo equals its own
			// heroInfoNo.
			if (pair.Value.heroInfoNo == pair.Value.ReferenceHeroInfoNo)
			{
				listAll.Add (pair.Value);
			}
		}
		
		return listAll;
	}
	
	public List<DataFormHero> toList()
	{
		List<DataFormHero> listAll = new List<DataFormHero>();
		
		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			listAll.Add (pair.Value);
		}
		
		return listAll;
	}

	public void updateMonsterInfo()
	{
		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			DataFormHero form = pair.Value;
			
			// Records that are their own reference are skipped, and so is a record whose reference
			// number is not in the store. Only one hop is followed: if the reference record itself
			// points elsewhere, what gets copied depends on whether that record was already
			// updated earlier in this loop.
			if (form.ReferenceHeroInfoNo != form.heroInfoNo)
			{
				DataFormHero referenceForm = GetHero(form.ReferenceHeroInfoNo);
				if (referenceForm != null)
				{
					form.avaid = referenceForm.avaid;
					form.animation_name = referenceForm.animation_name;
					form.animation_info_no = referenceForm.animation_info_no;
					form.battleType = referenceForm.battleType;
					form.tribeType = referenceForm.tribeType;
					form.grade = referenceForm.grade;
					form.attackType = referenceForm.attackType;
					form.rangeType = referenceForm.rangeType;
					form.attack_sound = referenceForm.attack_sound;
					form.attack_effect = referenceForm.attack_effect;
					form.hit_effect = referenceForm.hit_effect;
					form.hit_critical_effect = referenceForm.hit_critical_effect;
					form.character_no = referenceForm.character_no;
					form.attack_position_dt = referenceForm.attack_position_dt;
					form.defence_position_dt = referenceForm.defence_position_dt;
					form.pivot_x = referenceForm.pivot_x;
					form.pivot_y = referenceForm.pivot_y;
					form.pivot_z = referenceForm.pivot_z;
					form.cast_type = referenceForm.cast_type;
					form.skill2_camera = referenceForm.skill2_camera;
					form.skill2_floor = referenceForm.skill2_floor;
				}
			}
		}
	}

	/// <summary>
	/// Both bounds are inclusive: min 3 and max 5 keep grades 3, 4 and 5, while a min above the max
	/// returns an empty list.
	/// </summary>
	public List<DataFormHero> GetHeroWithGrade(int min_grade, int max_grade)
	{
		List<DataFormHero> heroList = new List<DataFormHero>();

		DataFormHero form = null;
		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			if (pair.Value.heroInfoNo >= 10000)
				continue;
			
			form = pair.Value;
			if (form.grade >= min_grade && form.grade <= max_grade)
				heroList.Add(form);
		}

		return heroList;
	}

	public List<DataFormHero> GetHeroWithBattleType(int battle_type)
	{
		List<DataFormHero> heroList = new List<DataFormHero>();
		
		DataFormHero form = null;
		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			if (pair.Value.heroInfoNo >= 10000)
				continue;
			
			form = pair.Value;
			if (form.battleType == battle_type)
				heroList.Add(form);
		}
		
		return heroList;
	}

	/// <summary>
	/// Returns true at the first record below 10000 that has isNew set, and false when there is
	/// none, including on an empty store.
	/// </summary>
	public bool IsNew()
	{
		DataFormHero form = null;
		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			if (pair.Value.heroInfoNo >= 10000)
				continue;

			form = pair.Value;
			if (form.isNew == true) return true;
		}

		return false;
	}

	/// <summary>
	/// Only records below 10000 are reset, so higher-numbered records keep their isHave4MonBook
	/// value.
	/// </summary>
	public void InitIsHave4MonBook()
	{
		DataFormHero form = null;
		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			if (pair.Value.heroInfoNo >= 10000)
				continue;

			form = pair.Value;
			form.isHave4MonBook = false;
		}
	}

/// <summary>
/// ToListByOnlyType compares these values as ints against each record's only_type.
/// </summary>
public enum OnlyType : int
{
	Normal = 0,			 // 일반
	Evolution = 1,		 // 진화 디펜스 
	LevelUp = 2,		 // 레벨업 디펜스 
	Gold = 3,		 	 // 골드 디펜스 
}

	public List<DataFormHero> ToListByOnlyType(DataHero.OnlyType only_type)
	{
		List<DataFormHero> listData = new List<DataFormHero>();
		
		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			if (pair.Value.heroInfoNo >= 10000)
				continue;

			if (pair.Value.only_type == (int)only_type)
				listData.Add (pair.Value);
		}

		return listData;
	}	

	/// <summary>
	/// Among records below 10000 whose character_no matches, this keeps the highest grade. Because
	/// the comparison is strict, a tie goes to the record met first in enumeration: grades 2, 4, 4
	/// return the first grade-4 record. It returns null when nothing matches.
	/// </summary>
	public DataFormHero GetHeroByBaseHeroTopGrade(int base_hero_info_no)
	{
		DataFormHero hero_form = null;

		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			if (pair.Value.heroInfoNo >= 10000)
				continue;

			if (pair.Value.character_no == base_hero_info_no)
			{	
				if (hero_form == null)
				{
					hero_form = pair.Value;
					continue;
				}
				
				if (hero_form.grade < pair.Value.grade)
				{
					hero_form = pair.Value;
				}
			}
		}
		
		return hero_form;
	}
	
	/// <summary>
	/// The matches come back in dictionary enumeration order, unsorted.
	/// </summary>
	public List<DataFormHero> ToListByBaseHero(int base_hero_info_no)
	{
		List<DataFormHero> listData = new List<DataFormHero>();
		
		foreach (KeyValuePair<int, DataFormHero> pair in list)
		{
			if (pair.Value.heroInfoNo >= 10000)
				continue;

			if (pair.Value.character_no == base_hero_info_no)
				listData.Add (pair.Value);
		}
		
		return listData;
	}	
}

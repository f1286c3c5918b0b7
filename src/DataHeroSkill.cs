/*
 * Groups skill records by heroNo, keeping each hero's skills in an inner HeroSkills dictionary
 * keyed by slotNo. Add creates a hero's group on first sight and rejects a second skill for the
 * same hero and slot. Gets returns that hero's skills sorted by ascending slot, or a new empty
 * list for an unknown hero. Format drops all groups.
 */
using UnityEngine;

using System.Collections.Generic;

public class DataHeroSkill
{
	private class HeroSkills
	{
		private Dictionary<int, DataFormHeroSkill> list = new Dictionary<int, DataFormHeroSkill>();

		public HeroSkills()
		{

		}

		public bool Add(DataFormHeroSkill form)
		{
			if (list.ContainsKey(form.slotNo)) return false;
			list.Add(form.slotNo, form);
			return true;
		}

		public bool ContainsKey(int slot)
		{
			return list.ContainsKey(slot);
		}

		public DataFormHeroSkill Get(int slot)
		{
			if (!list.ContainsKey(slot)) return null;
			return list[slot];
		}

		/// <summary>
		/// The values come back in dictionary enumeration order; Gets is what sorts them by slot.
		/// </summary>
		public List<DataFormHeroSkill> ToList()
		{
			List<DataFormHeroSkill> listAll = new List<DataFormHeroSkill>();

			foreach (KeyValuePair<int, DataFormHeroSkill> pair in list)
			{
				listAll.Add (pair.Value);
			}

			return listAll;
		}
	};

	private Dictionary<int, HeroSkills> list = new Dictionary<int, HeroSkills>();

	public DataHeroSkill()
	{

	}

	public bool Add(DataFormHeroSkill form)
	{
		if (!list.ContainsKey(form.heroNo))
		{
			// A hero seen for the first time gets an empty group here, so the slot check below
			// always passes for that hero.
			list.Add (form.heroNo, new HeroSkills());
		}

		if (list[form.heroNo].ContainsKey(form.slotNo)) return false;

		list[form.heroNo].Add (form);

		return true;
	}

	public List<DataFormHeroSkill> Gets(int hero_info_no)
	{
		if (!list.ContainsKey(hero_info_no)) return new List<DataFormHeroSkill>();

		List<DataFormHeroSkill> listData = list[hero_info_no].ToList();

		listData.Sort(delegate(DataFormHeroSkill x, DataFormHeroSkill y) {
			return x.slotNo.CompareTo(y.slotNo);
		});
		
		return listData;
	}

	public void Format()
	{
		list = new Dictionary<int, HeroSkills>();
	}
}

/*
 * Stores stage battle event rows keyed by stage_event_battle_info_no. Rows are returned one at a
 * time (null for an unknown number), all together unsorted, or filtered by battle_no in ascending
 * event number order. Format discards every row.
 */
using System;
using System.Collections.Generic;

public class DataStageBattleEvent
{
	private Dictionary<int, DataFormStageBattleEvent> list = new Dictionary<int, DataFormStageBattleEvent>();

	public bool Add(DataFormStageBattleEvent form)
	{
		// A repeated event number returns false and keeps the first row loaded.
		if (list.ContainsKey(form.stage_event_battle_info_no))
		{
			return false;
		}
		list.Add(form.stage_event_battle_info_no, form);
		return true;
	}

	public DataFormStageBattleEvent Get(int stage_event_battle_info_no)
	{
		DataFormStageBattleEvent result;
		if (!list.ContainsKey(stage_event_battle_info_no))
		{
			result = null;
		}
		else
		{
			result = list[stage_event_battle_info_no];
		}
		return result;
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormStageBattleEvent>();
	}

	/// <summary>
	/// A new unsorted list in dictionary enumeration order; the row objects are shared with the
	/// dictionary.
	/// </summary>
	public List<DataFormStageBattleEvent> ToList()
	{
		List<DataFormStageBattleEvent> list = new List<DataFormStageBattleEvent>();
		using (Dictionary<int, DataFormStageBattleEvent>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormStageBattleEvent> current = enumerator.Current;
				list.Add(current.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// Keeps only rows with the given battle_no. For example, events 7, 3 and 5 of battle 2 come
	/// back as 3, 5, 7. A battle with no events gives an empty list, not null.
	/// </summary>
	public List<DataFormStageBattleEvent> ToList(int battle_no)
	{
		List<DataFormStageBattleEvent> list = new List<DataFormStageBattleEvent>();
		using (Dictionary<int, DataFormStageBattleEvent>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormStageBattleEvent> current = enumerator.Current;
				if (current.Value.battle_no == battle_no)
				{
					list.Add(current.Value);
				}
			}
		}
		list.Sort(new Comparison<DataFormStageBattleEvent>((DataFormStageBattleEvent x, DataFormStageBattleEvent y) => x.stage_event_battle_info_no.CompareTo(y.stage_event_battle_info_no)));
		return list;
	}
}

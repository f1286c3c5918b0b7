/*
 * Stores sound rows keyed by sound_info_no. Add refuses duplicates, Get returns null for an
 * unknown number, and ToList copies all rows into a new, unsorted list. Format discards every row.
 */
using System.Collections.Generic;

public class DataSound
{
	private Dictionary<int, DataFormSound> list = new Dictionary<int, DataFormSound>();

	public bool Add(DataFormSound form)
	{
		if (this.list.ContainsKey(form.sound_info_no))
		{
			return false;
		}
		this.list.Add(form.sound_info_no, form);
		return true;
	}

	public DataFormSound Get(int sound_info_no)
	{
		if (!this.list.ContainsKey(sound_info_no))
		{
			return null;
		}
		return this.list[sound_info_no];
	}

	public void Format()
	{
		this.list = new Dictionary<int, DataFormSound>();
	}

	public List<DataFormSound> ToList()
	{
		List<DataFormSound> list = new List<DataFormSound>();
		using (Dictionary<int, DataFormSound>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormSound> current = enumerator.Current;
				list.Add(current.Value);
			}
		}
		return list;
	}
}

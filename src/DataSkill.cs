/*
 * Keeps skill rows keyed by skillInfoNo. Add refuses a number already held, Get returns null for
 * an unknown one, and Format discards all rows.
 */
using System.Collections.Generic;

public class DataSkill
{
	private Dictionary<int, DataFormSkill> list = new Dictionary<int, DataFormSkill>();

	public bool Add(DataFormSkill form)
	{
		if (this.list.ContainsKey(form.skillInfoNo))
		{
			return false;
		}
		this.list.Add(form.skillInfoNo, form);
		return true;
	}

	public DataFormSkill Get(int skillInfoNo)
	{
		if (!this.list.ContainsKey(skillInfoNo))
		{
			return null;
		}
		return this.list[skillInfoNo];
	}

	public void Format()
	{
		this.list = new Dictionary<int, DataFormSkill>();
	}
}

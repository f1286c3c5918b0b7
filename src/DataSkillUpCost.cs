/*
 * Keeps one skill-up cost row per skillInfoNo. Add refuses a second row for the same skill,
 * GetSkillCost returns null for an unknown skill, and Format discards all rows.
 */
using System.Collections.Generic;

public class DataSkillUpCost : IZenreroData
{
	private Dictionary<int, DataFormSkillUpCost> list = new Dictionary<int, DataFormSkillUpCost>();

	public bool Add(DataFormSkillUpCost form)
	{
		if (this.list.ContainsKey(form.skillInfoNo))
		{
			return false;
		}
		this.list.Add(form.skillInfoNo, form);
		return true;
	}

	public DataFormSkillUpCost GetSkillCost(int skillInfoNo)
	{
		if (!this.list.ContainsKey(skillInfoNo))
		{
			return null;
		}
		return this.list[skillInfoNo];
	}

	public void Format()
	{
		this.list = new Dictionary<int, DataFormSkillUpCost>();
	}
}

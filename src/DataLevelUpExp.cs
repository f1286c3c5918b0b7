// Level experience table: cumulative exp per level, also the base of the strengthen exp thresholds.
using System.Collections.Generic;
using UnityEngine;

public class DataLevelUpExp : IZenreroData
{
	private Dictionary<int, int> mList = new Dictionary<int, int>();

	public bool Add(DataFormLevelUpExp form)
	{
		if (mList.ContainsKey(form.level)) return false;

		mList.Add(form.level, form.exp);
		return true;
	}

	/// <summary>
	/// Cumulative exp of a level; 0 past the end of the table.
	/// </summary>
	public int Get(int level)
	{
		if (!mList.ContainsKey(level)) return 0;
		return mList[level];
	}

	/// <summary>
	/// Cumulative exp needed to leave strengthen level strengthen_level (0 = not strengthened):
	/// the level table's value of strengthen_level + 1, scaled by exp_rate percent and by the grade.
	/// </summary>
	public int GetStrenthenExp(int strengthen_level, int exp_rate, int grade)
	{
		return Mathf.FloorToInt(Get(strengthen_level + 1) * exp_rate * 0.01f * grade);
	}

	public void Format()
	{
		mList = new Dictionary<int, int>();
	}
}

// Loading tips: the tip texts of the "tip" table, one picked at random for each loading screen.
using System.Collections.Generic;

public class DataTIP : IZenreroData
{
	private List<string> mList = new List<string>();

	public void Add(string tip)
	{
		mList.Add(tip);
	}

	/// <summary>
	/// Any one tip, or an empty string when the table is empty.
	/// </summary>
	public string GetRandom()
	{
		if (mList.Count == 0) return string.Empty;
		return mList[UnityEngine.Random.Range(0, mList.Count)];
	}

	public void Format()
	{
		mList = new List<string>();
	}
}

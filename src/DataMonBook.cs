// Monster book groups keyed by groupInfoNo; Get returns null for an unknown group.
using System.Collections.Generic;

public class DataMonBook : IZenreroData
{
	private Dictionary<int, DataFormMonBook> mList = new Dictionary<int, DataFormMonBook>();

	public bool Add(DataFormMonBook form)
	{
		if (mList.ContainsKey(form.groupInfoNo)) return false;

		mList.Add(form.groupInfoNo, form);
		return true;
	}

	public DataFormMonBook Get(int groupInfoNo)
	{
		if (!mList.ContainsKey(groupInfoNo)) return null;
		return mList[groupInfoNo];
	}

	/// <summary>
	/// Every group, in the book's order (sort_no).
	/// </summary>
	public List<DataFormMonBook> ToListBySortNo()
	{
		List<DataFormMonBook> list = new List<DataFormMonBook>(mList.Values);
		list.Sort((a, b) => a.sort_no.CompareTo(b.sort_no));
		return list;
	}

	/// <summary>
	/// True when any group is complete and its reward not yet received.
	/// </summary>
	public bool IsNew()
	{
		foreach (KeyValuePair<int, DataFormMonBook> pair in mList)
		{
			if (pair.Value.IsNew()) return true;
		}
		return false;
	}

	/// <summary>
	/// Clears every received flag; the server's list sets them again.
	/// </summary>
	public void InitIsReceivedItem()
	{
		foreach (KeyValuePair<int, DataFormMonBook> pair in mList)
		{
			pair.Value.isRecivedItem = false;
		}
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormMonBook>();
	}
}

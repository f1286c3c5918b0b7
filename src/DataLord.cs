// Lords keyed by lordInfoNo; GetLord returns null for an unknown number.
using System.Collections.Generic;

public class DataLord : IZenreroData
{
	private Dictionary<int, DataFormLord> mList = new Dictionary<int, DataFormLord>();

	public bool Add(DataFormLord form)
	{
		if (mList.ContainsKey(form.lordInfoNo)) return false;

		mList.Add(form.lordInfoNo, form);
		return true;
	}

	public DataFormLord GetLord(int lordInfoNo)
	{
		if (!mList.ContainsKey(lordInfoNo)) return null;
		return mList[lordInfoNo];
	}

	/// <summary>
	/// Every lord in ascending lordInfoNo order.
	/// </summary>
	public List<DataFormLord> toList()
	{
		List<DataFormLord> list = new List<DataFormLord>();
		foreach (KeyValuePair<int, DataFormLord> pair in mList)
		{
			list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormLord x, DataFormLord y) { return x.lordInfoNo.CompareTo(y.lordInfoNo); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormLord>();
	}
}

// Speech line tables keyed by infoNo; Get returns null for an unknown table.
using System.Collections.Generic;

public class DataMalTable : IZenreroData
{
	private Dictionary<int, DataFormMalTable> mList = new Dictionary<int, DataFormMalTable>();

	public bool Add(DataFormMalTable form)
	{
		if (mList.ContainsKey(form.infoNo)) return false;

		mList.Add(form.infoNo, form);
		return true;
	}

	public DataFormMalTable Get(int infoNo)
	{
		if (!mList.ContainsKey(infoNo)) return null;
		return mList[infoNo];
	}

	/// <summary>
	/// Every table in ascending infoNo order (a new list on each read).
	/// </summary>
	public List<DataFormMalTable> toList
	{
		get
		{
			List<DataFormMalTable> list = new List<DataFormMalTable>(mList.Values);
			list.Sort(delegate(DataFormMalTable x, DataFormMalTable y) { return x.infoNo.CompareTo(y.infoNo); });
			return list;
		}
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormMalTable>();
	}
}

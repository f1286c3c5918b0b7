// General's road (janggumai) table keyed by info_no; Get returns null for an unknown number.
using System.Collections.Generic;

public class DataJanggumai : IZenreroData
{
	private Dictionary<int, DataFormJanggumai> mList = new Dictionary<int, DataFormJanggumai>();

	public bool Add(DataFormJanggumai form)
	{
		if (mList.ContainsKey(form.info_no)) return false;

		mList.Add(form.info_no, form);
		return true;
	}

	public DataFormJanggumai Get(int info_no)
	{
		if (!mList.ContainsKey(info_no)) return null;
		return mList[info_no];
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormJanggumai>();
	}
}

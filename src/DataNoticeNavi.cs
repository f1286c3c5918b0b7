// Navigator notices keyed by notice_no.
using System.Collections.Generic;

/// <summary>
/// Stores navigator notice rows keyed by notice_no. ToList hands out a sorted copy, and Format
/// empties the store.
/// </summary>
public class DataNoticeNavi : IZenreroData
{
	private Dictionary<int, DataFormNoticeNavi> mList = new Dictionary<int, DataFormNoticeNavi>();

	public bool Add(DataFormNoticeNavi form)
	{
		// A repeated notice_no returns false and leaves the first row in place.
		if (mList.ContainsKey(form.notice_no)) return false;

		mList.Add(form.notice_no, form);
		return true;
	}

	/// <summary>
	/// Every row in ascending notice_no order.
	/// </summary>
	public List<DataFormNoticeNavi> ToList()
	{
		// The list is a new copy, so callers may sort or change it without touching mList.
		List<DataFormNoticeNavi> list = new List<DataFormNoticeNavi>(mList.Values);
		list.Sort(delegate(DataFormNoticeNavi x, DataFormNoticeNavi y) { return x.notice_no.CompareTo(y.notice_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormNoticeNavi>();
	}
}

// Janggumai target rows keyed by janggumai_target_info_no.
using System.Collections.Generic;

public class DataJanggumaiTargetInfo : IZenreroData
{
	/// <summary>
	/// Keyed by target id, so each id is stored once; a repeated id is refused and Add returns
	/// false, keeping the first row.
	/// </summary>
	private Dictionary<int, DataFormJanggumaiTargetInfo> mList = new Dictionary<int, DataFormJanggumaiTargetInfo>();

	public bool Add(DataFormJanggumaiTargetInfo form)
	{
		if (mList.ContainsKey(form.janggumai_target_info_no)) return false;

		mList.Add(form.janggumai_target_info_no, form);
		return true;
	}

	/// <summary>
	/// Targets of one janggumai table in ascending id order, or an empty list.
	/// </summary>
	public List<DataFormJanggumaiTargetInfo> GetWithJanggumaiInfoNo(int janggumai_info_no)
	{
		List<DataFormJanggumaiTargetInfo> list = new List<DataFormJanggumaiTargetInfo>();
		// Scans every row, so the cost grows with the whole table rather than one janggumai's
		// targets.
		foreach (KeyValuePair<int, DataFormJanggumaiTargetInfo> pair in mList)
		{
			if (pair.Value.janggumai_info_no == janggumai_info_no) list.Add(pair.Value);
		}
		// Dictionary order is not relied on; e.g. ids 12, 10, 11 come back as 10, 11, 12.
		list.Sort(delegate(DataFormJanggumaiTargetInfo x, DataFormJanggumaiTargetInfo y) { return x.janggumai_target_info_no.CompareTo(y.janggumai_target_info_no); });
		return list;
	}

	public void Format()
	{
		// Swaps in a new empty dictionary; lists already returned keep their rows.
		mList = new Dictionary<int, DataFormJanggumaiTargetInfo>();
	}
}

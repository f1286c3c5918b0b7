// Opening tutorial battle setup keyed by opening_no: the huge boss and the player's mercenaries.
using System.Collections.Generic;

public class DataTutorialOpening : IZenreroData
{
	private Dictionary<int, DataFormTutorialOpening> mList = new Dictionary<int, DataFormTutorialOpening>();

	public bool Add(DataFormTutorialOpening form)
	{
		if (mList.ContainsKey(form.opening_no)) return false;

		mList.Add(form.opening_no, form);
		return true;
	}

	// type column values
	private const int TYPE_MERCENARY = 1;
	private const int TYPE_HUGE_BOSS = 2;

	/// <summary>
	/// The boss row (lowest opening_no if several), or null.
	/// </summary>
	public DataFormTutorialOpening GetHugeBoss()
	{
		List<DataFormTutorialOpening> list = ToListByType(TYPE_HUGE_BOSS);
		if (list.Count == 0) return null;
		return list[0];
	}

	/// <summary>
	/// The mercenary rows in opening_no order.
	/// </summary>
	public List<DataFormTutorialOpening> GetMercenary()
	{
		return ToListByType(TYPE_MERCENARY);
	}

	private List<DataFormTutorialOpening> ToListByType(int type)
	{
		List<DataFormTutorialOpening> list = new List<DataFormTutorialOpening>();
		foreach (KeyValuePair<int, DataFormTutorialOpening> pair in mList)
		{
			if (pair.Value.type == type) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormTutorialOpening x, DataFormTutorialOpening y) { return x.opening_no.CompareTo(y.opening_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormTutorialOpening>();
	}
}

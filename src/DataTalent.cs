// Talents keyed by talent_info_no; Get returns null for an unknown number.
using System.Collections.Generic;

public class DataTalent : IZenreroData
{
	private Dictionary<int, DataFormTalent> mList = new Dictionary<int, DataFormTalent>();

	public bool Add(DataFormTalent form)
	{
		if (mList.ContainsKey(form.talent_info_no)) return false;

		mList.Add(form.talent_info_no, form);
		return true;
	}

	public DataFormTalent Get(int talent_info_no)
	{
		if (!mList.ContainsKey(talent_info_no)) return null;
		return mList[talent_info_no];
	}

	/// <summary>
	/// Every talent in ascending id order.
	/// </summary>
	public List<DataFormTalent> ToList()
	{
		List<DataFormTalent> list = new List<DataFormTalent>();
		foreach (KeyValuePair<int, DataFormTalent> pair in mList)
		{
			list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormTalent x, DataFormTalent y) { return x.talent_info_no.CompareTo(y.talent_info_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormTalent>();
	}
}

// Tutorial steps keyed by tutorial_info_no.
using System.Collections.Generic;

public class DataTutorial : IZenreroData
{
	private Dictionary<int, DataFormTutorial> mList = new Dictionary<int, DataFormTutorial>();

	public bool Add(DataFormTutorial form)
	{
		if (mList.ContainsKey(form.tutorial_info_no)) return false;

		mList.Add(form.tutorial_info_no, form);
		return true;
	}

	/// <summary>
	/// Steps of one tutorial in tutorial_index order, or an empty list.
	/// </summary>
	public List<DataFormTutorial> ToList(int tutorial_no)
	{
		List<DataFormTutorial> list = new List<DataFormTutorial>();
		foreach (KeyValuePair<int, DataFormTutorial> pair in mList)
		{
			if (pair.Value.tutorial_no == tutorial_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormTutorial x, DataFormTutorial y) { return x.tutorial_index.CompareTo(y.tutorial_index); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormTutorial>();
	}
}

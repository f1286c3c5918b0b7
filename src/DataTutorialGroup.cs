// Tutorial groups keyed by tutorial_no; Get returns null for an unknown tutorial.
using System.Collections.Generic;

public class DataTutorialGroup : IZenreroData
{
	private Dictionary<int, DataFormTutorialGroup> mList = new Dictionary<int, DataFormTutorialGroup>();

	public bool Add(DataFormTutorialGroup form)
	{
		if (mList.ContainsKey(form.tutorial_no)) return false;

		mList.Add(form.tutorial_no, form);
		return true;
	}

	public DataFormTutorialGroup Get(int tutorial_no)
	{
		if (!mList.ContainsKey(tutorial_no)) return null;
		return mList[tutorial_no];
	}

	/// <summary>
	/// Every group in index order; the first one whose condition holds starts.
	/// </summary>
	public List<DataFormTutorialGroup> GetList()
	{
		List<DataFormTutorialGroup> list = new List<DataFormTutorialGroup>();
		foreach (KeyValuePair<int, DataFormTutorialGroup> pair in mList)
		{
			list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormTutorialGroup x, DataFormTutorialGroup y) { return x.index.CompareTo(y.index); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormTutorialGroup>();
	}
}

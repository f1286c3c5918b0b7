// Temporary posting heroes keyed by info_no; Get returns null for an unknown number.
using System.Collections.Generic;

public class DataTempPostingHero : IZenreroData
{
	private Dictionary<int, DataFormTempPostingHero> mList = new Dictionary<int, DataFormTempPostingHero>();

	public bool Add(DataFormTempPostingHero form)
	{
		if (mList.ContainsKey(form.info_no)) return false;

		mList.Add(form.info_no, form);
		return true;
	}

	public DataFormTempPostingHero Get(int info_no)
	{
		if (!mList.ContainsKey(info_no)) return null;
		return mList[info_no];
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormTempPostingHero>();
	}
}

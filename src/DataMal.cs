// Speech (mal) settings keyed by infoNo; Get returns null for an unknown number.
using System.Collections.Generic;

public class DataMal : IZenreroData
{
	private Dictionary<int, DataFormMal> mList = new Dictionary<int, DataFormMal>();

	public bool Add(DataFormMal form)
	{
		if (mList.ContainsKey(form.infoNo)) return false;

		mList.Add(form.infoNo, form);
		return true;
	}

	public DataFormMal Get(int infoNo)
	{
		if (!mList.ContainsKey(infoNo)) return null;
		return mList[infoNo];
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormMal>();
	}
}

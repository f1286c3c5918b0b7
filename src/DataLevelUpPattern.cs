// Level-up stat patterns keyed by patternNo; Get returns null for an unknown pattern.
using System.Collections.Generic;

public class DataLevelUpPattern : IZenreroData
{
	private Dictionary<int, DataFormLevelUpPattern> mList = new Dictionary<int, DataFormLevelUpPattern>();

	public bool Add(DataFormLevelUpPattern form)
	{
		if (mList.ContainsKey(form.patternNo)) return false;

		mList.Add(form.patternNo, form);
		return true;
	}

	public DataFormLevelUpPattern Get(int patternNo)
	{
		if (!mList.ContainsKey(patternNo)) return null;
		return mList[patternNo];
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormLevelUpPattern>();
	}
}

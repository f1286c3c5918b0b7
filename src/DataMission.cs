// Stage missions keyed by mission_info_no; Get returns null for an unknown number.
using System.Collections.Generic;

public class DataMission : IZenreroData
{
	private Dictionary<int, DataFormMission> mList = new Dictionary<int, DataFormMission>();

	public bool Add(DataFormMission form)
	{
		if (mList.ContainsKey(form.mission_info_no)) return false;

		mList.Add(form.mission_info_no, form);
		return true;
	}

	public DataFormMission Get(int mission_info_no)
	{
		if (!mList.ContainsKey(mission_info_no)) return null;
		return mList[mission_info_no];
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormMission>();
	}
}

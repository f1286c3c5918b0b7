// Fade event records of stage events keyed by stage_event_fade_info_no.
using System.Collections.Generic;

public class DataStageFadeEvent : IZenreroData
{
	private Dictionary<int, DataFormStageFadeEvent> mList = new Dictionary<int, DataFormStageFadeEvent>();

	public bool Add(DataFormStageFadeEvent form)
	{
		if (mList.ContainsKey(form.stage_event_fade_info_no)) return false;

		mList.Add(form.stage_event_fade_info_no, form);
		return true;
	}

	/// <summary>
	/// Steps of one fade_no in ascending id order, or an empty list.
	/// </summary>
	public List<DataFormStageFadeEvent> ToList(int fade_no)
	{
		List<DataFormStageFadeEvent> list = new List<DataFormStageFadeEvent>();
		foreach (KeyValuePair<int, DataFormStageFadeEvent> pair in mList)
		{
			if (pair.Value.fade_no == fade_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStageFadeEvent x, DataFormStageFadeEvent y) { return x.stage_event_fade_info_no.CompareTo(y.stage_event_fade_info_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStageFadeEvent>();
	}
}

// UI event records of stage events keyed by stage_event_ui_info_no.
using System.Collections.Generic;

public class DataStageUIEvent : IZenreroData
{
	private Dictionary<int, DataFormStageUIEvent> mList = new Dictionary<int, DataFormStageUIEvent>();

	public bool Add(DataFormStageUIEvent form)
	{
		if (mList.ContainsKey(form.stage_event_ui_info_no)) return false;

		mList.Add(form.stage_event_ui_info_no, form);
		return true;
	}

	/// <summary>
	/// Steps of one ui_no in ascending id order, or an empty list.
	/// </summary>
	public List<DataFormStageUIEvent> ToList(int ui_no)
	{
		List<DataFormStageUIEvent> list = new List<DataFormStageUIEvent>();
		foreach (KeyValuePair<int, DataFormStageUIEvent> pair in mList)
		{
			if (pair.Value.ui_no == ui_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStageUIEvent x, DataFormStageUIEvent y) { return x.stage_event_ui_info_no.CompareTo(y.stage_event_ui_info_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStageUIEvent>();
	}
}

// Stage event table keyed by stage_event_info_no; the stage event manager loads one per battle.
using System.Collections.Generic;

public class DataStageEvent : IZenreroData
{
	private Dictionary<int, DataFormStageEvent> mList = new Dictionary<int, DataFormStageEvent>();

	public bool Add(DataFormStageEvent form)
	{
		if (mList.ContainsKey(form.stage_event_info_no)) return false;

		mList.Add(form.stage_event_info_no, form);
		return true;
	}

	/// <summary>
	/// Rows of one stage_event_no in ascending id order.
	/// </summary>
	public List<DataFormStageEvent> ToList(int stage_event_no)
	{
		List<DataFormStageEvent> list = new List<DataFormStageEvent>();
		foreach (KeyValuePair<int, DataFormStageEvent> pair in mList)
		{
			if (pair.Value.stage_event_no == stage_event_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStageEvent x, DataFormStageEvent y) { return x.stage_event_info_no.CompareTo(y.stage_event_info_no); });
		return list;
	}

	/// <summary>
	/// Rows of one stage_event_no and one stage_event_type, in ascending id order.
	/// </summary>
	public List<DataFormStageEvent> ToList(int stage_event_no, int stage_event_type)
	{
		List<DataFormStageEvent> list = new List<DataFormStageEvent>();
		foreach (KeyValuePair<int, DataFormStageEvent> pair in mList)
		{
			if (pair.Value.stage_event_no == stage_event_no && pair.Value.stage_event_type == stage_event_type) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStageEvent x, DataFormStageEvent y) { return x.stage_event_info_no.CompareTo(y.stage_event_info_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStageEvent>();
	}
}

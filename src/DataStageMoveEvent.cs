// Move event records of stage events keyed by stage_event_move_info_no.
using System.Collections.Generic;

public class DataStageMoveEvent : IZenreroData
{
	private Dictionary<int, DataFormStageMoveEvent> mList = new Dictionary<int, DataFormStageMoveEvent>();

	public bool Add(DataFormStageMoveEvent form)
	{
		if (mList.ContainsKey(form.stage_event_move_info_no)) return false;

		mList.Add(form.stage_event_move_info_no, form);
		return true;
	}

	/// <summary>
	/// Steps of one move_no in ascending id order, or an empty list.
	/// </summary>
	public List<DataFormStageMoveEvent> ToList(int move_no)
	{
		List<DataFormStageMoveEvent> list = new List<DataFormStageMoveEvent>();
		foreach (KeyValuePair<int, DataFormStageMoveEvent> pair in mList)
		{
			if (pair.Value.move_no == move_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStageMoveEvent x, DataFormStageMoveEvent y) { return x.stage_event_move_info_no.CompareTo(y.stage_event_move_info_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStageMoveEvent>();
	}
}

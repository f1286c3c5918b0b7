// Sound event records of stage events keyed by stage_event_sound_info_no.
using System.Collections.Generic;

public class DataStageSoundEvent : IZenreroData
{
	private Dictionary<int, DataFormStageSoundEvent> mList = new Dictionary<int, DataFormStageSoundEvent>();

	public bool Add(DataFormStageSoundEvent form)
	{
		if (mList.ContainsKey(form.stage_event_sound_info_no)) return false;

		mList.Add(form.stage_event_sound_info_no, form);
		return true;
	}

	/// <summary>
	/// Steps of one sound_no in ascending id order, or an empty list.
	/// </summary>
	public List<DataFormStageSoundEvent> ToList(int sound_no)
	{
		List<DataFormStageSoundEvent> list = new List<DataFormStageSoundEvent>();
		foreach (KeyValuePair<int, DataFormStageSoundEvent> pair in mList)
		{
			if (pair.Value.sound_no == sound_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStageSoundEvent x, DataFormStageSoundEvent y) { return x.stage_event_sound_info_no.CompareTo(y.stage_event_sound_info_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStageSoundEvent>();
	}
}

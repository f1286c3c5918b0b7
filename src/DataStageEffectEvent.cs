// Effect event records of stage events keyed by stage_event_effect_info_no.
using System.Collections.Generic;

public class DataStageEffectEvent : IZenreroData
{
	private Dictionary<int, DataFormStageEffectEvent> mList = new Dictionary<int, DataFormStageEffectEvent>();

	public bool Add(DataFormStageEffectEvent form)
	{
		if (mList.ContainsKey(form.stage_event_effect_info_no)) return false;

		mList.Add(form.stage_event_effect_info_no, form);
		return true;
	}

	/// <summary>
	/// Steps of one effect_no in ascending id order, or an empty list.
	/// </summary>
	public List<DataFormStageEffectEvent> ToList(int effect_no)
	{
		List<DataFormStageEffectEvent> list = new List<DataFormStageEffectEvent>();
		foreach (KeyValuePair<int, DataFormStageEffectEvent> pair in mList)
		{
			if (pair.Value.effect_no == effect_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStageEffectEvent x, DataFormStageEffectEvent y) { return x.stage_event_effect_info_no.CompareTo(y.stage_event_effect_info_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStageEffectEvent>();
	}
}

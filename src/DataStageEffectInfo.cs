// Map effects placed on stages, keyed by stage_effect_info.
using System.Collections.Generic;

public class DataStageEffectInfo : IZenreroData
{
	private Dictionary<int, DataFormStageEffectInfo> mList = new Dictionary<int, DataFormStageEffectInfo>();

	public bool Add(DataFormStageEffectInfo form)
	{
		if (mList.ContainsKey(form.stage_effect_info)) return false;

		mList.Add(form.stage_effect_info, form);
		return true;
	}

	/// <summary>
	/// Effects of one stage in ascending id order, or an empty list.
	/// </summary>
	public List<DataFormStageEffectInfo> ToList(int stage_info_no)
	{
		List<DataFormStageEffectInfo> list = new List<DataFormStageEffectInfo>();
		foreach (KeyValuePair<int, DataFormStageEffectInfo> pair in mList)
		{
			if (pair.Value.stage_info_no == stage_info_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStageEffectInfo x, DataFormStageEffectInfo y) { return x.stage_effect_info.CompareTo(y.stage_effect_info); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStageEffectInfo>();
	}
}

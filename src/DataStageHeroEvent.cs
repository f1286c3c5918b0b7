// Hero change records of stage events keyed by stage_event_hero_info_no; Get returns null for an unknown id.
using System.Collections.Generic;

public class DataStageHeroEvent : IZenreroData
{
	private Dictionary<int, DataFormStageHeroEvent> mList = new Dictionary<int, DataFormStageHeroEvent>();

	public bool Add(DataFormStageHeroEvent form)
	{
		if (mList.ContainsKey(form.stage_event_hero_info_no)) return false;

		mList.Add(form.stage_event_hero_info_no, form);
		return true;
	}

	public DataFormStageHeroEvent Get(int stage_event_hero_info_no)
	{
		if (!mList.ContainsKey(stage_event_hero_info_no)) return null;
		return mList[stage_event_hero_info_no];
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStageHeroEvent>();
	}
}

// Summoned hero groups keyed by summon_hero_info_no; Get returns null for an unknown number.
using System.Collections.Generic;

public class DataSummonHeroInfo : IZenreroData
{
	private Dictionary<int, DataFormSummonHeroInfo> mList = new Dictionary<int, DataFormSummonHeroInfo>();

	public bool Add(DataFormSummonHeroInfo form)
	{
		if (mList.ContainsKey(form.summon_hero_info_no)) return false;

		mList.Add(form.summon_hero_info_no, form);
		return true;
	}

	public DataFormSummonHeroInfo Get(int summon_hero_info_no)
	{
		if (!mList.ContainsKey(summon_hero_info_no)) return null;
		return mList[summon_hero_info_no];
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormSummonHeroInfo>();
	}
}

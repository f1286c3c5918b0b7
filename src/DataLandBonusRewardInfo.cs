// Land bonus rewards keyed by reward_item_no; Get returns null for an unknown number.
using System.Collections.Generic;

public class DataLandBonusRewardInfo : IZenreroData
{
	private Dictionary<int, DataFormLandBonusRewardInfo> mList = new Dictionary<int, DataFormLandBonusRewardInfo>();

	public bool Add(DataFormLandBonusRewardInfo form)
	{
		if (mList.ContainsKey(form.reward_item_no)) return false;

		mList.Add(form.reward_item_no, form);
		return true;
	}

	public DataFormLandBonusRewardInfo Get(int reward_item_no)
	{
		if (!mList.ContainsKey(reward_item_no)) return null;
		return mList[reward_item_no];
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormLandBonusRewardInfo>();
	}
}

// VIP bonuses: one row per bonus of a VIP type and level, in table order.
using System.Collections.Generic;

public class DataVipBonusInfo : IZenreroData
{
	private List<DataFormVipBonusInfo> mList = new List<DataFormVipBonusInfo>();

	public bool Add(DataFormVipBonusInfo form)
	{
		mList.Add(form);
		return true;
	}

	/// <summary>
	/// Every bonus row in table order (a new list).
	/// </summary>
	public List<DataFormVipBonusInfo> ToList()
	{
		return new List<DataFormVipBonusInfo>(mList);
	}

	public void Format()
	{
		mList = new List<DataFormVipBonusInfo>();
	}
}

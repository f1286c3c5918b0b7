// VIP levels keyed by vip_level.
using System.Collections.Generic;

/// <summary>
/// Stores VIP level rows keyed by vip_level. Add rejects a repeated level with false and keeps the
/// first row, and Format empties the store.
/// </summary>
public class DataVipLevelInfo : IZenreroData
{
	private Dictionary<int, DataFormVipLevelInfo> mList = new Dictionary<int, DataFormVipLevelInfo>();

	public bool Add(DataFormVipLevelInfo form)
	{
		if (mList.ContainsKey(form.vip_level)) return false;

		mList.Add(form.vip_level, form);
		return true;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormVipLevelInfo>();
	}
}

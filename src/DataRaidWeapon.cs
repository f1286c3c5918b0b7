// Raid weapons keyed by weapon_info_no; Get returns null for an unknown number.
using System.Collections.Generic;

public class DataRaidWeapon : IZenreroData
{
	private Dictionary<int, DataFormRaidWeapon> mList = new Dictionary<int, DataFormRaidWeapon>();

	public bool Add(DataFormRaidWeapon form)
	{
		if (mList.ContainsKey(form.weapon_info_no)) return false;

		mList.Add(form.weapon_info_no, form);
		return true;
	}

	public DataFormRaidWeapon Get(int weapon_info_no)
	{
		if (!mList.ContainsKey(weapon_info_no)) return null;
		return mList[weapon_info_no];
	}

	/// <summary>
	/// Every weapon in ascending id order.
	/// </summary>
	public List<DataFormRaidWeapon> ToList()
	{
		List<DataFormRaidWeapon> list = new List<DataFormRaidWeapon>();
		foreach (KeyValuePair<int, DataFormRaidWeapon> pair in mList)
		{
			list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormRaidWeapon x, DataFormRaidWeapon y) { return x.weapon_info_no.CompareTo(y.weapon_info_no); });
		return list;
	}

	/// <summary>
	/// The weapon made from need_item_info_no, or null when none is.
	/// </summary>
	public DataFormRaidWeapon GetFormByNeedItemInfoNo(int need_item_info_no)
	{
		foreach (KeyValuePair<int, DataFormRaidWeapon> pair in mList)
		{
			if (pair.Value.need_item_info_no == need_item_info_no) return pair.Value;
		}
		return null;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormRaidWeapon>();
	}
}

/*
 * Holds equipment entries keyed by mEquipInfoNo. They can be read through the list property,
 * fetched by number as an int or a string, copied out in full, filtered by mType, or checked for
 * any entry flagged new.
 */
using System.Collections.Generic;

public class DataEquip : IZenreroData
{
	private Dictionary<int, DataFormEquip> _dic = new Dictionary<int, DataFormEquip>();

	public DataEquip()
	{
	}

	public Dictionary<int, DataFormEquip> list
	{
		get
		{
			return _dic;
		}
	}
	
	public void loadItemInfo()
	{
	}

	public bool Add(DataFormEquip equip_info)
	{
		if (_dic.ContainsKey(equip_info.mEquipInfoNo) == true)
		{
			return false;
		}

		_dic.Add(equip_info.mEquipInfoNo, equip_info);

		return true;
	}

	public DataFormEquip Get(int equip_info_no)
	{
		if (_dic.ContainsKey(equip_info_no) == false)
		{
			return null;
		}

		return _dic[equip_info_no];
	}

	/// <summary>
	/// int.Parse throws on non-numeric or null text instead of returning null. For example, "12"
	/// finds entry 12, while "x" throws a FormatException.
	/// </summary>
	public DataFormEquip Get(string equip_info_no)
	{
		int no = int.Parse(equip_info_no);
		return Get(no);
	}

	public List<DataFormEquip> toList()
	{
		List<DataFormEquip> formList = new List<DataFormEquip>();
		
		foreach( KeyValuePair<int, DataFormEquip> pair in _dic )
		{
			formList.Add(pair.Value);
		}
		
		return formList;
	}

	// 装備のタイプごとにリストを返す
	public List<DataFormEquip> toListWithType(int equip_type)
	{
		List<DataFormEquip> formList = new List<DataFormEquip>();

		foreach( KeyValuePair<int, DataFormEquip> pair in _dic )
		{
			DataFormEquip form = pair.Value;

			if(form.mType == equip_type)
			{
				formList.Add(pair.Value);
			}
		}
		
		return formList;
	}

	/// <summary>
	/// Replaces the dictionary, so a reference obtained from list before this call still holds the
	/// old entries.
	/// </summary>
	public void Format()
	{
		_dic = new Dictionary<int, DataFormEquip>();
	}
	
	/// <summary>
	/// Stops at the first entry with isNew set. An empty table gives false.
	/// </summary>
	public bool IsNew()
	{
		DataFormEquip form = null;
		foreach (var item in list)
		{
			form = item.Value;
			if (form.isNew)
			{
				return true;
			}
		}
		return false;
	}
}

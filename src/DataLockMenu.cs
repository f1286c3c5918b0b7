// Menu lock table keyed by info_no: which conditions (lord level, stage clear ...) unlock each menu.
using System.Collections.Generic;

public class DataLockMenu : IZenreroData
{
	private Dictionary<int, DataFormLockMenu> mList = new Dictionary<int, DataFormLockMenu>();

	public bool Add(DataFormLockMenu form)
	{
		if (mList.ContainsKey(form.info_no)) return false;

		mList.Add(form.info_no, form);
		return true;
	}

	public DataFormLockMenu Get(int info_no)
	{
		if (!mList.ContainsKey(info_no)) return null;
		return mList[info_no];
	}

	/// <summary>
	/// Descriptions of the menus that a lord level condition of exactly lord_level unlocks, in
	/// ascending info_no order. Rows without a description are left out.
	/// </summary>
	public List<string> GetDesc(int lord_level)
	{
		List<DataFormLockMenu> forms = new List<DataFormLockMenu>();
		foreach (KeyValuePair<int, DataFormLockMenu> pair in mList)
		{
			DataFormLockMenu form = pair.Value;
			for (int i = 0; i < form.condition.Length; i++)
			{
				if (form.condition[i] == (int)cLockMenuManager.ECondition.LordLevel && form.value[i] == lord_level)
				{
					forms.Add(form);
					break;
				}
			}
		}
		forms.Sort(delegate(DataFormLockMenu x, DataFormLockMenu y) { return x.info_no.CompareTo(y.info_no); });

		List<string> desc = new List<string>();
		for (int i = 0; i < forms.Count; i++)
		{
			if (!string.IsNullOrEmpty(forms[i].desc)) desc.Add(forms[i].desc);
		}
		return desc;
	}

	/// <summary>
	/// Every row in ascending info_no order.
	/// </summary>
	public List<DataFormLockMenu> ToList()
	{
		List<DataFormLockMenu> list = new List<DataFormLockMenu>(mList.Values);
		list.Sort(delegate(DataFormLockMenu x, DataFormLockMenu y) { return x.info_no.CompareTo(y.info_no); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormLockMenu>();
	}
}

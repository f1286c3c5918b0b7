/*
 * Stores item records keyed by itemInfoNo with first-wins Add, null-on-miss Get and an emptying
 * Format. The list property calls ToList on each read, so every read builds a new list, and
 * changing that list never changes the store.
 */
using System.Collections.Generic;

public class DataItem
{
	private Dictionary<int, DataFormItem> dic = new Dictionary<int, DataFormItem>();
	public List<DataFormItem> list
	{
		get
		{
			return ToList();
		}
	}

	public DataItem()
	{
	}

	public bool Add(DataFormItem form)
	{
		if (dic.ContainsKey(form.itemInfoNo)) return false;
		dic.Add(form.itemInfoNo, form);
		return true;
	}
	
	public DataFormItem Get(int itemInfoNo)
	{
		if (!dic.ContainsKey(itemInfoNo)) return null;
		return dic[itemInfoNo];
	}
	
	public void Format()
	{
		dic = new Dictionary<int, DataFormItem>();
	}

	public List<DataFormItem> ToList()
	{
		List<DataFormItem> listAll = new List<DataFormItem>();

		foreach (KeyValuePair<int, DataFormItem> pair in dic)
		{
			listAll.Add (pair.Value);
		}

		return listAll;
	}
}

/*
 * Stores package items keyed by their own item number and links each to a package through
 * costume_package_info_no. Finding one package's contents means scanning every item.
 */
using System.Collections.Generic;

public class DataCostumePackageItem
{
	public Dictionary<int, DataFormCostumePackageItem> list = new Dictionary<int, DataFormCostumePackageItem>();
	
	public DataCostumePackageItem()
	{
	}
	
	public bool Add(DataFormCostumePackageItem form)
	{
		if (list.ContainsKey(form.costume_package_item_info_no) == true)
		{
			return false;
		}
		
		list.Add(form.costume_package_item_info_no, form);
		
		return true;
	}
	
	public DataFormCostumePackageItem Get(int costume_package_item_info_no)
	{
		if (list.ContainsKey(costume_package_item_info_no) == false)
		{
			return null;
		}
		
		return list[costume_package_item_info_no];
	}

	public List<DataFormCostumePackageItem> ToList()
	{
		List<DataFormCostumePackageItem> formList = new List<DataFormCostumePackageItem>();
		
		foreach(KeyValuePair<int, DataFormCostumePackageItem> pair in list)
		{
			formList.Add(pair.Value);
		}
		
		return formList;
	}

	/// <summary>
	/// Filters linearly on the package number. For example, with items 1 and 2 in package 7 and
	/// item 3 in package 8, asking for package 7 gives items 1 and 2. An unknown package gives an
	/// empty list.
	/// </summary>
	public List<DataFormCostumePackageItem> ToListByCostumePackageInfoNo(int costume_package_info_no)
	{
		List<DataFormCostumePackageItem> formList = new List<DataFormCostumePackageItem>();
		
		foreach(KeyValuePair<int, DataFormCostumePackageItem> pair in list)
		{
			if (pair.Value.costume_package_info_no == costume_package_info_no)
			{
				formList.Add(pair.Value);
			}
		}
		
		return formList;
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormCostumePackageItem>();
	}
}

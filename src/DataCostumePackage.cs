/*
 * Stores costume packages keyed by costume_package_info_no. Add returns false for a number already
 * present, Get returns null for an unknown one, and ToList copies the values into a new list.
 */
using System.Collections.Generic;

public class DataCostumePackage
{
	public Dictionary<int, DataFormCostumePackage> list = new Dictionary<int, DataFormCostumePackage>();
	
	public DataCostumePackage()
	{
	}
	
	public bool Add(DataFormCostumePackage form)
	{
		if (list.ContainsKey(form.costume_package_info_no) == true)
		{
			return false;
		}
		
		list.Add(form.costume_package_info_no, form);
		
		return true;
	}
	
	public DataFormCostumePackage Get(int costume_package_info_no)
	{
		if (list.ContainsKey(costume_package_info_no) == false)
		{
			return null;
		}
		
		return list[costume_package_info_no];
	}
	
	public List<DataFormCostumePackage> ToList()
	{
		List<DataFormCostumePackage> formList = new List<DataFormCostumePackage>();
		
		foreach(KeyValuePair<int, DataFormCostumePackage> pair in list)
		{
			formList.Add(pair.Value);
		}
		
		return formList;
	}

	/// <summary>
	/// Replaces the public dictionary instead of clearing it, so references taken earlier keep the
	/// old packages.
	/// </summary>
	public void Format()
	{
		list = new Dictionary<int, DataFormCostumePackage>();
	}
}

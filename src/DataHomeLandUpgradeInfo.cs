/*
 * Stores home land upgrade records keyed by home_land_upgrade_info_no. Add keeps the first record
 * for a number, Get returns null for an unknown one, and ToList copies the values unsorted. Format
 * swaps in an empty dictionary, and the public list field lets callers read or change it directly.
 */
using System.Collections.Generic;

public class DataHomeLandUpgradeInfo
{
	public Dictionary<int, DataFormHomeLandUpgradeInfo> list = new Dictionary<int, DataFormHomeLandUpgradeInfo>();

	public DataHomeLandUpgradeInfo()
	{
	
	}

	public bool Add(DataFormHomeLandUpgradeInfo form)
	{
		if (list.ContainsKey(form.home_land_upgrade_info_no)) return false;

		list.Add(form.home_land_upgrade_info_no, form);
		return true;
	}
	
	public DataFormHomeLandUpgradeInfo Get(int home_land_upgrade_info_no)
	{
		if (list.ContainsKey(home_land_upgrade_info_no))
		{
			return list[home_land_upgrade_info_no];
		}

		// 못찾았으면 null을 리턴							
		return null;
	}

	public List<DataFormHomeLandUpgradeInfo> ToList()
	{
		List<DataFormHomeLandUpgradeInfo> listAll = new List<DataFormHomeLandUpgradeInfo>();
		
		foreach (KeyValuePair<int, DataFormHomeLandUpgradeInfo> pair in list)
		{
			listAll.Add (pair.Value);
		}
		
		return listAll;
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormHomeLandUpgradeInfo>();
	}
}

/*
 * Keeps siege rows keyed by siege_info_no behind IZenreroData. Add refuses duplicate numbers, Get
 * returns null for an unknown one, and Format discards every row.
 */
using System.Collections.Generic;

public class DataSiegeInfo : IZenreroData
{
	public Dictionary<int, DataFormSiegeInfo> list = new Dictionary<int, DataFormSiegeInfo>();

	public bool Add(DataFormSiegeInfo form)
	{
		if (list.ContainsKey(form.siege_info_no))
		{
			return false;
		}
		list.Add(form.siege_info_no, form);
		return true;
	}

	public DataFormSiegeInfo Get(int siege_info_no)
	{
		DataFormSiegeInfo result;
		if (!list.ContainsKey(siege_info_no))
		{
			result = null;
		}
		else
		{
			result = list[siege_info_no];
		}
		return result;
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormSiegeInfo>();
	}
}

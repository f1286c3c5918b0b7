/*
 * Stores battle support entries by info_no for lookup and listing. Add keeps the first entry for a
 * number and returns false for a repeat; Get returns null when the number is missing.
 */
using System.Collections.Generic;

public class DataBattleSupport
{
	private Dictionary<int, DataFormBattleSupport> list = new Dictionary<int, DataFormBattleSupport>();
	
	public DataBattleSupport()
	{
	}
	
	public bool Add(DataFormBattleSupport form)
	{
		if (list.ContainsKey(form.info_no) == true)
		{
			return false;
		}
		
		list.Add(form.info_no, form);
		
		return true;
	}
	
	public DataFormBattleSupport Get(int info_no)
	{
		if (list.ContainsKey(info_no) == false)
		{
			return null;
		}
		
		return list[info_no];
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormBattleSupport>();
	}

	/// <summary>
	/// Returns a new list in dictionary enumeration order, so adding to or removing from it does
	/// not change the stored table.
	/// </summary>
	public List<DataFormBattleSupport> GetList()
	{
		List<DataFormBattleSupport> data_list = new List<DataFormBattleSupport>();

		foreach(KeyValuePair<int, DataFormBattleSupport> pair in list)
		{
			data_list.Add(pair.Value);
		}

		return data_list;
	}
}

/*
 * Stores help records keyed by help_info_no: Add refuses a repeated number with false, Get returns
 * null for an unknown one, and Format empties the store.
 */
using System.Collections.Generic;

public class DataHelp
{
	private Dictionary<int, DataFormHelp> list = new Dictionary<int, DataFormHelp>();

	public DataHelp()
	{

	}

	public bool Add(DataFormHelp form)
	{
		if (list.ContainsKey(form.help_info_no)) return false;
		list.Add(form.help_info_no, form);
		return true;
	}
	
	public DataFormHelp Get(int help_info_no)
	{
		if (!list.ContainsKey(help_info_no)) return null;
		return list[help_info_no];
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormHelp>();
	}
}

/*
 * Keeps two command tables keyed by command_info_no: the full table in list, and a separate
 * have_list of owned commands. The two are filled independently, so Add_HaveList accepts a command
 * whether or not it is in the full table. Every list method returns a new list sorted ascending by
 * command_info_no, optionally filtered by command_type.
 */
using System;
using System.Collections.Generic;

public class DataCommand
{
    private Dictionary<int, DataFormCommand> list = new Dictionary<int, DataFormCommand>();
    private Dictionary<int, DataFormCommand> have_list = new Dictionary<int, DataFormCommand>();

	public DataCommand()
	{
	}
	
	public bool Add(DataFormCommand form)
	{
		if (list.ContainsKey(form.command_info_no) == true)
		{
			return false;
		}
		
		list.Add(form.command_info_no, form);
		
		return true;
	}
	
	public DataFormCommand Get(int command_info_no)
	{
		if (list.ContainsKey(command_info_no) == false)
		{
			return null;
		}
		
		return list[command_info_no];
	}
	
	/// <summary>
	/// Resets only the full table. have_list survives and is emptied only by ClearHaveList.
	/// </summary>
	public void Format()
	{
		list = new Dictionary<int, DataFormCommand>();
	}
	
	public List<DataFormCommand> ToList()
	{
		List<DataFormCommand> ret_list = new List<DataFormCommand>();
		
		foreach(KeyValuePair<int, DataFormCommand> pair in list)
		{
			ret_list.Add(pair.Value);
		}
		// The sort makes the order independent of dictionary enumeration. For example, keys added
		// as 30, 10, 20 come back as 10, 20, 30.
		ret_list.Sort((x, y) => x.command_info_no.CompareTo(y.command_info_no));
		
		return ret_list;
	}
	
	/// <summary>
	/// Returns an empty list when no command has that type.
	/// </summary>
	public List<DataFormCommand> GetTypeList(int _type)
	{
		List<DataFormCommand> ret_list = new List<DataFormCommand>();
		
		foreach(KeyValuePair<int, DataFormCommand> pair in list)
		{
			if(pair.Value.command_type == _type)
				ret_list.Add(pair.Value);
		}
		ret_list.Sort((x, y) => x.command_info_no.CompareTo(y.command_info_no));
		
		return ret_list;
	}
	
	public bool Add_HaveList(DataFormCommand form)
	{
		if (have_list.ContainsKey(form.command_info_no) == true)
			return false;
		
		have_list.Add(form.command_info_no, form);
		
		return true;
	}
	
	public bool isHaveList(int command_info_no)
	{
		if (have_list.ContainsKey(command_info_no) == true)
			return true;
		return false;
	}
	public List<DataFormCommand> GetHaveList()
	{
		List<DataFormCommand> ret_list = new List<DataFormCommand>();
		
		foreach(KeyValuePair<int, DataFormCommand> pair in have_list)
		{
			ret_list.Add(pair.Value);
		}
		ret_list.Sort((x, y) => x.command_info_no.CompareTo(y.command_info_no));
		
		return ret_list;
	}
	public List<DataFormCommand> GetHaveList_Type(int _type)
	{
		List<DataFormCommand> ret_list = new List<DataFormCommand>();
		
		foreach(KeyValuePair<int, DataFormCommand> pair in have_list)
		{
			if(pair.Value.command_type == _type)
				ret_list.Add(pair.Value);
		}
		ret_list.Sort((x, y) => x.command_info_no.CompareTo(y.command_info_no));
		
		return ret_list;
	}
	
	/// <summary>
	/// Clears the owned table in place, unlike Format, which replaces the full table with a new
	/// dictionary.
	/// </summary>
	public void ClearHaveList()
	{
		have_list.Clear();
	}
}

/*
 * Keeps disposition entries keyed by disposition_info_no. Add keeps the first form per number and
 * returns false for a repeat, Get returns null for an unknown number, and GetList copies every
 * entry into a new list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataDisposition
{
    private Dictionary<int, DataFormDisposition> list = new Dictionary<int, DataFormDisposition>();

	public DataDisposition()
	{
	}

    public bool Add(DataFormDisposition form)
    {
        if (list.ContainsKey(form.disposition_info_no) == true)
        {
            return false;
        }

        list.Add(form.disposition_info_no, form);

        return true;
    }

    public DataFormDisposition Get(int disposition_info_no)
    {
        if (list.ContainsKey(disposition_info_no) == false)
        {
            return null;
        }

        return list[disposition_info_no];
    }

	public void Format()
	{
		list = new Dictionary<int, DataFormDisposition>();
	}

	/// <summary>
	/// The copy is unsorted and follows dictionary enumeration order. An empty table gives an empty
	/// list.
	/// </summary>
	public List<DataFormDisposition> GetList()
	{
		List<DataFormDisposition> data_list = new List<DataFormDisposition>();
		
		foreach(KeyValuePair<int, DataFormDisposition> pair in list)
		{
			data_list.Add(pair.Value);
		}
		
		return data_list;
	}
}

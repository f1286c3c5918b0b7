/*
 * Keeps custom motion entries by custom_motion_info_no. A repeated number leaves the stored form
 * unchanged and makes Add return false, and Get returns null for an unknown number.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataCustomMotionInfo : IZenreroData
{
    private Dictionary<int, DataFormCustomMotionInfo> list = new Dictionary<int, DataFormCustomMotionInfo>();

	public DataCustomMotionInfo()
	{
	}
	
	public bool Add(DataFormCustomMotionInfo form)
    {
        if (list.ContainsKey(form.custom_motion_info_no) == true)
        {
            return false;
        }

        list.Add(form.custom_motion_info_no, form);

        return true;
    }

    public DataFormCustomMotionInfo Get(int custom_motion_info_no)
    {
        if (list.ContainsKey(custom_motion_info_no) == false)
        {
            return null;
        }

        return list[custom_motion_info_no];
    }
	
	/// <summary>
	/// Drops every entry by replacing the dictionary.
	/// </summary>
	public void Format()
	{
		list = new Dictionary<int, DataFormCustomMotionInfo>();
	}
}

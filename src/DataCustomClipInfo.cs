/*
 * Keeps custom clip entries by custom_clip_info_no. The first entry for a number wins, Add returns
 * false for later ones, and Get returns null when the number is absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataCustomClipInfo : IZenreroData
{
    private Dictionary<int, DataFormCustomClipInfo> list = new Dictionary<int, DataFormCustomClipInfo>();

	public DataCustomClipInfo()
	{
	}
	
	public bool Add(DataFormCustomClipInfo form)
    {
        if (list.ContainsKey(form.custom_clip_info_no) == true)
        {
            return false;
        }

        list.Add(form.custom_clip_info_no, form);

        return true;
    }

    public DataFormCustomClipInfo Get(int custom_clip_info_no)
    {
        if (list.ContainsKey(custom_clip_info_no) == false)
        {
            return null;
        }

        return list[custom_clip_info_no];
    }
	
	/// <summary>
	/// Discards every entry by starting a new dictionary.
	/// </summary>
	public void Format()
	{
		list = new Dictionary<int, DataFormCustomClipInfo>();
	}
}

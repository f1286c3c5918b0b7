/*
 * Holds per-map sky and hero colours keyed by info number, and looks them up by map name with a
 * linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataBattleSkybox : IZenreroData
{
	public Dictionary<int, DataFormBattleSkybox> list = new Dictionary<int, DataFormBattleSkybox>();
	
	public DataBattleSkybox()
	{
	}
	
	public bool Add(DataFormBattleSkybox form)
	{
		if (list.ContainsKey(form.infoNo) == true)
		{
			return false;
		}
		
		list.Add(form.infoNo, form);
		
		return true;
	}

	/// <summary>
	/// Returns the first entry whose name equals mapName exactly, case included. An unknown map
	/// gives black here, while the two hero colour lookups fall back to white.
	/// </summary>
	public Color getSkyBoxColor(string mapName)
	{
		foreach(KeyValuePair<int, DataFormBattleSkybox> pair in list)
		{
			if(pair.Value.name == mapName)
			{
				return pair.Value.skybox_color;
			}
		}
		
		return Color.black;
	}

	public Color getMainColor(string mapName)
	{
		foreach(KeyValuePair<int, DataFormBattleSkybox> pair in list)
		{
			if(pair.Value.name == mapName)
			{
				return pair.Value.hero_main_color;
			}
		}
		return Color.white;
	}

	public Color getRimColor(string mapName)
	{
		foreach(KeyValuePair<int, DataFormBattleSkybox> pair in list)
		{
			if(pair.Value.name == mapName)
			{
				return pair.Value.hero_rim_color;
			}
		}
		return Color.white;
	}
	/// <summary>
	/// Swaps in a new dictionary instead of clearing the old one, so code still holding the old
	/// public list keeps seeing the old entries.
	/// </summary>
	public void Format()
	{
		list = new Dictionary<int, DataFormBattleSkybox>();
	}
}

/*
 * Holds one registered hire soldier. Build reads hire_soldier_seq, then parses the mercenary_info
 * string as a separate JSON document and builds hero from it. It stops early, leaving later fields
 * unset, when a key is missing or the parsed data is null.
 */
using UnityEngine;
using LitJson;

public class tNewLandRegisteredHireSoldierInfo
{
	public int hire_soldier_seq;
	public cHeroInfo	hero;

	public tNewLandRegisteredHireSoldierInfo() 
	{
	}

	public void Build( LitJson.JsonData json_data )
	{
		if (false == json_data.ContainKey ("hire_soldier_seq"))
			return;

		hire_soldier_seq = (int)json_data ["hire_soldier_seq"];

		if (false == json_data.ContainKey ("mercenary_info"))
			return;

		string mercenary_info = (string)json_data ["mercenary_info"];
		JsonData jdata = JsonMapper.ToObject (mercenary_info);
		if (null == jdata)
			return;

		hero = LocalDefine.AddDetailHero (jdata, false);
	}
}

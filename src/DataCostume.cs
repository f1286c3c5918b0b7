/*
 * Holds costumes keyed by costume_info_no and groups them by base_mercenary_info_no, which the
 * methods treat as the base hero number. Lookups by base hero scan every costume. The base-number
 * list is rebuilt on each call, so it always reflects the current table.
 */
using System;
using System.Collections.Generic;

public class DataCostume
{
	public enum ETagType
	{
		Normal,
		New,
		Sale,
		LimitPeriod,
		EndSale,
	}

	public Dictionary<int, DataFormCostume> list = new Dictionary<int, DataFormCostume>();
	
	public DataCostume()
	{
	}

	public bool Add(DataFormCostume form)
	{
		if (list.ContainsKey(form.costume_info_no) == true)
		{
			return false;
		}
		
		list.Add(form.costume_info_no, form);
		
		return true;
	}
	
	public DataFormCostume Get(int costume_info_no)
	{
		if (list.ContainsKey(costume_info_no) == false)
		{
			return null;
		}
		
		return list[costume_info_no];
	}
	
	public List<DataFormCostume> ToList()
	{
		List<DataFormCostume> formList = new List<DataFormCostume>();
		
		foreach(KeyValuePair<int, DataFormCostume> pair in list)
		{
			formList.Add(pair.Value);
		}
		
		return formList;
	}

	/// <summary>
	/// ベースとなる冒険者のデータを指定した場合、コスチュームの配列を返す
	/// </summary>
	/// <returns>The <see cref="System.Collections.Generic.List`1[DataFormCostume]"/>.</returns>
	/// <param name="base_hero_info_no">Base hero info no.</param>
	public List<DataFormCostume> ToListByBaseHeroInfo(int base_hero_info_no)
	{
		// Compares each costume's base_mercenary_info_no with the given number. No match yields an
		// empty list, never null.
		List<DataFormCostume> formList = new List<DataFormCostume>();
		
		foreach(KeyValuePair<int, DataFormCostume> pair in list)
		{
			if (pair.Value.base_mercenary_info_no == base_hero_info_no)
			{
				formList.Add(pair.Value);
			}
		}
		
		return formList;
	}

	/// <summary>
	/// Returns each base number once, in the order it is first met. The Contains check makes this
	/// quadratic in the number of costumes.
	/// </summary>
	public List<int> GetBaseHeroInfoNoList()
	{
		List<int> formList = new List<int>();
		
		foreach(KeyValuePair<int, DataFormCostume> pair in list)
		{
			if (formList.Contains(pair.Value.base_mercenary_info_no))
			{
				continue;
			}
			
			formList.Add(pair.Value.base_mercenary_info_no);
		}
		
		return formList;
	}

	/// <summary>
	/// 指定したベースとなる冒険者のデータに該当コスチュームが存在するかを調べる
	/// </summary>
	public bool IsExistCostume(int base_hero_info_no)
	{
		// Rebuilds the distinct list on each call, so the answer is whether any costume has this
		// base number. An empty table gives false.
		List<int> baseHeroInfoNoList = GetBaseHeroInfoNoList();
		for (int i = 0; i < baseHeroInfoNoList.Count; ++i)
		{
			if (baseHeroInfoNoList[i] == base_hero_info_no)
			{
				return true;
			}
		}
		return false;
	}

	public void Format()
	{
		list = new Dictionary<int, DataFormCostume>();
	}
}

/*
 * Keeps immune type records keyed by immune_no and selects them by bit flags, with the usual
 * first-wins Add, null-on-miss Get and emptying Format.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataImmuneType : IZenreroData
{
	// 딕셔너리
	public Dictionary<int, DataFormImmuneType> list = new Dictionary<int, DataFormImmuneType>();

	// 생성자
	public DataImmuneType()
	{
	
	}

	// 저장하기
	public bool Add(DataFormImmuneType form)
	{
		if (list.ContainsKey(form.immune_no)) return false;

		list.Add(form.immune_no, form);
		return true;
	}
	
	// 찾아오기
	public DataFormImmuneType Get(int immune_no)
	{
		if (!list.ContainsKey(immune_no)) return null;
		return list[immune_no];
	}
	
	// 초기화
	public void Format()
	{
		list = new Dictionary<int, DataFormImmuneType>();
	}

	public List<DataFormImmuneType> GetWithHeroImmuneType(int hero_immune_type)
	{
		List<DataFormImmuneType> dataList = new List<DataFormImmuneType>();

		foreach (KeyValuePair<int, DataFormImmuneType> pair in list)
		{
			// immune_no is used as a bit mask, and a record is kept when it shares any bit with
			// hero_immune_type. A hero type of 5 (bits 1 and 4) matches immune_no 1 and 4 but not
			// 2, and a hero type of 0 matches nothing.
			if ((pair.Value.immune_no & hero_immune_type) != 0)
			{
				dataList.Add(pair.Value);
			}
		}

		return dataList;
	}
}

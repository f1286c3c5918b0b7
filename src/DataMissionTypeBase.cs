// Table shared by the twelve mission_typeN readers: rows keyed by mission_type_info_no.
using System.Collections.Generic;

public class DataMissionTypeBase
{
	private Dictionary<int, DataFormMissionTypeBase> list = new Dictionary<int, DataFormMissionTypeBase>();

	// 같은 번호가 이미 있으면 버린다.
	public bool Add(DataFormMissionTypeBase form)
	{
		if (list.ContainsKey(form.mission_type_info_no))
		{
			return false;
		}
		list.Add(form.mission_type_info_no, form);
		return true;
	}

	// 없는 번호나 다른 타입이면 null.
	public T Get<T>(int mission_type_info_no) where T : DataFormMissionTypeBase
	{
		DataFormMissionTypeBase form;
		list.TryGetValue(mission_type_info_no, out form);
		return form as T;
	}
}

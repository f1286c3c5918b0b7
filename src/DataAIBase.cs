// Shared table of the skill-AI weight rows (ai_attack / ai_buff / ai_debuff), kept in file order.
using System.Collections.Generic;

public class DataAIBase
{
	private List<DataFormAIBase> list = new List<DataFormAIBase>();

	// 같은 ai_info_no 는 버린다.
	public bool Add(DataFormAIBase form)
	{
		if (list.Exists(x => x.ai_info_no == form.ai_info_no))
		{
			return false;
		}
		list.Add(form);
		return true;
	}

	public List<DataFormAIBase> GetList()
	{
		return list;
	}
}

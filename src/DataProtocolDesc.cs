// Protocol descriptions keyed by "status_cmd".
using System.Collections.Generic;

public class DataProtocolDesc : IZenreroData
{
	private Dictionary<string, DataFormProtocolDesc> mList = new Dictionary<string, DataFormProtocolDesc>();

	public bool Add(DataFormProtocolDesc form)
	{
		if (mList.ContainsKey(form.key)) return false;

		mList.Add(form.key, form);
		return true;
	}

	public void Format()
	{
		mList = new Dictionary<string, DataFormProtocolDesc>();
	}
}

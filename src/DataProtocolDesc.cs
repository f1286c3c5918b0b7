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

	// The row of a status a command's reply gave; where the command has none, the status's row for any command (cmd 0).
	public DataFormProtocolDesc Get(int status, int cmd)
	{
		DataFormProtocolDesc form;
		if (mList.TryGetValue(status + "_" + cmd, out form)) return form;
		mList.TryGetValue(status + "_0", out form);
		return form;
	}

	public void Format()
	{
		mList = new Dictionary<string, DataFormProtocolDesc>();
	}
}

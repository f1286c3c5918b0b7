// Button sounds grouped by button name; several parents may give one button name different sounds.
using System.Collections.Generic;

public class DataButtonSound : IZenreroData
{
	private Dictionary<string, List<DataFormButtonSound>> mList = new Dictionary<string, List<DataFormButtonSound>>();

	public bool Add(DataFormButtonSound form)
	{
		if (!mList.ContainsKey(form.button_name))
		{
			mList.Add(form.button_name, new List<DataFormButtonSound>());
		}
		mList[form.button_name].Add(form);
		return true;
	}

	/// <summary>
	/// Rows of one button name in table order; an empty list when the name has none.
	/// </summary>
	public List<DataFormButtonSound> Get(string button_name)
	{
		if (!mList.ContainsKey(button_name)) return new List<DataFormButtonSound>();
		return mList[button_name];
	}

	public void Format()
	{
		mList = new Dictionary<string, List<DataFormButtonSound>>();
	}
}

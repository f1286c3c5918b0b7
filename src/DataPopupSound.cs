// Popup sounds keyed by popup prefab name; Get returns null for a popup without sound.
using System.Collections.Generic;

public class DataPopupSound : IZenreroData
{
	private Dictionary<string, DataFormPopupSound> mList = new Dictionary<string, DataFormPopupSound>();

	public bool Add(DataFormPopupSound form)
	{
		if (mList.ContainsKey(form.popup_name)) return false;

		mList.Add(form.popup_name, form);
		return true;
	}

	public DataFormPopupSound Get(string popup_name)
	{
		if (!mList.ContainsKey(popup_name)) return null;
		return mList[popup_name];
	}

	public void Format()
	{
		mList = new Dictionary<string, DataFormPopupSound>();
	}
}

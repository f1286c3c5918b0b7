// Loading-screen mercenaries keyed by merInfoNo.
using System.Collections.Generic;

/// <summary>
/// Stores loading-screen mercenary rows keyed by merInfoNo, rejecting duplicates with false. Format
/// empties the store.
/// </summary>
public class DataPPLMer : IZenreroData
{
	private Dictionary<int, DataFormPPLMer> mList = new Dictionary<int, DataFormPPLMer>();

	public bool Add(DataFormPPLMer form)
	{
		if (mList.ContainsKey(form.merInfoNo)) return false;

		mList.Add(form.merInfoNo, form);
		return true;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormPPLMer>();
	}
}

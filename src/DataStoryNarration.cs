// Story table (StoryNarration) keyed by story_narration_info_no; one instance per story type (tutorial / event).
using System.Collections.Generic;

public class DataStoryNarration : IZenreroData
{
	private Dictionary<int, DataFormStoryNarration> mList = new Dictionary<int, DataFormStoryNarration>();

	public bool Add(DataFormStoryNarration form)
	{
		if (mList.ContainsKey(form.story_narration_info_no)) return false;

		mList.Add(form.story_narration_info_no, form);
		return true;
	}

	/// <summary>
	/// Rows of one story_no ordered by list_index, or an empty list.
	/// </summary>
	public List<DataFormStoryNarration> ToList(int story_no)
	{
		List<DataFormStoryNarration> list = new List<DataFormStoryNarration>();
		foreach (KeyValuePair<int, DataFormStoryNarration> pair in mList)
		{
			if (pair.Value.story_no == story_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStoryNarration x, DataFormStoryNarration y) { return x.list_index.CompareTo(y.list_index); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStoryNarration>();
	}
}

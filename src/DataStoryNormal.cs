// Story table (StoryNormal) keyed by story_normal_info_no; one instance per story type (tutorial / event).
using System.Collections.Generic;

public class DataStoryNormal : IZenreroData
{
	private Dictionary<int, DataFormStoryNormal> mList = new Dictionary<int, DataFormStoryNormal>();

	public bool Add(DataFormStoryNormal form)
	{
		if (mList.ContainsKey(form.story_normal_info_no)) return false;

		mList.Add(form.story_normal_info_no, form);
		return true;
	}

	/// <summary>
	/// Rows of one story_no ordered by list_index, or an empty list.
	/// </summary>
	public List<DataFormStoryNormal> ToList(int story_no)
	{
		List<DataFormStoryNormal> list = new List<DataFormStoryNormal>();
		foreach (KeyValuePair<int, DataFormStoryNormal> pair in mList)
		{
			if (pair.Value.story_no == story_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStoryNormal x, DataFormStoryNormal y) { return x.list_index.CompareTo(y.list_index); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStoryNormal>();
	}
}

// Story table (StoryGroup) keyed by story_group_info_no; one instance per story type (tutorial / event).
using System.Collections.Generic;

public class DataStoryGroup : IZenreroData
{
	private Dictionary<int, DataFormStoryGroup> mList = new Dictionary<int, DataFormStoryGroup>();

	public bool Add(DataFormStoryGroup form)
	{
		if (mList.ContainsKey(form.story_group_info_no)) return false;

		mList.Add(form.story_group_info_no, form);
		return true;
	}

	/// <summary>
	/// Rows of one story_group_no ordered by list_index, or an empty list.
	/// </summary>
	public List<DataFormStoryGroup> ToList(int story_group_no)
	{
		List<DataFormStoryGroup> list = new List<DataFormStoryGroup>();
		foreach (KeyValuePair<int, DataFormStoryGroup> pair in mList)
		{
			if (pair.Value.story_group_no == story_group_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStoryGroup x, DataFormStoryGroup y) { return x.list_index.CompareTo(y.list_index); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStoryGroup>();
	}
}

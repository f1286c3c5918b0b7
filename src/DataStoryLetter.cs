// Story table (StoryLetter) keyed by story_letter_info_no; one instance per story type (tutorial / event).
using System.Collections.Generic;

public class DataStoryLetter : IZenreroData
{
	private Dictionary<int, DataFormStoryLetter> mList = new Dictionary<int, DataFormStoryLetter>();

	public bool Add(DataFormStoryLetter form)
	{
		if (mList.ContainsKey(form.story_letter_info_no)) return false;

		mList.Add(form.story_letter_info_no, form);
		return true;
	}

	/// <summary>
	/// Rows of one story_no ordered by list_index, or an empty list.
	/// </summary>
	public List<DataFormStoryLetter> ToList(int story_no)
	{
		List<DataFormStoryLetter> list = new List<DataFormStoryLetter>();
		foreach (KeyValuePair<int, DataFormStoryLetter> pair in mList)
		{
			if (pair.Value.story_no == story_no) list.Add(pair.Value);
		}
		list.Sort(delegate(DataFormStoryLetter x, DataFormStoryLetter y) { return x.list_index.CompareTo(y.list_index); });
		return list;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormStoryLetter>();
	}
}

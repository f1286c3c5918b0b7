/// <summary>
/// Parses five-integer story group rows into DataFormStoryGroup records, reading from a file chosen
/// by the story type passed to the constructor.
/// </summary>
public class DBReaderStoryGroup : DBReader<DataStoryGroup>
{
    /// <summary>
    /// Set once in the constructor, so each reader instance serves a single story type.
    /// </summary>
    private string mFileName;

    public DBReaderStoryGroup(DataStoryGroup data, int story_type) : base(data)
    {
        // A story_type of 2 yields "story_group_2".
        mFileName = "story_group_" + story_type.ToString();
    }

    public override string file_name
    {
        get { return mFileName; }
    }


    protected override bool MakeData(string[] arr)
    {
        // A wrong width goes to ShowLengthError and returns false.
        if (arr.Length != 5)
        {
            ShowLengthError(arr);

            return false;
        }

        DataFormStoryGroup data = new DataFormStoryGroup();
        data.story_group_info_no = int.Parse(arr[0]);
        data.story_group_no = int.Parse(arr[1]);
        data.select_type = int.Parse(arr[2]);
        data.story_no = int.Parse(arr[3]);
        data.list_index = int.Parse(arr[4]);

        return mData.Add(data);
    }
}

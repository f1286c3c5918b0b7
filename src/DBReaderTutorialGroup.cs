/// <summary>
/// Reads tutorial_group rows whose last column is "A" into DataFormTutorialGroup records, including
/// five type and value pairs.
/// </summary>
public class DBReaderTutorialGroup : DBReader<DataTutorialGroup>
{
    public DBReaderTutorialGroup(DataTutorialGroup data) : base(data)
    { }

    public override string file_name
    {
        get { return "tutorial_group"; }
    }

    protected override bool MakeData(string[] arr)
    {
        // Only the final column is tested, so the width is not fixed, but the reads below need at
        // least 18 columns.
        if (arr[arr.Length - 1] != "A") return false;

        DataFormTutorialGroup data = new DataFormTutorialGroup();
        data.tutorial_group_info_no = int.Parse(arr[0]);
        data.index = int.Parse(arr[1]);
        data.last_tutorial_no = int.Parse(arr[2]);
        data.tutorial_no = int.Parse(arr[3]);
        data.next_tutorial_no = int.Parse(arr[4]);
        data.save_type = int.Parse(arr[5]);
        data.skip = int.Parse(arr[6]);

        int tmpStartIdx = 7;
        int tmpCnt = 5;
        data.type = new int[tmpCnt];
        data.value = new string[tmpCnt];
        for (int i = 0; i < tmpCnt; i++)
        {
            // Pair i reads its type from column 7 + 2i and its value string from the next column:
            // 7 and 8 first, 15 and 16 last, leaving 17 for clear_stage_info_no.
            data.type[i] = int.Parse(arr[tmpStartIdx + (i * 2)]);
            data.value[i] = arr[tmpStartIdx + (i * 2) + 1];
        }

        data.clear_stage_info_no = int.Parse(arr[17]);

        return mData.Add(data);
    }
}

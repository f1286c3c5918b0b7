/// <summary>
/// Reads 12-column tutorial_info rows whose last column is "A" into DataFormTutorial records for
/// DataTutorial.
/// </summary>
public class DBReaderTutorial : DBReader<DataTutorial>
{
    public DBReaderTutorial(DataTutorial data) : base(data)
    { }

    public override string file_name
    {
        get { return "tutorial_info"; }
    }

    protected override bool MakeData(string[] arr)
    {
        // ShowLengthError covers wrong widths, while the status check below returns false
        // silently.
        if (arr.Length != 12)
        {
            ShowLengthError(arr);

            return false;
        }
        // The status column is only checked, never stored, so the record holds columns 0 to 10.
        if (arr[arr.Length - 1] != "A") return false;

        DataFormTutorial data = new DataFormTutorial();
        
        data.tutorial_info_no = int.Parse(arr[0]);
        data.tutorial_no = int.Parse(arr[1]);
        data.tutorial_index = int.Parse(arr[2]);
        data.command = int.Parse(arr[3]);
        data.value = int.Parse(arr[4]);
        data.focus_tag = arr[5];
        data.focus_text = arr[6];
        data.focus_type = int.Parse(arr[7]);
        data.font_size = int.Parse(arr[8]);
        data.font_position = int.Parse(arr[9]);
        data.auto_next_time = int.Parse(arr[10]);

        return mData.Add(data);
    }
}

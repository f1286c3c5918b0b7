/// <summary>
/// Parses five integer columns of tutorial_opening rows into DataFormTutorialOpening records and
/// adds each to DataTutorialOpening.
/// </summary>
public class DBReaderTutorialOpening : DBReader<DataTutorialOpening>
{
    public DBReaderTutorialOpening(DataTutorialOpening data) : base(data)
    { }

    public override string file_name
    {
        get
        {
            return "tutorial_opening";
        }
    }

    protected override bool MakeData(string[] arr)
    {
        // Any other width goes to ShowLengthError and returns false.
        if (arr.Length != 5)
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormTutorialOpening data = new DataFormTutorialOpening();
        // Columns map in order to opening number, type, procedure, mercenary number and mercenary
        // level.
        data.opening_no = int.Parse(arr[0]);
        data.type = int.Parse(arr[1]);
        data.procedure = int.Parse(arr[2]);
        data.mercenary_info_no = int.Parse(arr[3]);
        data.mercenary_level = int.Parse(arr[4]);

        return mData.Add(data);
    }
}

/// <summary>
/// Adds the text in column 1 of each tip row to DataTIP.
/// </summary>
public class DBReaderTIP : DBReader<DataTIP>
{
    public DBReaderTIP(DataTIP data) : base(data)
    { }

    public override string file_name
    {
        get { return "tip"; }
    }

    protected override bool MakeData(string[] arr)
    {
        // Column 0 is not read, and every row reports success.
        mData.Add(arr[1]);


        return true;
    }
}

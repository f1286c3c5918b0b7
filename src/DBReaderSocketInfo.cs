/// <summary>
/// Parses eleven-column socket_info rows into DataFormSocketInfo records and adds only rows with
/// status "A" to the DataSocketInfo store.
/// </summary>
public class DBReaderSocketInfo : DBReader<DataSocketInfo>
{
    public DBReaderSocketInfo(DataSocketInfo data) : base(data)
    { }

    public override string file_name
    {
        get { return "socket_info"; }
    }

    protected override bool MakeData(string[] arr)
    {
        // A wrong width is reported through ShowLengthError before the row is rejected.
        if (arr.Length != 11)
        {
            ShowLengthError(arr);
            return false;
        }

        // A row whose status column is anything but "A" returns false without calling
        // ShowLengthError, so the stored status is always "A".
        if (arr[10] != "A")
            return false;

        DataFormSocketInfo data = new DataFormSocketInfo();
        data.socket_info_no = int.Parse(arr[0]);
        data.enchant_type = int.Parse(arr[1]);
        data.sort_no = int.Parse(arr[2]);
        data.target_no = int.Parse(arr[3]);
        data.name = arr[4];
        data.enchant_level = int.Parse(arr[5]);
        data.money_type = int.Parse(arr[6]);
        data.prime_cost = int.Parse(arr[7]);
        data.sale_cost = int.Parse(arr[8]);
        data.bonus_percent = int.Parse(arr[9]);
        data.status = arr[10];
        
        return mData.Add(data);
    }
}

/// <summary>
/// Reads five-column gacha_select_info rows into DataFormGachaSelect entries of DataGachaSelect,
/// finding each column by its eGachaSelectInfoType position.
/// </summary>
public class DBReaderGachaSelect : DBReader<DataGachaSelect>
{
    public DBReaderGachaSelect(DataGachaSelect data) : base(data) { }

    public override string file_name { get { return "gacha_select_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 5)
        {
            ShowLengthError(arr);
            return false;
        }

        // Any status other than "A" rejects the row with false and, unlike a wrong width, shows no
        // error. Only "A" rows reach mData.Add, so every stored status is "A".
        if (arr[(int)eGachaSelectInfoType.STATUS] != "A")
            return false;

        DataFormGachaSelect form = new DataFormGachaSelect();
        form.item_info_no = int.Parse(arr[(int)eGachaSelectInfoType.ITEM_INFO_NO]);
        form.reward_type = int.Parse(arr[(int)eGachaSelectInfoType.REWARD_TYPE]);
        form.reward_info_no = int.Parse(arr[(int)eGachaSelectInfoType.REWARD_INFO_NO]);
        form.reward_count = int.Parse(arr[(int)eGachaSelectInfoType.REWARD_COUNT]);
        form.status = arr[(int)eGachaSelectInfoType.STATUS];

        return mData.Add(form);
    }
}

/// <summary>
/// Builds DataFormJanggumaiTargetInfo entries of DataJanggumaiTargetInfo from eight-column
/// janggumai_target_info rows, skipping rows whose status is "D".
/// </summary>
public class DBReaderJanggumaiTargetInfo : DBReader<DataJanggumaiTargetInfo>
{
    public DBReaderJanggumaiTargetInfo(DataJanggumaiTargetInfo data) : base(data) { }

    public override string file_name { get { return "janggumai_target_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 8)
        {
            ShowLengthError(arr);
            return false;
        }

        string status = arr[(int)eJanggumaiTargetInfoType.STATUS];
        // A "D" row returns true without being added, and it is tested before parsing, so its
        // other cells may be malformed. Any other status value passes, but it is not stored on the
        // form.
        if (status == "D") return true;

        DataFormJanggumaiTargetInfo form = new DataFormJanggumaiTargetInfo();
        form.janggumai_target_info_no = int.Parse(arr[(int)eJanggumaiTargetInfoType.JANGGUMAI_TARGET_INFO_NO]);
        form.janggumai_info_no = int.Parse(arr[(int)eJanggumaiTargetInfoType.JANGGUMAI_INFO_NO]);
        form.janggumai_target_type = int.Parse(arr[(int)eJanggumaiTargetInfoType.JANGGUMAI_TARGET_TYPE]);
        form.target_no = int.Parse(arr[(int)eJanggumaiTargetInfoType.TARGET_NO]);
        form.level = int.Parse(arr[(int)eJanggumaiTargetInfoType.LEVEL]);
        form.amount = int.Parse(arr[(int)eJanggumaiTargetInfoType.AMOUNT]);
        form.choice_rate = int.Parse(arr[(int)eJanggumaiTargetInfoType.CHOICE_RATE]);

        return mData.Add(form);
    }
}

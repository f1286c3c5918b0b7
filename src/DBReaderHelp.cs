/// <summary>
/// Copies four-column help_info rows into DataFormHelp entries of DataHelp. Only help_info_no is
/// parsed as a number; title, desc and link are stored exactly as read.
/// </summary>
public class DBReaderHelp : DBReader<DataHelp>
{
    public DBReaderHelp(DataHelp data) : base(data) { }

    public override string file_name { get { return "help_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 4)
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormHelp form = new DataFormHelp();
        form.help_info_no       = int.Parse(arr[(int)eHelpInfoType.HelpInfoNo]);
        form.title              = arr[(int)eHelpInfoType.Title];
        form.desc               = arr[(int)eHelpInfoType.Desc];
        form.link               = arr[(int)eHelpInfoType.Link];
        return mData.Add(form);
    }
}

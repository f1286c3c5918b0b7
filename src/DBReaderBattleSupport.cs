/// <summary>
/// 전투 지원 db
/// </summary>
public class DBReaderBattleSupport : DBReader<DataBattleSupport>
{
    public DBReaderBattleSupport(DataBattleSupport data) : base(data) { }

    public override string file_name { get { return "battle_support"; } }

    /// <summary>
    /// 데이터 세팅
    /// </summary>
    /// <param name="arr"></param>
    protected override bool MakeData(string[] arr)
    {
        // A row needs exactly four columns; other rows are skipped without calling
        // ShowLengthError, since Load ignores the false result.
        if (arr.Length != 4)
        {
            return false;
        }

        var form = new DataFormBattleSupport();
        form.info_no = int.Parse(arr[0]);
        form.range_min = int.Parse(arr[1]);
        form.range_max = int.Parse(arr[2]);
        // The description is the last column and is kept as text unchanged.
        form.desc = arr[3];

        return mData.Add(form);
    }
}

/// <summary>
/// 우정 포인트 전환 디비
/// </summary>
public class DBReaderExperienceFriendInfo : DBReader<DataExperienceFriendInfo>
{
    public DBReaderExperienceFriendInfo(DataExperienceFriendInfo data) : base(data) { }

    public override string file_name { get { return "experience_friend_info"; } }

    /// <summary>
    /// 데이터 세팅
    /// </summary>
    /// <param name="arr"></param>
    protected override bool MakeData(string[] arr)
    {
        // A row must have exactly four columns; other rows are passed to ShowLengthError and
        // skipped.
        if (arr.Length != 4)
        {
            ShowLengthError(arr);
            return false;
        }

        var form = new DataFormExperienceFriendInfo();
        // The first three columns are integers and the fourth, the nickname, is kept as text; a
        // non-numeric integer column makes int.Parse throw out of Load.
        form.experience_friend_no = int.Parse(arr[0]);
        form.mercenary_info_no = int.Parse(arr[1]);
        form.mercenary_level = int.Parse(arr[2]);
        form.nickname = arr[3];

        return mData.Add(form);
    }
}

/// <summary>
/// 비속어 db
/// </summary>
public class DBReaderBadWordChat : DBReader<DataBadWordChat>
{
	public DBReaderBadWordChat(DataBadWordChat data) : base(data) { }

	public override string file_name { get { return "badWordChat"; } }

    /// <summary>
    /// 데이터 셋팅
    /// </summary>
    /// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
		// No length check. Words are stored in lower case in a static list that is separate from
		// the badWord list.
		DataBadWordChat.words.Add(arr[0].ToLower());
		return true;
	}
}

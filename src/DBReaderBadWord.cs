/// <summary>
/// 비속어 db
/// </summary>
public class DBReaderBadWord : DBReader<DataBadWord>
{
	public DBReaderBadWord(DataBadWord data) : base(data) { }

	public override string file_name { get { return "badWord"; } }

    /// <summary>
    /// 데이터 셋팅
    /// </summary>
    /// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
		// No length check. Words are stored in lower case in a static list shared by every
		// instance.
		DataBadWord.words.Add(arr[0].ToLower());
		return true;
	}
}

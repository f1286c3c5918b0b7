/// <summary>
/// 버튼 사운드 디비
/// </summary>
public class DBReaderButtonSound : DBReader<DataButtonSound>
{
	public DBReaderButtonSound(DataButtonSound data) : base(data) { }

	public override string file_name { get { return "button_sound"; } }

	/// <summary>
	/// 데이터 세팅
	/// </summary>
	/// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
	    // No column count is checked, so a row with fewer than four columns throws
	    // IndexOutOfRangeException out of Load and stops the remaining rows.
	    var format = new DataFormButtonSound();
        format.type = int.Parse(arr[0]);
        format.parent_name = arr[1];
        format.button_name = arr[2];
        format.sound_info_no = int.Parse(arr[3]);

		return mData.Add(format);
	}
}

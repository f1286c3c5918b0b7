/// <summary>
/// Maps a popup name to its BGM and effect sound numbers. There is no width check, so a row with
/// fewer than three columns throws.
/// </summary>
public class DBReaderPopupSound : DBReader<DataPopupSound>
{
	public DBReaderPopupSound(DataPopupSound data) : base(data) {}

	public override string file_name { get {return "popup_sound";}}

	protected override bool MakeData(string[] arr)
	{
		DataFormPopupSound data = new DataFormPopupSound ();
        data.popup_name = arr[0];
		data.bgm_sound = int.Parse(arr[1]);
		data.effect_sound = int.Parse(arr[2]);

		return mData.Add(data);
	}
}

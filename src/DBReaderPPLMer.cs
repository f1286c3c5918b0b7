/// <summary>
/// Reads load_merc rows into mercenary records (number, nickname, three integers). With no width
/// check, a short row throws IndexOutOfRangeException and extra columns are ignored.
/// </summary>
public class DBReaderPPLMer : DBReader<DataPPLMer>
{
	public DBReaderPPLMer(DataPPLMer data) : base(data) {}

	public override string file_name { get {return "load_merc";}}

	protected override bool MakeData(string[] arr)
	{
		DataFormPPLMer data = new DataFormPPLMer ();
        data.merInfoNo = int.Parse(arr[0]);
		data.nick = arr[1];
		data.hunt = int.Parse(arr[2]);
		data.gacha = int.Parse(arr[3]);
		data.evo = int.Parse(arr[4]);

		return mData.Add(data);
	}
}

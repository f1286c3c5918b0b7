/// <summary>
/// Reads mal_table_info rows: a number, a type and a count max, followed by up to five pairs of
/// character number and talk text.
/// </summary>
public class DBReaderMalTable : DBReader<DataMalTable>
{
	public DBReaderMalTable(DataMalTable data) : base(data) {}

	public override string file_name { get {return "mal_table_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 13)
			return false;
		
		DataFormMalTable data = new DataFormMalTable();
		data.infoNo = int.Parse(arr[0]);
		data.type = int.Parse(arr[1]);
		data.max = int.Parse(arr[2]);
		// max sets how many pairs are read from column 3 onward: max = 2 reads columns 3–6.
		// Thirteen columns hold at most five pairs, so max above 5 runs past the row and throws.
		// character_no and talk are indexed here without being allocated.
		for(int i=0; i<data.max; ++i)
		{
			data.character_no[i] = int.Parse(arr[3+i*2]);
			data.talk[i] = arr[3+i*2+1];
		}
    
		return mData.Add(data);
	}
}

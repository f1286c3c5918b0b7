/// <summary>
/// Loads net_desc_info as binary: Load reads a record count and then lets each record parse itself
/// in sequence. MakeData accepts any row and builds nothing.
/// </summary>
public class DBReaderProtocolDesc : DBReader<DataProtocolDesc>
{
	public DBReaderProtocolDesc(DataProtocolDesc data) : base(data) {}

	public override string file_name { get {return "net_desc_info";}}

	public override bool is_bin { get {return true;}}

	protected override bool MakeData(string[] arr)
	{
		return true;
	}

	public override void Load(byte[] b)
	{
		int offset = 0;
		int count = Util.atoi(b, offset);
		// The count takes 4 bytes, so the first record starts at byte 4.
		offset += 4;

		for(int i=0; i<count; ++i)
		{
			DataFormProtocolDesc data = new DataFormProtocolDesc();
			// parse returns how many bytes it consumed, which moves offset to the next record, so
			// records must be read strictly in order.
			offset += data.parse(b, offset);
			mData.Add(data);
		}
		
		CompleteLoad();
	}
}

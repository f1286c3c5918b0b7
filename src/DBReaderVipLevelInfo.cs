/// <summary>
/// Reads two-integer vip_level_info rows, a VIP level and its paid amount, into DataVipLevelInfo.
/// </summary>
public class DBReaderVipLevelInfo : DBReader<DataVipLevelInfo>
{
	public DBReaderVipLevelInfo( DataVipLevelInfo data ) : base( data )
	{}

	public override string file_name
	{
		get
		{
			return "vip_level_info";
		}
	}

	protected override bool MakeData( string[] arr )
	{
		// Any other width goes to ShowLengthError and returns false.
		if( arr.Length != 2 )
		{
			ShowLengthError(arr);
			return false;
		}

		DataFormVipLevelInfo data = new DataFormVipLevelInfo();

		data.vip_level = int.Parse( arr[0] );
        data.paid_amount = int.Parse(arr[1]);


		return mData.Add( data );
	}
}

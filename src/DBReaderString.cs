/// <summary>
/// Loads two-column key and text rows into DataString.
/// </summary>
public class DBReaderString : DBReader<DataString>
{
	public DBReaderString( DataString data ) : base(data)
	{}
	
	public override string file_name
	{
		get{ return "strings"; }
	}
	
	
	protected override bool MakeData( string[] arr )
	{
		if( arr.Length != 2 )
		{
			return false;
		}

        // A repeated key replaces the earlier entry, so the last row for a key wins.
        if (mData.ContainString(arr[0]))
        {
            mData.RemoveString(arr[0]);
        }

        mData.Add(arr[0], arr[1]);
		return true;
	}
}

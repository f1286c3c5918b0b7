/// <summary>
/// Converts four-integer vip_bonus_info rows into DataFormVipBonusInfo records added to
/// DataVipBonusInfo.
/// </summary>
public class DBReaderVipBonusInfo : DBReader<DataVipBonusInfo>
{
    public DBReaderVipBonusInfo( DataVipBonusInfo data ) : base( data )
    {}

    public override string file_name
    {
        get
        {
            return "vip_bonus_info";
        }
    }

    protected override bool MakeData( string[] arr )
    {
        // A row of another width goes to ShowLengthError and returns false.
        if( arr.Length != 4 )
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormVipBonusInfo data = new DataFormVipBonusInfo();
        
        // There is no separate id column; the row starts with vip_type and vip_level.
        data.vip_type = int.Parse( arr[0] );
        data.vip_level = int.Parse( arr[1] );
        data.bonus_type = int.Parse( arr[2] );
        data.bonus_cnt = int.Parse( arr[3] );

        return mData.Add( data );
    }
}

/// <summary>
/// Parses 12-column trade_shop_info rows into DataFormTradeShop records, skipping rows with status
/// "D", and passes each record to a shop-specific method chosen by shop_type and then to the
/// general Add.
/// </summary>
public class DBReaderTradeShop : DBReader<DataTradeShop>
{
    public DBReaderTradeShop(DataTradeShop data) : base(data)
    { }

    public override string file_name
    {
        get
        {
            return "trade_shop_info";
        }
    }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 12)
        {
            ShowLengthError(arr);
            return false;
        }
        // A "D" row returns true and stores nothing.
        if (arr[11] == "D")
        {
            return true;
        }

        DataFormTradeShop data = new DataFormTradeShop();
        data.trade_shop_info_no = int.Parse(arr[0]);
        data.icon = arr[1];
        data.shop_type = int.Parse(arr[2]);
        data.slot_no = int.Parse(arr[3]);
        data.slot_seq = int.Parse(arr[4]);
        data.reward_info_no = int.Parse(arr[5]);
        data.trade_item_no = int.Parse(arr[6]);
        data.cost = int.Parse(arr[7]);
        data.target_type = int.Parse(arr[8]);
        data.target_info_no = int.Parse(arr[9]);
        data.target_cnt = int.Parse(arr[10]);

        // shop_type values 1 to 6 select AddForPVP, AddForGuild, AddForVIP, AddForMileage,
        // AddForChallenge and AddForOksae in that order; any other value reaches only the general
        // Add below.
        if (data.shop_type == 1)
        {
            mData.AddForPVP(data);
        }
        else if (data.shop_type == 2)
        {
            mData.AddForGuild(data);
        }
        else if (data.shop_type == 3)
        {
            mData.AddForVIP(data);
        }
        else if (data.shop_type == 4)
        {
            mData.AddForMileage(data);
        }
        else if (data.shop_type == 5)
        {
            mData.AddForChallenge(data);
        }
        else if (data.shop_type == 6)
        {
            mData.AddForOksae(data);
        }

        // The general Add runs for every row that gets this far, and its result becomes the return
        // value.
        return mData.Add(data);
    }
}

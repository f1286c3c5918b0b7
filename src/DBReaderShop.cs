/// <summary>
/// Reads seven-column shop_info rows into shop records holding a name, icon, description, tab, type
/// and sort order. Other widths call ShowLengthError and return false.
/// </summary>
public class DBReaderShop : DBReader<DataShop>
{
	public DBReaderShop(DataShop data) : base(data) {}

	public override string file_name { get {return "shop_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 7)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormShop data = new DataFormShop();
		data.shop_info_no = int.Parse(arr[0]);
		data.name = arr[1];
		data.icon = arr[2];
		data.desc = arr[3];
		data.shop_tab = int.Parse(arr[4]);
		data.shop_type = int.Parse(arr[5]);
		data.sort_no = int.Parse(arr[6]);

		return mData.Add(data);
	}
}

/// <summary>
/// 코스튬 패키지 DB
/// </summary>
public class DBReaderCostumePackage : DBReader<DataCostumePackage>
{
    /// <summary>
    /// 머니 시작 인덱스
    /// </summary>
    const int MONEY_START_INDEX = 4;

    /// <summary>
    /// 머니 갯수
    /// </summary>
    const int MONEY_COUNT = 2;

	public DBReaderCostumePackage(DataCostumePackage data) : base(data) { }

	public override string file_name { get { return "costume_package_info"; } }

    protected override bool MakeData(string[] arr)
    {
        // Needs exactly 14 columns.
        if (arr.Length != 14)
		{
            ShowLengthError(arr);
			return false;
		}

		// Only status "A" rows are loaded. Any other status returns false.
		if(arr[12] != "A")
		{
			return false;
		}

        var temp = new DataFormCostumePackage();
        temp.costume_package_info_no = int.Parse(arr[0]);
        temp.package_icon = arr[1];
        temp.package_name = arr[2];
        temp.package_description = arr[3];

        temp.money_type = new int[MONEY_COUNT];
        temp.prime_cost = new int[MONEY_COUNT];
        temp.sale_cost = new int[MONEY_COUNT];
        temp.discount = new int[MONEY_COUNT];
        
        for (int i = 0; i < MONEY_COUNT; i++)
        {
            // Each currency takes four columns. Currency 0 uses columns 4 to 7 and currency 1 uses
            // 8 to 11.
            temp.money_type[i] = int.Parse(arr[MONEY_START_INDEX + (i * 4) + 0]);
            temp.prime_cost[i] = int.Parse(arr[MONEY_START_INDEX + (i * 4) + 1]);
            temp.sale_cost[i] = int.Parse(arr[MONEY_START_INDEX + (i * 4) + 2]);
            temp.discount[i] = int.Parse(arr[MONEY_START_INDEX + (i * 4) + 3]);
        }

        
        temp.status = arr[12];
        temp.banner_name = arr[13];

        return mData.Add(temp);
    }
}

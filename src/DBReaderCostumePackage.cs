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
        // A row must have exactly 14 columns; other rows are passed to ShowLengthError and
        // skipped.
        if (arr.Length != 14)
		{
            ShowLengthError(arr);
			return false;
		}

		// Only status "A" in column 12 is kept; any other value skips the row.
		if(arr[12] != "A")
		{
			return false;
		}

        var form = new DataFormCostumePackage();
        form.costume_package_info_no = int.Parse(arr[0]);
        form.package_icon = arr[1];
        form.package_name = arr[2];
        form.package_description = arr[3];

        // Two price sets start at column 4, each four columns wide: money type, prime cost, sale
        // cost and discount.
        form.money_type = new int[MONEY_COUNT];
        form.prime_cost = new int[MONEY_COUNT];
        form.sale_cost = new int[MONEY_COUNT];
        form.discount = new int[MONEY_COUNT];
        
        for (int i = 0; i < MONEY_COUNT; i++)
        {
            // Set i starts at column 4 + 4i, so set 0 reads columns 4–7 and set 1 reads 8–11,
            // leaving column 12 for the status.
            form.money_type[i] = int.Parse(arr[MONEY_START_INDEX + (i * 4) + 0]);
            form.prime_cost[i] = int.Parse(arr[MONEY_START_INDEX + (i * 4) + 1]);
            form.sale_cost[i] = int.Parse(arr[MONEY_START_INDEX + (i * 4) + 2]);
            form.discount[i] = int.Parse(arr[MONEY_START_INDEX + (i * 4) + 3]);
        }

        
        // The status is always "A" here because all other rows were rejected above.
        form.status = arr[12];
        form.banner_name = arr[13];

        return mData.Add(form);
    }
}

/// <summary>
/// 코스튬 db
/// </summary>
public class DBReaderCostume : DBReader<DataCostume>
{
    /// <summary>
    /// 머니 시작 인덱스
    /// </summary>
    const int MONEY_START_INDEX = 10;

    /// <summary>
    /// 머니 갯수
    /// </summary>
    const int MONEY_COUNT = 2;

	public DBReaderCostume(DataCostume data) : base(data) { }

	public override string file_name { get { return "costume_info"; } }

    protected override bool MakeData(string[] arr)
	{
		// A row must have exactly 28 columns; other rows are passed to ShowLengthError and
		// skipped.
		if (arr.Length != 28)
		{
            ShowLengthError(arr);
			return false;
		}

        // 에디터 전용 처리
		// 안보여지는 것은 모두 
		if (arr[22] != "A")
		{
			// Only rows whose status in column 22 is exactly "A" are kept; any other value,
			// including an empty one, skips the row.
			return false;
		}

        var form = new DataFormCostume();
        form.costume_info_no = int.Parse(arr[0]);
        form.costume_name = arr[1];
        form.update_icon = arr[2];
        form.costume_icon = arr[3];
        form.costume_description = arr[4];
        form.grade = int.Parse(arr[5]);
        form.enchant_exp_rate = int.Parse(arr[6]);
        form.battle_type = int.Parse(arr[7]);
        form.base_mercenary_info_no = int.Parse(arr[8]);
        form.sort_no = int.Parse(arr[9]);

        // Two price sets start at column 10, each three columns wide: money type, prime cost and
        // sale cost.
        form.money_type = new int[MONEY_COUNT];
        form.prime_cost = new int[MONEY_COUNT];
        form.sale_cost = new int[MONEY_COUNT];
        for (int i = 0; i < MONEY_COUNT; i++)
        {
            // Set i starts at column 10 + 3i, so set 0 uses columns 10–12 and set 1 uses 13–15,
            // leaving column 16 for brand_new_seq.
            form.money_type[i] = int.Parse(arr[MONEY_START_INDEX + i * 3]);
            form.prime_cost[i] = int.Parse(arr[MONEY_START_INDEX + 1 + i * 3]);
            form.sale_cost[i] = int.Parse(arr[MONEY_START_INDEX + 2 + i * 3]);
        }

        form.brand_new_seq = int.Parse(arr[16]);
        form._hp = int.Parse(arr[17]);
        form._str = int.Parse(arr[18]);
        form._def = int.Parse(arr[19]);
        form._int = int.Parse(arr[20]);
        form._dex = int.Parse(arr[21]);
        // The status is stored as read, so every added form has status "A".
        form.status = arr[22];
        form.costume_tag = int.Parse(arr[23]);
        form.banner_name = arr[24];
        form.use_animation = int.Parse(arr[25]);
        form.animation_name = arr[26];
        form.size = int.Parse(arr[27]);

        return mData.Add(form);
	}
}

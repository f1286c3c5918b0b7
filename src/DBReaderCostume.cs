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
		// Needs exactly 28 columns.
		if (arr.Length != 28)
		{
            ShowLengthError(arr);
			return false;
		}

        // 에디터 전용 처리
		// 안보여지는 것은 모두 
		if (arr[22] != "A")
		{
			return false;
		}

        var temp = new DataFormCostume();
        temp.costume_info_no = int.Parse(arr[0]);
        temp.costume_name = arr[1];
        temp.update_icon = arr[2];
        temp.costume_icon = arr[3];
        temp.costume_description = arr[4];
        temp.grade = int.Parse(arr[5]);
        temp.enchant_exp_rate = int.Parse(arr[6]);
        temp.battle_type = int.Parse(arr[7]);
        temp.base_mercenary_info_no = int.Parse(arr[8]);
        temp.sort_no = int.Parse(arr[9]);

        temp.money_type = new int[MONEY_COUNT];
        temp.prime_cost = new int[MONEY_COUNT];
        temp.sale_cost = new int[MONEY_COUNT];
        for (int i = 0; i < MONEY_COUNT; i++)
        {
            // Each currency takes three columns. Currency 0 uses columns 10 to 12 and currency 1
            // uses 13 to 15.
            temp.money_type[i] = int.Parse(arr[MONEY_START_INDEX + i * 3]);
            temp.prime_cost[i] = int.Parse(arr[MONEY_START_INDEX + 1 + i * 3]);
            temp.sale_cost[i] = int.Parse(arr[MONEY_START_INDEX + 2 + i * 3]);
        }

        // Reading resumes at column 16, right after the two currency groups.
        temp.brand_new_seq = int.Parse(arr[16]);
        temp._hp = int.Parse(arr[17]);
        temp._str = int.Parse(arr[18]);
        temp._def = int.Parse(arr[19]);
        temp._int = int.Parse(arr[20]);
        temp._dex = int.Parse(arr[21]);
        temp.status = arr[22];
        temp.costume_tag = int.Parse(arr[23]);
        temp.banner_name = arr[24];
        temp.use_animation = int.Parse(arr[25]);
        temp.animation_name = arr[26];
        temp.size = int.Parse(arr[27]);

        return mData.Add(temp);
	}
}

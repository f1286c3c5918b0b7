/// <summary>
/// Builds a DataFormInfiniteOrdeal from each twelve-column infinite_ordeal row. It copies the stage
/// fields and two rewards into reward_info before adding the entry to DataInfiniteOrdeal.
/// </summary>
public class DBReaderInfiniteOrdeal : DBReader<DataInfiniteOrdeal>
{
    public DBReaderInfiniteOrdeal(DataInfiniteOrdeal data) : base(data) { }

    public override string file_name { get { return "infinite_ordeal"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 12)
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormInfiniteOrdeal form = new DataFormInfiniteOrdeal();
        form.stage_id = int.Parse(arr[(int)eInfiniteOrdealDB.STAGE_ID]);
        form.stage_name = arr[(int)eInfiniteOrdealDB.STAGE_NAME];
        form.stage_no = arr[(int)eInfiniteOrdealDB.STAGE_NO];
        form.restriction = int.Parse(arr[(int)eInfiniteOrdealDB.RESTRICTION]);
        form.restriction_count = int.Parse(arr[(int)eInfiniteOrdealDB.RESTRICTION_COUNT]);
        form.stage_info_no = int.Parse(arr[(int)eInfiniteOrdealDB.STAGE_INFO_NO]);

        int start_index = (int)eInfiniteOrdealDB.TYPE_1;
        int loop = 2; // 1스테이지 보상 최대 2개
        // Each reward spans column = 3 cells (type, info number and count), so reward i starts at
        // start_index + 3 * i, and reward 1 reads start_index + 3, 4 and 5. The two rewards
        // therefore occupy six consecutive columns from TYPE_1.
        int column = 3;

        form.reward_info = new DataFormInfiniteOrdeal.tRewardData[loop];
        for (int i = 0; i < loop; i++)
        {
            DataFormInfiniteOrdeal.tRewardData reward_data = new DataFormInfiniteOrdeal.tRewardData();
            reward_data.type = int.Parse(arr[start_index + (column * i)]);
            reward_data.info_no = int.Parse(arr[start_index + (column * i) + 1]);
            reward_data.count = int.Parse(arr[start_index + (column * i) + 2]);
            form.reward_info[i] = reward_data;
        }

        return mData.Add(form);
    }
}

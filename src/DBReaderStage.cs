/// <summary>
/// Maps one 61-column stage_info row onto a DataFormStage and adds it to DataStage. Most fields
/// take consecutive columns, but the scalar tail, the wave list and the reward pairs are read out
/// of column order, so the index beside each field, not its place in the code, defines the layout.
/// </summary>
public class DBReaderStage : DBReader<DataStage>
{
    public DBReaderStage(DataStage data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_info"; }
    }

    protected override bool MakeData(string[] arr)
    {
        // ShowLengthError runs before the row is rejected; every index read below lies between 0
        // and 60, so a row that passes this check cannot go out of range.
        if (arr.Length != 61)
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormStage data = new DataFormStage();
        data.stage_info_no = int.Parse(arr[0]);
        data.field_info_no = int.Parse(arr[1]);
        data.map_name = arr[2];
        data.stage_icon = arr[3];
        data.stage_name = arr[4];
        data.stage_desc = arr[5];
        data.open_type1 = int.Parse(arr[6]);
        data.open_value1 = int.Parse(arr[7]);
        data.open_type2 = int.Parse(arr[8]);
        data.open_value2 = int.Parse(arr[9]);
        data.open_type3 = int.Parse(arr[10]);
        data.open_value3 = int.Parse(arr[11]);
        data.next_stage_info_no = int.Parse(arr[12]);
        data.next_field_info_no = int.Parse(arr[13]);
        data.needLv = int.Parse(arr[14]);
        data.stageAp = int.Parse(arr[15]);
        data.limitTime = int.Parse(arr[16]);
        data.type = int.Parse(arr[17]);
        data.firstClearItemType = int.Parse(arr[18]);
        data.firstClearItemInfoNo = int.Parse(arr[19]);
        data.firstClearItemCnt = int.Parse(arr[20]);
        data.firstClearMerNo = int.Parse(arr[21]);
        data.firstClearMerLv = int.Parse(arr[22]);
        data.monLv = int.Parse(arr[23]);
        data.bossLv = int.Parse(arr[24]);
        data.waveCnt = int.Parse(arr[25]);
        // hunt_exp_rate and the next four fields come from column 45 and columns 47 to 50, after
        // the wave and reward block.
        data.hunt_exp_rate = int.Parse(arr[45]);
        data.needItemInfoType = int.Parse(arr[47]);
        data.needItemInfoNo = int.Parse(arr[48]);
        data.needItemCnt = int.Parse(arr[49]);
        data.hero_run_type = int.Parse(arr[50]);

        // Columns 26 to 35 fill waves slots 0 to 9 in order.
        data.waves[0] = int.Parse(arr[26]);
        data.waves[1] = int.Parse(arr[27]);
        data.waves[2] = int.Parse(arr[28]);
        data.waves[3] = int.Parse(arr[29]);
        data.waves[4] = int.Parse(arr[30]);
        data.waves[5] = int.Parse(arr[31]);
        data.waves[6] = int.Parse(arr[32]);
        data.waves[7] = int.Parse(arr[33]);
        data.waves[8] = int.Parse(arr[34]);
        data.waves[9] = int.Parse(arr[35]);

        // wave_reward_info_cnt is stored as read; all three info and rate pairs below are filled
        // whatever its value.
        data.wave_reward_info_cnt = int.Parse(arr[36]);

        // Each pair sits side by side: pair 0 in columns 37 and 38, pair 1 in 39 and 40, pair 2 in
        // 41 and 42.
        data.wave_reward_info[0] = int.Parse(arr[37]);
        data.wave_reward_rate[0] = int.Parse(arr[38]);
        data.wave_reward_info[1] = int.Parse(arr[39]);
        data.wave_reward_rate[1] = int.Parse(arr[40]);
        data.wave_reward_info[2] = int.Parse(arr[41]);
        data.wave_reward_rate[2] = int.Parse(arr[42]);


        // The remaining references come from columns 55 to 57 and column 60.
        data.mission_info_no = int.Parse(arr[55]);
        data.stage_event_no = int.Parse(arr[56]);
        data.sound_info_no = int.Parse(arr[57]);
        data.first_clear_reward_info_no = int.Parse(arr[60]);
        return mData.Add(data);
    }
}

/// <summary>
/// boss_info 디비
/// </summary>
public class DBReaderBossBattleInfo : DBReader<DataBossBattleInfo>
{
    public DBReaderBossBattleInfo(DataBossBattleInfo data) : base(data) { }

    public override string file_name { get { return "boss_Battle_info"; } }

    protected override bool MakeData(string[] arr)
    {
        // Needs exactly 31 columns.
        if (arr.Length != 31)
        {
            ShowLengthError(arr);
            return false;
        }

        var temp = new DataFormBossBattleInfo();
        temp.boss_battle_info_no = int.Parse(arr[0]);
        temp.map_name = arr[1];
        temp.position_name = arr[2];
        temp.boss_info_no = int.Parse(arr[3]);
        temp.boss_level = int.Parse(arr[4]);
        temp.boss_appear_zone = int.Parse(arr[5]);
        // Columns 6 to 8, 10 and 12 to 17 are skipped and never read.
        temp.boss_appear_boss = int.Parse(arr[9]);
        temp.need_ap = int.Parse(arr[11]);

        // Four reward tiers of three columns each start at column 18. Tier i uses columns 18+3i to
        // 20+3i, so tier 2 uses 24 to 26.
        int count = 4;
        int pre_loop = 3;
        int pre_index = 18;
        temp.ranking_reward_group_no = new int[count];
        temp.ranking_reward_limit_reward_info_no = new int[count];
        temp.ranking_reward_boss_level = new int[count];

        for (int i = 0; i < count; i++)
        {
            temp.ranking_reward_group_no[i] = int.Parse(arr[pre_index + (i * pre_loop) + 0]);
            temp.ranking_reward_limit_reward_info_no[i] = int.Parse(arr[pre_index + (i * pre_loop) + 1]);
            temp.ranking_reward_boss_level[i] = int.Parse(arr[pre_index + (i * pre_loop) + 2]);
        }

        // Reads the last column, right after the reward tiers end at column 29.
        temp.sound_info_no = int.Parse(arr[30]);

        return mData.Add(temp);
    }
}

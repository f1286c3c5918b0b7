/// <summary>
/// boss_info 디비
/// </summary>
public class DBReaderBossBattleInfo : DBReader<DataBossBattleInfo>
{
    public DBReaderBossBattleInfo(DataBossBattleInfo data) : base(data) { }

    public override string file_name { get { return "boss_Battle_info"; } }

    protected override bool MakeData(string[] arr)
    {
        // A row must have exactly 31 columns, but only some are read: columns 6–8, 10 and 12–17
        // are not used by this parser.
        if (arr.Length != 31)
        {
            ShowLengthError(arr);
            return false;
        }

        var form = new DataFormBossBattleInfo();
        form.boss_battle_info_no = int.Parse(arr[0]);
        form.map_name = arr[1];
        form.position_name = arr[2];
        form.boss_info_no = int.Parse(arr[3]);
        form.boss_level = int.Parse(arr[4]);
        form.boss_appear_zone = int.Parse(arr[5]);
        form.boss_appear_boss = int.Parse(arr[9]);
        form.need_ap = int.Parse(arr[11]);

        // Four ranking reward tiers fill columns 18–29 as three-column groups: group number, limit
        // reward number and boss level.
        int count = 4;
        int pre_loop = 3;
        int pre_index = 18;
        form.ranking_reward_group_no = new int[count];
        form.ranking_reward_limit_reward_info_no = new int[count];
        form.ranking_reward_boss_level = new int[count];

        for (int i = 0; i < count; i++)
        {
            // Tier i starts at 18 + i*3; for example, tier 2 reads columns 24, 25 and 26, and tier
            // 3 ends at column 29, just before the sound number in column 30.
            form.ranking_reward_group_no[i] = int.Parse(arr[pre_index + (i * pre_loop) + 0]);
            form.ranking_reward_limit_reward_info_no[i] = int.Parse(arr[pre_index + (i * pre_loop) + 1]);
            form.ranking_reward_boss_level[i] = int.Parse(arr[pre_index + (i * pre_loop) + 2]);
        }

        form.sound_info_no = int.Parse(arr[30]);

        return mData.Add(form);
    }
}

/// <summary>
/// Converts eight-column jumping_reward_info rows into DataFormJumpingReward entries of
/// DataJumpingReward. Each entry has a reward number, a group number, one target type, number and
/// count, and title, subtitle and icon text.
/// </summary>
public class DBReaderJumpingReward : DBReader<DataJumpingReward>
{
    public DBReaderJumpingReward(DataJumpingReward data) : base(data) { }

    public override string file_name { get { return "jumping_reward_info"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 8)
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormJumpingReward form = new DataFormJumpingReward();
        form.jumping_reward_info_no = int.Parse(arr[(int)eJumpingRewardType.JUMPING_REWARD_INFO_NO]);
        // The five numeric fields throw on non-integer text, while title, sub_title and icon are
        // stored exactly as read and may be empty.
        form.group_info_no = int.Parse(arr[(int)eJumpingRewardType.GROUEP_INFO_NO]);
        form.target_type = int.Parse(arr[(int)eJumpingRewardType.TARGET_TYPE]);
        form.target_info_no = int.Parse(arr[(int)eJumpingRewardType.TARGET_INFO_NO]);
        form.target_cnt = int.Parse(arr[(int)eJumpingRewardType.TARGET_CNT]);
        form.title = arr[(int)eJumpingRewardType.TITLE];
        form.sub_title = arr[(int)eJumpingRewardType.SUB_TITLE];
        form.icon = arr[(int)eJumpingRewardType.ICON];

        return mData.Add(form);
    }
}

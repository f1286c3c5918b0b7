/// <summary>
/// Builds a DataFormInfiniteChallenge from each fifteen-column infinite_challenge row. It copies
/// the stage fields and then three reward triples into reward_info before adding the entry to
/// DataInfiniteChallenge.
/// </summary>
public class DBReaderInfiniteChallenge : DBReader<DataInfiniteChallenge>
{
    public DBReaderInfiniteChallenge(DataInfiniteChallenge data) : base(data) { }

    public override string file_name { get { return "infinite_challenge"; } }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 15)
        {
            ShowLengthError(arr);
            return false;
        }

        DataFormInfiniteChallenge form = new DataFormInfiniteChallenge();
        form.stage_id = int.Parse(arr[(int)eInfiniteChallengeDB.STAGE_ID]);
        form.stage_name = arr[(int)eInfiniteChallengeDB.STAGE_NAME];
        form.stage_no = arr[(int)eInfiniteChallengeDB.STAGE_NO];
        form.start_rank = int.Parse(arr[(int)eInfiniteChallengeDB.START_RANK]);
        form.end_rank = int.Parse(arr[(int)eInfiniteChallengeDB.END_RANK]);
        form.need_ap = int.Parse(arr[(int)eInfiniteChallengeDB.NEED_AP]);

        int start_index = (int)eInfiniteChallengeDB.TYPE_1;
        int loop = 3; // 1스테이지 돌파보상 최대 3개

        form.reward_info = new DataFormInfiniteChallenge.tRewardData[loop];
        for (int i=0; i<loop; i++)
        {
            DataFormInfiniteChallenge.tRewardData reward_data = new DataFormInfiniteChallenge.tRewardData();
            // Rewards start at TYPE_1 and advance three columns each, using loop as the stride
            // because it equals the three cells per reward. For example, reward i = 2 reads
            // start_index + 6, 7 and 8. Changing the reward count would also change the stride.
            reward_data.type = int.Parse(arr[start_index + (loop*i)]);
            reward_data.info_no = int.Parse(arr[start_index + (loop*i) + 1]);
            reward_data.count = int.Parse(arr[start_index + (loop * i) + 2]);
            form.reward_info[i] = reward_data;
        }

        return mData.Add(form);
    }
}

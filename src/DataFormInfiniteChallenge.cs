/*
 * Plain row for an infinite-challenge stage: its rank span, AP cost and a nested reward list of
 * type, number and count.
 */
#region using
#endregion

public class DataFormInfiniteChallenge : IDataForm
{
    public int stage_id;
	public string stage_name;
    public string stage_no;
	public int start_rank;
	public int end_rank;
	public int need_ap;
    public tRewardData[] reward_info;

    public class tRewardData
    {
        public int type;
        public int info_no;
        public int count;
    }
}

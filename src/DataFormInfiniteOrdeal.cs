#region using
#endregion

/// <summary>
/// Ordeal stage row; reward_info holds one entry per reward, each with type, info number and count.
/// </summary>
public class DataFormInfiniteOrdeal : IDataForm
{
	public int stage_id;
	public string stage_name;
	public string stage_no;

	public int restriction;
	public int restriction_count;
	public int stage_info_no;
	
    public tRewardData[] reward_info;

    public class tRewardData
    {
        public int type;
        public int info_no;
        public int count;
    }

}

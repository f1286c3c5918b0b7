// The player's standing in the chosen event PVP season.
using LitJson;

public class tEventPVPDetailInfo
{
	public int my_rank;
	public int join_user_cnt;

	public void Build(JsonData data)
	{
		if (data.ContainKey("my_rank"))			my_rank = (int)data["my_rank"];
		if (data.ContainKey("join_user_cnt"))	join_user_cnt = (int)data["join_user_cnt"];
	}
}

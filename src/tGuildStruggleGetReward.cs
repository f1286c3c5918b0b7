// The guild struggle rewards received: the player's own and the guild's.
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Both reward lists come from one response and are parsed by the same helper.
/// </summary>
public class tGuildStruggleGetReward
{
	public class tStruggleRewardData
	{
		public int target_type;		// Types.REWARD_TYPE_*
		public int target_info_no;
		public int target_cnt;
	}

	public List<tStruggleRewardData> user_reward_list = new List<tStruggleRewardData>();
	public List<tStruggleRewardData> guild_reward_list = new List<tStruggleRewardData>();

	public void Build(JsonData data)
	{
		BuildList(data, "user_reward_list", user_reward_list);
		BuildList(data, "guild_reward_list", guild_reward_list);
	}

	static void BuildList(JsonData data, string key, List<tStruggleRewardData> list)
	{
		// Clearing first makes each Build replace the list, and an absent key leaves it empty
		// rather than holding older rewards.
		list.Clear();
		if (!data.ContainKey(key))
			return;

		JsonData rows = data[key];
		for (int i = 0; i < rows.Count; i++)
		{
			tStruggleRewardData reward = new tStruggleRewardData();
			// Each row must carry all three keys, since none has a default.
			reward.target_type		= (int)rows[i]["target_type"];
			reward.target_info_no	= (int)rows[i]["target_info_no"];
			reward.target_cnt		= (int)rows[i]["target_cnt"];
			list.Add(reward);
		}
	}
}

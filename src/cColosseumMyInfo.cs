// The player's colosseum (PVP) record: rank, wins, streaks, today's play counts and the day / restart countdowns.
using UnityEngine;
using LitJson;

public class cColosseumMyInfo
{
	public int rank;
	public int win;
	public int lose;
	public int max_win_streak;
	public int old_win_streak;

	// 남은 시간들은 pvp_ctime (받은 시각) 기준
	public int pvp_ctime;
	public int pvp_today_left_second;
	public int pvp_restart_left_second;

	public int max_play_cnt;
	public int use_play_cnt;
	public int max_vip_play_cnt;
	public int add_vip_play_cnt;
	public int paid_play_cost;

	public int remain_play_cnt { get { return Mathf.Max(0, max_play_cnt - use_play_cnt); } }

	// 무료 횟수를 다 쓰고 VIP 추가 횟수가 남아 있으면 보석으로 할 수 있다.
	public bool is_possible_paid_play
	{
		get { return remain_play_cnt <= 0 && add_vip_play_cnt < max_vip_play_cnt; }
	}

	public void Build(JsonData data)
	{
		pvp_ctime = cTime.ToTimestamp();
		if (data.ContainKey("rank"))					rank = (int)data["rank"];
		if (data.ContainKey("win"))						win = (int)data["win"];
		if (data.ContainKey("lose"))					lose = (int)data["lose"];
		if (data.ContainKey("winning_streak"))			max_win_streak = (int)data["winning_streak"];
		if (data.ContainKey("pvp_today_left_second"))	pvp_today_left_second = (int)data["pvp_today_left_second"];
		if (data.ContainKey("pvp_restart_left_second"))	pvp_restart_left_second = (int)data["pvp_restart_left_second"];
		if (data.ContainKey("max_play_cnt"))			max_play_cnt = (int)data["max_play_cnt"];
		if (data.ContainKey("use_play_cnt"))			use_play_cnt = (int)data["use_play_cnt"];
		if (data.ContainKey("max_vip_play_cnt"))		max_vip_play_cnt = (int)data["max_vip_play_cnt"];
		if (data.ContainKey("add_vip_play_cnt"))		add_vip_play_cnt = (int)data["add_vip_play_cnt"];
		if (data.ContainKey("paid_play_cost"))			paid_play_cost = (int)data["paid_play_cost"];
	}
}

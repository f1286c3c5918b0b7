// The player's new-land counters and prices: searches, occupations, plunders, axe rewards, costs and timers, from the new-land info JSON.
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Build merges the new-land info: each key that is present overwrites its field, and absent keys
/// keep earlier values, so a partial response updates only what it carries. Remaining-seconds
/// values become absolute end times against cTime.Now_Unix, and the getters count them down to a
/// floor of 0. Per-grade soldier prices and per-type occupation prices are stored separately and
/// looked up with 0 for anything unknown.
/// </summary>
public class tNewLandDataInfo
{
	// 약탈
	public int		land_plunder_max_cnt;
	public int		land_plunder_left_cnt;
	public int		land_plunder_base_dt;				// 약탈 횟수 충전 기준 시각 (unix)
	public int		land_plunder_cnt_add_minutes;		// 1회 충전 시간(분)
	public int		server_calurated_land_plunder_left_cnt;
	public int		plunder_cost_charge;
	public int		search_cost_for_plunder_by_gold;

	// 점령
	public int		land_occupy_max_cnt;
	public int		today_land_occupy_cnt;
	public int		search_cost_for_occupy_by_gold;
	public int		land_reclaim_need_ap;

	// 탐색
	public int		land_search_max_cnt;
	public int		today_land_search_cnt;
	public int		added_land_search_cost;
	public int		previous_search_type;

	// 도끼 보상
	public int		ax_reward_cnt;
	public int		ax_reward_max_cnt;

	public string	provocation_message;

	/// <summary>
	/// Indexed by grade minus one, so grade 3 reads the third entry.
	/// </summary>
	int[]	hire_soldier_cost_by_grade = new int[0];		// [등급-1]
	Dictionary<int, int> land_occupy_cost_by_type = new Dictionary<int, int>();
	/// <summary>
	/// Both end times are absolute unix seconds; the getters turn them back into seconds left.
	/// </summary>
	int		ax_reward_end_time;
	int		priority_end_time;

	public tNewLandDataInfo() { }

	public void Build(JsonData data)
	{
		if (data.ContainKey("land_plunder_max_cnt"))			land_plunder_max_cnt = (int)data["land_plunder_max_cnt"];
		if (data.ContainKey("land_plunder_left_cnt"))			land_plunder_left_cnt = (int)data["land_plunder_left_cnt"];
		if (data.ContainKey("land_plunder_base_dt"))			land_plunder_base_dt = (int)data["land_plunder_base_dt"];
		if (data.ContainKey("land_plunder_cnt_add_minutes"))	land_plunder_cnt_add_minutes = (int)data["land_plunder_cnt_add_minutes"];
		// This is set on every Build, even without the key, so it mirrors the left count as of the
		// latest Build.
		server_calurated_land_plunder_left_cnt = land_plunder_left_cnt;
		if (data.ContainKey("plunder_cost_charge"))				plunder_cost_charge = (int)data["plunder_cost_charge"];
		if (data.ContainKey("search_cost_for_plunder_by_gold"))	search_cost_for_plunder_by_gold = (int)data["search_cost_for_plunder_by_gold"];

		if (data.ContainKey("land_occupy_max_cnt"))				land_occupy_max_cnt = (int)data["land_occupy_max_cnt"];
		if (data.ContainKey("today_land_occupy_cnt"))			today_land_occupy_cnt = (int)data["today_land_occupy_cnt"];
		if (data.ContainKey("search_cost_for_occupy_by_gold"))	search_cost_for_occupy_by_gold = (int)data["search_cost_for_occupy_by_gold"];
		if (data.ContainKey("land_reclaim_need_ap"))			land_reclaim_need_ap = (int)data["land_reclaim_need_ap"];

		if (data.ContainKey("land_search_max_cnt"))				land_search_max_cnt = (int)data["land_search_max_cnt"];
		if (data.ContainKey("today_land_search_cnt"))			today_land_search_cnt = (int)data["today_land_search_cnt"];
		if (data.ContainKey("added_land_search_cost"))			added_land_search_cost = (int)data["added_land_search_cost"];

		if (data.ContainKey("ax_reward_cnt"))					ax_reward_cnt = (int)data["ax_reward_cnt"];
		if (data.ContainKey("ax_reward_max_cnt"))				ax_reward_max_cnt = (int)data["ax_reward_max_cnt"];
		// With Now_Unix at 1000 and 120 seconds left, the end time is 1120. ax_Reward_Left_Second
		// then gives 20 at 1100 and 0 from 1120 on.
		if (data.ContainKey("ax_reward_left_sec"))				ax_reward_end_time = cTime.Now_Unix + (int)data["ax_reward_left_sec"];

		if (data.ContainKey("provocation_message"))				provocation_message = (string)data["provocation_message"];

		if (data.ContainKey("hire_soldier_cost_by_grade"))
		{
			JsonData list = data["hire_soldier_cost_by_grade"];
			// The array is replaced whole, with its length taken from the server's list.
			hire_soldier_cost_by_grade = new int[list.Count];
			for (int i = 0; i < list.Count; i++)
				hire_soldier_cost_by_grade[i] = (int)list[i];
		}

		if (data.ContainKey("land_occupy_cost_list"))
		{
			JsonData list = data["land_occupy_cost_list"];
			// The map is cleared only when the key is present; if a land_type appears twice, its
			// later cost wins.
			land_occupy_cost_by_type.Clear();
			for (int i = 0; i < list.Count; i++)
				land_occupy_cost_by_type[(int)list[i]["land_type"]] = (int)list[i]["cost"];
		}
	}

	/// <summary>
	/// This one has no lower clamp, so it turns negative if today's count passes the maximum.
	/// </summary>
	public int remain_search_cnt		{ get { return land_search_max_cnt - today_land_search_cnt; } }
	public int remain_Occupy_Count		{ get { return Mathf.Max(0, land_occupy_max_cnt - today_land_occupy_cnt); } }
	public int ax_Reward_Left_Second	{ get { return Mathf.Max(0, ax_reward_end_time - cTime.Now_Unix); } }

	// 목록에서 고를 수 있는 남은 시간
	public int priority_remain_time_sec	{ get { return Mathf.Max(0, priority_end_time - cTime.Now_Unix); } }

	public void SetPriorityLeftSeconds(int seconds)
	{
		// The countdown starts from the current time, so priority_remain_time_sec falls from the
		// given seconds to 0.
		priority_end_time = cTime.Now_Unix + seconds;
	}

	public int GetHireSoldierCostByGold(int hero_grade)
	{
		int index = hero_grade - 1;
		// Grades below 1 or past the array's end cost 0; with five entries, grade 6 returns 0.
		return index >= 0 && index < hire_soldier_cost_by_grade.Length ? hire_soldier_cost_by_grade[index] : 0;
	}

	public int GetLandOccupyCostByGold(int land_type)
	{
		int cost;
		// Land types absent from the last land_occupy_cost_list cost 0.
		return land_occupy_cost_by_type.TryGetValue(land_type, out cost) ? cost : 0;
	}
}

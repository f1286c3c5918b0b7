/*
 * Holds the infinite challenge state that GetWithJsonData fills from a server JSON object, and
 * derives stage ranges and participation counts from it. party_list keeps per-mercenary HP and BP.
 * The UI looks entries up by hero number with GetPartyHeroInfo, and ContainsParty keeps the
 * participation count from counting a hero twice. UpdateAddFloorDataByJson refreshes only the two
 * fields that a floor purchase changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class tInfiniteChallengelInfo : tInfiniteInfo
{
	public const int MAX_INFINITE_MEDAL_COUNT = 80;
	public const int MAX_PARTICIPATE_COUNT = 20;

	public int last_info_unix;
	public int current_stage_id;
	public int max_stage_id;
	public int status;
	public int today_buy_stage_cnt;
	public int today_reset_cnt;
	public JsonData clear_list;
	public JsonData target;
	public List<tPartyInfo> party_list = new List<tPartyInfo>();

	public int best_stage_id
	{
		// Caps the current stage at the reachable maximum. For example, current 12, max 10 and 1
		// bought floor give 11.
		get { return Mathf.Min(current_stage_id, max_stage_id + today_buy_stage_cnt); }
	}

	public int curr_add_floor
	{
		// Zero or one bought floor gives 3, two gives 2, and three or more gives 1.
		get { return Mathf.Clamp(4 - today_buy_stage_cnt, 1, 3); }
	}

	public int first_party_hero_count
	{
		get
		{
			int count = 0;
			//=========================================================================
			// 용병 부대에 존재하는 용병 수.
			//=========================================================================
			cPlacementGroupManager.cGroupInfo groupInfo = cPlacementGroupManager.Instance.getGroupInfo(7);
			for (int i = 0; i < groupInfo.mHeroNos.Length; i++)
			{
				int hero_no = groupInfo.mHeroNos[i];
				if (hero_no == -1)
					continue;
				if (!ContainsParty(hero_no))
				{
					count++;
				}
			}
			//=========================================================================

			return count;
		}
	}

	public bool is_possible_participate_hero
	{
		get { return join_hero_count < MAX_PARTICIPATE_COUNT; }
	}

	public int join_hero_count
	{
		get { return party_list.Count + first_party_hero_count; }
	}

	public int start_stage_id
	{
		// Starts eight floors below the reachable maximum, but never below 1. For example, max 10
		// with 2 bought floors gives 4.
		get { return Mathf.Max(1, max_stage_id + today_buy_stage_cnt - 8); }
	}

	public int add_max_stage_id
	{
		get { return Mathf.Min(max_stage_id + today_buy_stage_cnt, GameData.Instance.mInfiniteChallenge.GetMaxStageId()); }
	}

	public bool IsExpireDate
	{
		get
		{
			DateTime last_info_date_time = cTime.ToDateTime(last_info_unix);
			DateTime now_date_time = cTime.ToDateTime(cTime.Now_Unix);
			// The data counts as expired whenever the day-of-month of the last fetch differs from
			// the current one.
			return !(last_info_date_time.Day == now_date_time.Day);
		}
	}

	public bool IsPossiblePlayTime
	{
		get
		{
			DateTime now_date_time = cTime.ToDateTime(cTime.Now_Unix);
			// Play is allowed until 23:30 as converted by cTime.ToDateTime. For example, 23:29 is
			// allowed and 23:30 is not.
			if (now_date_time.Hour < 23)
				return true;
			if (now_date_time.Minute < 30)
				return true;
			return false;
		}
	}

	public class tPartyInfo
	{
		public int mercenary_no;
		public int hp;
		public int ap;
		public int sp;
		public int bp;

		public bool is_dead
		{
			// An HP of -1 counts as alive, and only 0 or below counts as dead.
			get { return (hp != -1 && hp <= 0); }
		}

		public void Build(JsonData data)
		{
			mercenary_no = (int)data["mercenary_no"];
			hp = (int)data["hp"];
			ap = (int)data["ap"];
			sp = (int)data["sp"];
			bp = (int)data["bp"];
		}
	}

	public void GetWithJsonData(JsonData json_data)
	{
		// Stamps the fetch time, which IsExpireDate compares against.
		last_info_unix = cTime.Now_Unix;
		current_stage_id = (int)json_data["current_stage_id"];
		max_stage_id = (int)json_data["max_stage_id"];
		status = (int)json_data["status"];
		today_buy_stage_cnt = (int)json_data["today_buy_stage_cnt"];
		today_reset_cnt = (int)json_data["today_reset_cnt"];

		// clear_list is optional and keeps its previous value when the key is missing. target and
		// party are read without a check.
		if (json_data.ContainKey("clear_list"))
		{
			clear_list = json_data["clear_list"];
		}

		target = json_data["target"];

		// The list is cleared first, so a refresh replaces the party instead of appending to it.
		party_list.Clear();
		JsonData _json_data0 = json_data["party"];
		for (int i = 0; i < _json_data0.Count; i++)
		{
			tPartyInfo party_info = new tPartyInfo();
			party_info.Build(_json_data0[i]);

			party_list.Add(party_info);
		}
	}

	public void UpdateAddFloorDataByJson(JsonData json_data)
	{
		max_stage_id = (int)json_data["max_stage_id"];
		today_buy_stage_cnt = (int)json_data["today_buy_stage_cnt"];
	}

	/// <summary>
	/// Returns the first clear entry whose stage_id matches. It returns null when there is no clear
	/// list or no match.
	/// </summary>
	public JsonData GetHeroListWithClearStage(int stage_id)
	{
		if (clear_list == null)
		{
			return null;
		}

		for (int i = 0; i < clear_list.Count; i++)
		{
			JsonData info = clear_list[i];
			int clear_stage_id = (int)info["stage_id"];
			if (clear_stage_id == stage_id)
			{
				return info;
			}
		}

		return null;
	}

	public JsonData GetHeroListWithTarget()
	{
		return target;
	}

	public bool ContainsParty(int hero_no)
	{
		for (int i = 0; i < party_list.Count; i++)
		{
			if (party_list[i].mercenary_no == hero_no)
			{
				return true;
			}
		}
		return false;
	}

	public tPartyInfo GetPartyHeroInfo(int hero_no)
	{
		for (int i = 0; i < party_list.Count; i++)
		{
			if (party_list[i].mercenary_no == hero_no)
			{
				return party_list[i];
			}
		}

		return null;
	}
}

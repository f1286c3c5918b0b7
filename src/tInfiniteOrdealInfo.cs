/*
 * Holds the infinite ordeal state parsed from a server JSON object. This includes the friend and
 * guild-member entries, each tagged with its type. The lookup methods filter those entries by
 * stage_id. The combined list drops guild entries for users who already appear as friends, and the
 * Update methods patch single fields after server actions.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class tInfiniteOrdealInfo : tInfiniteInfo
{
	const int MAX_RESET_COUNT = 1;


	#region Field Values
	public int current_stage_id;
	public tFriendInfo[] friend_list;
	public tFriendInfo[] guild_member_list;
	public int today_free_use_buff_cnt;
	public int max_free_use_buff_cnt;
	public int reset_cnt;
	public int max_stage_id;
	#endregion


	#region Accessors
	
	public int remain_reset_cnt
	{
		// With one reset allowed, reset_cnt 0 gives 1 and any higher count gives 0.
		get { return Mathf.Max(0, MAX_RESET_COUNT - reset_cnt); }
	}
	#endregion


	#region Public Methods
	public void GetWithJsonData(JsonData json_data)
	{
		current_stage_id = (int)json_data["current_stage_id"];
		
		JsonData _json_data0 = json_data["friend_list"];
		// Both arrays are rebuilt at exactly the JSON length on each parse, so old entries never
		// remain.
		friend_list = new tFriendInfo[_json_data0.Count];
		for (int i = 0; i < _json_data0.Count; i++)
		{
			tFriendInfo friend_info = new tFriendInfo();
			friend_info.GetWithJsonData(_json_data0[i]);
			friend_info.SetFriendType(tFriendInfo.eFType.Friend);
			friend_list[i] = friend_info;
		}

		JsonData _json_data1 = json_data["guild_member_list"];
		guild_member_list = new tFriendInfo[_json_data1.Count];
		for (int i = 0; i < _json_data1.Count; i++)
		{
			tFriendInfo friend_info = new tFriendInfo();
			friend_info.GetWithJsonData(_json_data1[i]);
			friend_info.SetFriendType(tFriendInfo.eFType.Guild);
			guild_member_list[i] = friend_info;
		}

		today_free_use_buff_cnt = (int)json_data["today_free_use_buff_cnt"];
		max_free_use_buff_cnt = (int)json_data["max_free_use_buff_cnt"];

		// reset_cnt and max_stage_id are optional and keep their previous values when absent.
		if (json_data.ContainKey("reset_cnt"))
		{
			reset_cnt = (int)json_data["reset_cnt"];
		}

		if (json_data.ContainKey("max_stage_id"))
		{
			max_stage_id = (int)json_data["max_stage_id"];
		}
	}

	public void UpdateCurrentStageId(int stage_id)
	{
		current_stage_id = stage_id;
	}

	public void UpdateResetCount(int cnt)
	{
		reset_cnt = cnt;
	}

	public List<tFriendInfo> GetFriendList(int stage_id)
	{
		List<tFriendInfo> friend_info_list = new List<tFriendInfo>();

		// Before the first parse the arrays are null, so an empty list is returned instead.
		if (friend_list == null)
			return friend_info_list;
		for (int i = 0; i < friend_list.Length; i++)
		{
			if (friend_list[i].stage_id == stage_id)
			{
				friend_info_list.Add(friend_list[i]);
			}
		}

		return friend_info_list;
	}

	public List<tFriendInfo> GetGuildMemberList(int stage_id)
	{
		List<tFriendInfo> member_info_list = new List<tFriendInfo>();

		if (guild_member_list == null)
			return member_info_list;
		for (int i = 0; i < guild_member_list.Length; i++)
		{
			if (guild_member_list[i].stage_id == stage_id)
			{
				member_info_list.Add(guild_member_list[i]);
			}
		}
		
		return member_info_list;
	}

	public List<tFriendInfo> GetFriendAndGuildMemberList(int stage_id)
	{
		List<tFriendInfo> friend_guild_info_list = new List<tFriendInfo>();
		if (friend_list != null)
		{
			for (int i = 0; i < friend_list.Length; i++)
			{
				if (friend_list[i].stage_id == stage_id)
				{
					friend_guild_info_list.Add(friend_list[i]);
				}
			}
		}

		if (guild_member_list != null)
		{
			for (int i = 0; i < guild_member_list.Length; i++)
			{
				// Skips a guild member whose user_no appears anywhere in friend_list, even under
				// another stage_id, so one user is never listed twice at the same stage.
				if (IsContainUser(tFriendInfo.eFType.Friend, guild_member_list[i].user_no))
				{
					continue;
				}

				if (guild_member_list[i].stage_id == stage_id)
				{
					friend_guild_info_list.Add(guild_member_list[i]);
				}
			}
		}
				
		return friend_guild_info_list;
	}

	/// <summary>
	/// Picks the array for the given type and scans it by user_no. It returns false when that array
	/// has not been parsed yet.
	/// </summary>
	bool IsContainUser(tFriendInfo.eFType f_type, int user_no)
	{
		tFriendInfo[] f_info_array = null;
		switch (f_type)
		{
			case tFriendInfo.eFType.Friend:		{ f_info_array = friend_list; }break;
			case tFriendInfo.eFType.Guild:		{ f_info_array = guild_member_list; }break;
		}

		if (f_info_array == null)
			return false;

		for (int i = 0; i < f_info_array.Length; i++)
		{
			if (f_info_array[i].user_no == user_no)
				return true;
		}

		return false;
	}

	#endregion
}

// One land of the new-land (unmanned territory) mode: owner, position, mining, reward timer, buffs and timers, from the server's land JSON.
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class tNewLandInfo
{
	// 랜드 표식 (land_mark_type)
	const int LAND_MARK_BEGINNER	= 1;
	const int LAND_MARK_GRADE		= 2;
	const int LAND_MARK_EVENT		= 3;

	// status 값
	public enum EStatus
	{
		JurisdictionBuilding	= 1,	// 관할 건설 중 (임시 영지)
		TemporaryLand			= JurisdictionBuilding,
		Plundering				= 2,	// 약탈 중
		Reclaiming				= 3,	// 탈환 중
		StandByOccupation		= 10,	// 점령 대기
	}

	/// <summary>
	/// A land next to this one, as listed with a temporary land.
	/// </summary>
	public class tNearLandInfo
	{
		public string	land_name;
		public int		land_type;
		public bool		is_owned;
		public string	owner_name;
	}

	public int		land_seq;
	public int		land_position;
	public int		land_type;
	public string	land_name;
	public string	land_icon;
	public int		status;
	public int		owner_no;
	public int		is_rename;
	public int		reward_info_no;
	public int		reward_minutes;
	public int		talent_section;
	public int		land_mark_type;
	public int		start_user_level;
	public int		end_user_level;
	public int		expire_end_time_unix;		// 0 = 무기한

	// 채굴
	public int		mining_minutes;				// 지난 채굴 시간(분)
	public int		start_mining_minutes;		// 채굴 시작 시각 (unix)
	public int		mining_gold_cnt_by_min;
	public int		mining_item_info_no;
	public int		mining_item_cnt_by_min;

	// 버프
	public int		attack_plus_level;
	public int		defense_plus_level;
	public int		hp_plus_level;
	public int		buff_attack_finish_time;
	public int		buff_defense_finish_time;
	public int		buff_hp_finish_time;

	public cNewLandTargetBaseInfo	userInfo;
	public List<tNearLandInfo>		listNearLandInfo;

	// 남은 시간은 받은 시각부터 센다.
	int occupy_end_time;
	int protection_end_time;
	int protection_cool_end_time;
	int reward_start_time;

	public tNewLandInfo() { }

	public void Build(JsonData data)
	{
		int now = cTime.Now_Unix;

		if (data.ContainKey("land_seq"))				land_seq = (int)data["land_seq"];
		if (data.ContainKey("land_position"))			land_position = (int)data["land_position"];
		if (data.ContainKey("land_type"))				land_type = (int)data["land_type"];
		if (data.ContainKey("land_name"))				land_name = (string)data["land_name"];
		if (data.ContainKey("land_icon"))				land_icon = (string)data["land_icon"];
		if (data.ContainKey("status"))					status = (int)data["status"];
		if (data.ContainKey("owner_no"))				owner_no = (int)data["owner_no"];
		if (data.ContainKey("is_rename"))				is_rename = (int)data["is_rename"];
		if (data.ContainKey("reward_info_no"))			reward_info_no = (int)data["reward_info_no"];
		if (data.ContainKey("reward_minutes"))			reward_minutes = (int)data["reward_minutes"];
		if (data.ContainKey("talent_section"))			talent_section = (int)data["talent_section"];
		if (data.ContainKey("land_mark_type"))			land_mark_type = (int)data["land_mark_type"];
		if (data.ContainKey("start_user_level"))		start_user_level = (int)data["start_user_level"];
		if (data.ContainKey("end_user_level"))			end_user_level = (int)data["end_user_level"];
		if (data.ContainKey("expire_end_time_unix"))	expire_end_time_unix = (int)data["expire_end_time_unix"];

		if (data.ContainKey("past_mining_minutes"))		mining_minutes = (int)data["past_mining_minutes"];
		start_mining_minutes = now;
		if (data.ContainKey("mining_gold_cnt_by_min"))	mining_gold_cnt_by_min = (int)data["mining_gold_cnt_by_min"];
		if (data.ContainKey("mining_item_info_no"))		mining_item_info_no = (int)data["mining_item_info_no"];
		if (data.ContainKey("mining_item_cnt_by_min"))	mining_item_cnt_by_min = (int)data["mining_item_cnt_by_min"];

		if (data.ContainKey("attack_plus_level"))		attack_plus_level = (int)data["attack_plus_level"];
		if (data.ContainKey("defense_plus_level"))		defense_plus_level = (int)data["defense_plus_level"];
		if (data.ContainKey("hp_plus_level"))			hp_plus_level = (int)data["hp_plus_level"];
		if (data.ContainKey("attack_plus_left_sec"))	buff_attack_finish_time = now + (int)data["attack_plus_left_sec"];
		if (data.ContainKey("defense_plus_left_sec"))	buff_defense_finish_time = now + (int)data["defense_plus_left_sec"];
		if (data.ContainKey("hp_plus_left_sec"))		buff_hp_finish_time = now + (int)data["hp_plus_left_sec"];

		if (data.ContainKey("remain_sec_occupy"))		occupy_end_time = now + (int)data["remain_sec_occupy"];
		if (data.ContainKey("remain_sec_protection"))	protection_end_time = now + (int)data["remain_sec_protection"];
		if (data.ContainKey("remain_sec_protection_cool"))	protection_cool_end_time = now + (int)data["remain_sec_protection_cool"];
		reward_start_time = now - (data.ContainKey("past_reward_seconds") ? (int)data["past_reward_seconds"] : 0);

		userInfo = new cNewLandTargetBaseInfo();
		userInfo.Build(data);

		if (data.ContainKey("near_land_list"))
		{
			JsonData list = data["near_land_list"];
			listNearLandInfo = new List<tNearLandInfo>();
			for (int i = 0; i < list.Count; i++)
			{
				tNearLandInfo near = new tNearLandInfo();
				near.land_name	= (string)list[i]["land_name"];
				near.land_type	= (int)list[i]["land_type"];
				near.is_owned	= (int)list[i]["is_owned"] == 1;
				near.owner_name	= list[i].ContainKey("owner_name") ? (string)list[i]["owner_name"] : string.Empty;
				listNearLandInfo.Add(near);
			}
		}
	}

	/// <summary>
	/// Takes every value of info (same land, newer data).
	/// </summary>
	public void UpdateInfo(tNewLandInfo info)
	{
		land_seq = info.land_seq;				land_position = info.land_position;
		land_type = info.land_type;				land_name = info.land_name;
		land_icon = info.land_icon;				status = info.status;
		owner_no = info.owner_no;				is_rename = info.is_rename;
		reward_info_no = info.reward_info_no;	reward_minutes = info.reward_minutes;
		talent_section = info.talent_section;	land_mark_type = info.land_mark_type;
		start_user_level = info.start_user_level;	end_user_level = info.end_user_level;
		expire_end_time_unix = info.expire_end_time_unix;
		mining_minutes = info.mining_minutes;	start_mining_minutes = info.start_mining_minutes;
		mining_gold_cnt_by_min = info.mining_gold_cnt_by_min;
		mining_item_info_no = info.mining_item_info_no;
		mining_item_cnt_by_min = info.mining_item_cnt_by_min;
		attack_plus_level = info.attack_plus_level;	defense_plus_level = info.defense_plus_level;
		hp_plus_level = info.hp_plus_level;
		buff_attack_finish_time = info.buff_attack_finish_time;
		buff_defense_finish_time = info.buff_defense_finish_time;
		buff_hp_finish_time = info.buff_hp_finish_time;
		occupy_end_time = info.occupy_end_time;
		protection_end_time = info.protection_end_time;
		protection_cool_end_time = info.protection_cool_end_time;
		reward_start_time = info.reward_start_time;
		userInfo = info.userInfo;
		listNearLandInfo = info.listNearLandInfo;
	}

	public void UpdateTalentSection(int section)
	{
		talent_section = section;
	}

	#region 표식
	public bool isBeginnerLandMark	{ get { return land_mark_type == LAND_MARK_BEGINNER; } }
	public bool isGradeLandMark		{ get { return land_mark_type == LAND_MARK_GRADE; } }
	public bool isEventLandMark		{ get { return land_mark_type == LAND_MARK_EVENT; } }

	public bool isExpireLand
	{
		get { return expire_end_time_unix != 0 && cTime.Now_Unix >= expire_end_time_unix; }
	}
	#endregion

	#region 남은 시간
	public int remain_sec_occupy			{ get { return occupy_end_time - cTime.Now_Unix; } }
	public int remain_sec_protection		{ get { return protection_end_time - cTime.Now_Unix; } }
	public int remainProtectSec				{ get { return Mathf.Max(0, remain_sec_protection); } }
	public int remainProtectionCoolSec		{ get { return Mathf.Max(0, protection_cool_end_time - cTime.Now_Unix); } }
	public bool isOccupyLandProtect			{ get { return remain_sec_protection > 0; } }
	#endregion

	#region 보상 타이머
	public int pastRewardSeconds	{ get { return cTime.Now_Unix - reward_start_time; } }
	public int pastRewardMinutes	{ get { return pastRewardSeconds / 60; } }

	public void ResetRewardPastMinutes()
	{
		reward_start_time = cTime.Now_Unix;
	}
	#endregion

	#region 버프 (종료 시각이 지나면 0)
	public int buff_attack_level	{ get { return cTime.Now_Unix > buff_attack_finish_time ? 0 : attack_plus_level; } }
	public int buff_defense_level	{ get { return cTime.Now_Unix > buff_defense_finish_time ? 0 : defense_plus_level; } }
	public int buff_hp_level		{ get { return cTime.Now_Unix > buff_hp_finish_time ? 0 : hp_plus_level; } }
	#endregion

	#region 채굴
	// 채굴하는 보석(70001 불, 70002 물, 70003 나무)의 속성.
	public NewLandDefine.LandResourceType GetLandType()
	{
		switch (mining_item_info_no)
		{
			case 70001: return NewLandDefine.LandResourceType.fire;
			case 70002: return NewLandDefine.LandResourceType.water;
			case 70003: return NewLandDefine.LandResourceType.wood;
		}
		return NewLandDefine.LandResourceType.none;
	}

	public cUILandResource.tResourceData GetResourceData()
	{
		return new cUILandResource.tResourceData(mining_item_info_no, mining_item_cnt_by_min, 0, 0, 0);
	}

	/// <summary>
	/// Items mined so far: per-minute amount times (past minutes + whole minutes since the start),
	/// times the home land's rise value.
	/// </summary>
	public int GetLandStorageAmount(float rise_value)
	{
		int minutes = mining_minutes + (cTime.Now_Unix - start_mining_minutes) / 60;
		return Mathf.FloorToInt(mining_item_cnt_by_min * minutes * rise_value);
	}

	public void ResetMiningMinutes()
	{
		mining_minutes = 0;
		start_mining_minutes = cTime.Now_Unix;
	}
	#endregion
}

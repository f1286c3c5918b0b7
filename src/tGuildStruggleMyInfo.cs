// The player's side of the guild struggle: battle AP (charging over time), the spaces held with their defence parties, and hire prices.
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class tGuildStruggleMyInfo
{
	const int MAX_BATTLE_AP = 5;

	/// <summary>
	/// A castle space the player holds: its defence party, the tokens (oksae) it gathered and the
	/// mercenary hired for it.
	/// </summary>
	public class tSpacePartyData
	{
		public int		castle_info_no;
		public int		space_num;
		public int		talent_section;
		public List<tStruggleMercenaryData> hero_list = new List<tStruggleMercenaryData>();
		public int		curr_token_cnt;
		public int		defence_count;
		public int		start_dt;				// 점령 시작 시각 (unix)
		public JsonData	hire_soldier = new JsonData();

		int last_token_dt;
		int token_exchange_wait_sec;

		// 방어 1회당 5%, 최대 90%
		public int penalty_percent { get { return Mathf.Min(90, defence_count * 5); } }

		// 보관한 옥새를 다시 바꿀 수 있을 때까지 남은 시간
		public int remain_exchange_oksae_seconds
		{
			get { return Mathf.Max(0, last_token_dt + token_exchange_wait_sec - cTime.Now_Unix); }
		}

		public void Build(JsonData data)
		{
			if (data.ContainKey("castle_info_no"))			castle_info_no = (int)data["castle_info_no"];
			if (data.ContainKey("space_num"))				space_num = (int)data["space_num"];
			if (data.ContainKey("talent_section"))			talent_section = (int)data["talent_section"];
			if (data.ContainKey("token_cnt"))				curr_token_cnt = (int)data["token_cnt"];
			if (data.ContainKey("defence_count"))			defence_count = (int)data["defence_count"];
			if (data.ContainKey("start_dt"))				start_dt = (int)data["start_dt"];
			if (data.ContainKey("hire_soldier"))			hire_soldier = data["hire_soldier"];
			if (data.ContainKey("token_exchange_wait_sec"))	token_exchange_wait_sec = (int)data["token_exchange_wait_sec"];
			UpdateLastTokenDT(data);

			hero_list.Clear();
			if (data.ContainKey("mercenary_list"))
			{
				JsonData list = data["mercenary_list"];
				for (int i = 0; i < list.Count; i++)
				{
					tStruggleMercenaryData hero = new tStruggleMercenaryData();
					hero.Build(list[i]);
					hero_list.Add(hero);
				}
			}
		}

		public void UpdateLastTokenDT(JsonData data)
		{
			if (data.ContainKey("last_token_dt"))
				last_token_dt = (int)data["last_token_dt"];
		}

		public void UpdateTokenCount(int token_cnt)
		{
			curr_token_cnt = token_cnt;
		}
	}

	public List<tSpacePartyData> space_party_list = new List<tSpacePartyData>();

	int mBattleAP;
	int mChargeBaseTime;		// 다음 충전을 세기 시작한 시각 (unix)
	int mChargeSeconds;			// 1 충전에 걸리는 시간
	int[] mHireSoldierCostByGrade = new int[0];

	public void Build(JsonData data)
	{
		if (data.ContainKey("battle_ap"))
		{
			mBattleAP = (int)data["battle_ap"];
			mChargeBaseTime = cTime.Now_Unix - (data.ContainKey("battle_ap_charge_past_sec") ? (int)data["battle_ap_charge_past_sec"] : 0);
		}
		if (data.ContainKey("battle_ap_charge_sec"))
			mChargeSeconds = (int)data["battle_ap_charge_sec"];

		if (data.ContainKey("hire_soldier_cost_by_grade"))
		{
			JsonData list = data["hire_soldier_cost_by_grade"];
			mHireSoldierCostByGrade = new int[list.Count];
			for (int i = 0; i < list.Count; i++)
				mHireSoldierCostByGrade[i] = (int)list[i];
		}

		BuildBySpaceParty(data);
	}

	// 점령한 공간과 방어 파티
	public void BuildBySpaceParty(JsonData data)
	{
		if (!data.ContainKey("space_party_list"))
			return;

		space_party_list.Clear();
		JsonData list = data["space_party_list"];
		for (int i = 0; i < list.Count; i++)
		{
			tSpacePartyData party = new tSpacePartyData();
			party.Build(list[i]);
			space_party_list.Add(party);
		}
	}

	#region 전투 AP
	// 충전 시간이 지난 만큼 AP 를 올린다 (최대치에서는 충전하지 않음).
	private void Charge()
	{
		int now = cTime.Now_Unix;
		if (mBattleAP >= MAX_BATTLE_AP || mChargeSeconds <= 0)
		{
			mChargeBaseTime = now;
			return;
		}

		int count = (now - mChargeBaseTime) / mChargeSeconds;
		if (count <= 0)
			return;

		mBattleAP = Mathf.Min(MAX_BATTLE_AP, mBattleAP + count);
		mChargeBaseTime = mBattleAP >= MAX_BATTLE_AP ? now : mChargeBaseTime + count * mChargeSeconds;
	}

	public int curr_battle_ap
	{
		get { Charge(); return mBattleAP; }
	}

	public int charge_remain_seconds
	{
		get
		{
			Charge();
			if (mBattleAP >= MAX_BATTLE_AP || mChargeSeconds <= 0)
				return 0;
			return mChargeSeconds - (cTime.Now_Unix - mChargeBaseTime);
		}
	}

	public void UpdateBattleAP(int battle_ap)
	{
		Charge();
		mBattleAP = battle_ap;
	}

	public void AddBattleAP(int add_ap)
	{
		Charge();
		mBattleAP += add_ap;
	}
	#endregion

	public int occupy_space_count { get { return space_party_list.Count; } }

	public int GetHireSoldierCostByGold(int hero_grade)
	{
		int index = hero_grade - 1;
		return index >= 0 && index < mHireSoldierCostByGrade.Length ? mHireSoldierCostByGrade[index] : 0;
	}

	// 없으면 -1
	public int GetSpaceIndex(int castle_info_no, int space_num)
	{
		return space_party_list.FindIndex(obj => obj.castle_info_no == castle_info_no && obj.space_num == space_num);
	}

	public tSpacePartyData GetSpacePartyData(int castle_info_no, int space_num)
	{
		return space_party_list.Find(obj => obj.castle_info_no == castle_info_no && obj.space_num == space_num);
	}

	public bool IsOccupyCastleSpace(int castle_info_no)
	{
		return space_party_list.Exists(obj => obj.castle_info_no == castle_info_no);
	}

	// 방어 파티에 들어 있는 영웅인가
	public bool IsContainPartyHero(int hero_no)
	{
		for (int i = 0; i < space_party_list.Count; i++)
		{
			if (space_party_list[i].hero_list.Exists(obj => obj.mercenary_no == hero_no))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Replaces the defence party of a held space with the rows [group_no, slot_no, is_leader,
	/// hero_no, talent_section]. A space not held is left alone.
	/// </summary>
	public void UpdateParty(int castle_info_no, int space_num, int[][] party, int talent_section)
	{
		tSpacePartyData space = GetSpacePartyData(castle_info_no, space_num);
		if (space == null)
			return;

		space.hero_list.Clear();
		for (int i = 0; i < party.Length; i++)
		{
			tStruggleMercenaryData hero = new tStruggleMercenaryData();
			hero.slot_no = party[i][1];
			hero.is_leader = party[i][2];
			hero.mercenary_no = party[i][3];
			space.hero_list.Add(hero);
		}
		space.talent_section = talent_section;
	}
}

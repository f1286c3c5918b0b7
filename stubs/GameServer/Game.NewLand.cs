// The game server's stand-in: the new land (the home land and its upgrades, lands explored, registered, plundered, occupied
// and reclaimed among the accounts, their rewards, hired soldiers and the battles' history).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		// Server settings a real server would take from its own tables.
		const int LandSearchMax = 3, LandSearchGold = 1000, LandOccupyMax = 3, PlunderMax = 5, PlunderAddMinutes = 60, PlunderSearchGold = 500,
			OccupySearchGold = 500, ReclaimMax = 3, ReclaimCostStep = 10, ReclaimCostMax = 50, ReclaimAp = 5, AxMax = 10, HomeRewardMinutes = 60;

		int mNextLandSeq = 1;

		partial void AddNewLand()
		{
			Func<JsonData, JsonData> login = mOpen[ServerCmd.LOGIN_SNS];
			mOpen[ServerCmd.LOGIN_SNS] = r =>
			{
				JsonData data = login(r);
				data["gps_agree_yn"] = mBySns[Json.Str(r, "sns_uid")].GpsAgree ? "Y" : "N";
				return data;
			};
			On(ServerCmd.GPS_SWITCH, (a, r) => { a.GpsAgree = Json.Int(r, "is_on") == 1; return Json.Obj(); });
			On(ServerCmd.NEWLAND_MY_INFO, (a, r) => LandMyInfo(a));
			On(ServerCmd.NEWLAND_MY_INFO_SIMPLE, (a, r) => Json.Obj("land_list", Json.Arr(a.Lands, l => LandJson(a, l)),
				"posting_mercenary_list", PostedJson(a), "hire_soldier_list", Json.Empty()));
		}

		// The day's counters start again each day; the plunders come back one each PlunderAddMinutes up to PlunderMax.
		static void LandToday(Account a)
		{
			if (a.PlunderLeft < 0) { a.PlunderLeft = PlunderMax; a.PlunderFrom = Account.Now; }
			if (a.LandDay != Account.Today) { a.LandDay = Account.Today; a.LandSearches = a.LandOccupies = a.Reclaims = 0; }
			if (a.PlunderLeft >= PlunderMax) { a.PlunderFrom = Account.Now; return; }
			int back = (Account.Now - a.PlunderFrom) / (PlunderAddMinutes * 60);
			a.PlunderLeft = Math.Min(PlunderMax, a.PlunderLeft + back);
			a.PlunderFrom += back * PlunderAddMinutes * 60;
		}

		JsonData LandMyInfo(Account a)
		{
			LandToday(a);
			JsonData data = HomeLandJson(a);
			data["level_up_point"] = a.LevelUpPoint;
			data["league_point"] = 0;
			data["home_land_reward_minutes"] = HomeRewardMinutes;
			data["home_land_reward_past_minutes"] = (Account.Now - a.HomeRewardFrom) / 60;
			data["today_reclaim_cnt"] = a.Reclaims;
			data["max_reclaim_cnt"] = ReclaimMax;
			data["paid_reclaim_cnt"] = Math.Max(0, a.Reclaims - ReclaimMax);
			data["added_land_reclaim_cost"] = ReclaimCostStep;
			data["max_land_reclaim_cost"] = ReclaimCostMax;
			data["land_list"] = Json.Arr(a.Lands, l => LandJson(a, l));
			data["posting_mercenary_list"] = PostedJson(a);
			data["hire_soldier_list"] = Json.Empty();
			data["reclaim_land_list"] = Json.Empty();
			data["land_plunder_max_cnt"] = PlunderMax;
			data["land_plunder_left_cnt"] = a.PlunderLeft;
			data["land_plunder_base_dt"] = a.PlunderFrom;
			data["land_plunder_cnt_add_minutes"] = PlunderAddMinutes;
			data["search_cost_for_plunder_by_gold"] = PlunderSearchGold;
			data["land_occupy_max_cnt"] = LandOccupyMax;
			data["today_land_occupy_cnt"] = a.LandOccupies;
			data["search_cost_for_occupy_by_gold"] = OccupySearchGold;
			data["land_reclaim_need_ap"] = ReclaimAp;
			data["land_search_max_cnt"] = LandSearchMax;
			data["today_land_search_cnt"] = a.LandSearches;
			data["added_land_search_cost"] = LandSearchGold;
			data["ax_reward_cnt"] = a.AxCount;
			data["ax_reward_max_cnt"] = AxMax;
			data["ax_reward_left_sec"] = 0;
			data["provocation_message"] = a.ProvocationMessage;
			return data;
		}

		// The home land's level, upgrades and storage (cHomeLandBaseInfo).
		static JsonData HomeLandJson(Account a)
		{
			int stone;
			JsonData data = Json.Obj("home_land_level", a.HomeLandLevel, "mining_plus_level", a.MiningPlus, "storage_plus_level", a.StoragePlus,
				"defense_plus_level", a.DefensePlus, "hp_plus_level", a.HpPlus, "attack_plus_level", a.AttackPlus, "gold_storage", a.GoldStorage);
			string[] keys = { "fire_item_storage", "water_item_storage", "wood_item_storage", "none_item_storage" };
			for (int i = 0; i < keys.Length; i++)
				data[keys[i]] = a.StoneStorage.TryGetValue(70001 + i, out stone) ? stone : 0;
			return data;
		}

		// A land as tNewLandInfo reads it.
		static JsonData LandJson(Account owner, Account.Land l)
		{
			return Json.Obj("land_seq", l.Seq, "land_position", l.Position, "land_type", l.Type, "land_name", l.Name, "status", l.Status,
				"owner_no", owner.UserNo, "mining_item_info_no", l.MiningItem, "mining_item_cnt_by_min", l.MiningItemByMin,
				"mining_gold_cnt_by_min", l.MiningGoldByMin, "past_mining_minutes", (Account.Now - l.MinedFrom) / 60,
				"past_reward_seconds", Account.Now - l.RewardFrom, "remain_sec_protection", l.ProtectUntil - Account.Now,
				"attack_plus_level", l.AttackLevel, "defense_plus_level", l.DefenseLevel, "hp_plus_level", l.HpLevel,
				"target_user_nickname", owner.Nick, "target_user_no", owner.UserNo, "target_user_level", owner.LordLevel);
		}

		// The heroes posted on the account's lands.
		JsonData PostedJson(Account a)
		{
			JsonData list = Json.Empty();
			foreach (Account.Land l in a.Lands)
				foreach (Account.PartySlot p in l.Posted)
				{
					Account.Hero h = a.Heroes.FirstOrDefault(x => x.No == p.HeroNo);
					if (h == null) continue;
					JsonData hero = HeroJson(a, h);
					hero["land_seq"] = l.Seq;
					hero["slot_no"] = p.SlotNo;
					hero["is_leader"] = p.IsLeader;
					hero["level"] = HeroLevel(h);
					list.Add(hero);
				}
			return list;
		}
	}
}

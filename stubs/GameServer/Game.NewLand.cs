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
			OccupySearchGold = 500, LandNearRange = 10000, ReclaimMax = 3, ReclaimCostStep = 10, ReclaimCostMax = 50, ReclaimAp = 5, AxMax = 10, HomeRewardMinutes = 60;

		// A land's status: held by its owner on a slot, or explored and not yet registered.
		const int LandHeld = 0, LandTemporary = 1;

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
			On(ServerCmd.NEWLAND_EXPLORER_LAND, LandExplore);
			On(ServerCmd.NEWLAND_REGISTER, LandRegister);
		}

		// A new land found around the position searched, held by the account as its temporary land (the one found before is
		// let go): it mines one of the three stones (by where it lies) and is named by its place. A search past the day's free
		// ones costs added_land_search_cost in gold: 403 when not asked for (is_use_gold) or not enough gold.
		JsonData LandExplore(Account a, JsonData r)
		{
			LandToday(a);
			int lon = Json.Int(r, "gps_longitude"), lat = Json.Int(r, "gps_latitude");
			bool gold = Json.Int(r, "is_use_gold") == 1;
			if (a.LandSearches >= LandSearchMax && (!gold || a.Gold < LandSearchGold)) throw new Fail(403);
			if (a.LandSearches >= LandSearchMax) a.Gold -= LandSearchGold;
			a.LandSearches++;
			a.Lands.RemoveAll(l => l.Status == LandTemporary);
			Account.Land land = new Account.Land { Seq = mNextLandSeq++, OwnerNo = a.UserNo, Type = 1, Status = LandTemporary, Lon = lon, Lat = lat,
				MiningItem = 70001 + Math.Abs(lon + lat) % 3, MiningItemByMin = 1, MinedFrom = Account.Now, RewardFrom = Account.Now,
				Name = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000}, {1:0.000}", lat / 1e6, lon / 1e6) };
			a.Lands.Add(land);
			JsonData data = WithMoney(a, Json.Obj("land_info", LandJson(a, land)));
			data["land_info"]["near_land_list"] = Json.Arr(NearLands(land, LandNearRange).Take(3), n => Json.Obj("land_name", n.Value.Name,
				"land_type", n.Value.Type, "is_owned", 1, "owner_name", n.Key.Nick));
			return data;
		}

		// The account's temporary land onto one of the home land's open slots, under the name given; a land held on that slot
		// is let go. 404 no such temporary land, 403 a slot the home land's level doesn't open.
		JsonData LandRegister(Account a, JsonData r)
		{
			int seq = Json.Int(r, "land_seq"), position = Json.Int(r, "land_position");
			string name = Json.Str(r, "land_name");
			Account.Land land = a.Lands.FirstOrDefault(l => l.Seq == seq && l.Status == LandTemporary);
			if (land == null) throw new Fail(404);
			if (position < 0 || position >= LandSlots(a)) throw new Fail(403);
			a.Lands.RemoveAll(l => l.Position == position && l.Status != LandTemporary);
			land.Status = LandHeld;
			land.Position = position;
			land.Name = name;
			land.MinedFrom = land.RewardFrom = Account.Now;
			return WithMoney(a, Json.Obj());
		}

		// The slots the home land's level opens (home_land_info's land_cnt; 1 without a row, as the client reads it).
		int LandSlots(Account a)
		{
			string[] row = Rows("home_land_info").FirstOrDefault(f => f.Length == 11 && f[0] == a.HomeLandLevel.ToString());
			return row == null ? 1 : int.Parse(row[10]);
		}

		// The lands other accounts hold within range (in the units of the position) of a land, nearest first.
		IEnumerable<KeyValuePair<Account, Account.Land>> NearLands(Account.Land from, int range)
		{
			return mByUser.Values.Where(x => x.UserNo != from.OwnerNo && !x.Withdrawn)
				.SelectMany(x => x.Lands.Where(l => l.Status == LandHeld).Select(l => new KeyValuePair<Account, Account.Land>(x, l)))
				.Where(p => Math.Abs(p.Value.Lat - from.Lat) <= range && Math.Abs(p.Value.Lon - from.Lon) <= range)
				.OrderBy(p => Math.Abs(p.Value.Lat - from.Lat) + Math.Abs(p.Value.Lon - from.Lon));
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

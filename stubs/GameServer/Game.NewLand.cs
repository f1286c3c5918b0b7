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
			OccupySearchGold = 500, LandNearRange = 10000, ReclaimMax = 3, ReclaimCostStep = 10, ReclaimCostMax = 50, ReclaimAp = 5, AxMax = 10, HomeRewardMinutes = 60,
			PlunderPickSeconds = 120, PlunderStars = 50, PlunderWinPoints = 100, PlunderLosePoints = 20,
			OccupyWinPoints = 200, OccupyLosePoints = 40, ReclaimSeconds = 86400, MicroDegreesBy10m = 90, HotLandFrom = 0, HotLandTo = 24, HotLandRank = 1,
			LandTowerSeconds = 86400, HomeUpgradeResetStars = 200, LandRewardMinutes = 60, LandRewardInfo = 8801, HomeRewardGold = 1000,
			SoldiersMax = 2, SoldierUses = 5, LandRenameStars = 100, LandNameMax = 7;
		// The land types an explored land is drawn as, by their rates (%): 1 normal, 2 landmark, 3 rare (the three grades of land whose
		// rewards home_land_info gives, reward_type1-3).
		static readonly int[] LandTypeRates = { 0, 80, 15, 5 };
		static readonly int[] HotLandStars = { 0, 30, 60, 90 };	// a hot land's stars by its rank
		static readonly int[] SoldierGold = { 100, 200, 400, 800, 1600, 3200 };	// a soldier's gold to hire by its grade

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
				"posting_mercenary_list", PostedJson(a), "hire_soldier_list", HiredJson(a)));
			On(ServerCmd.NEWLAND_EXPLORER_LAND, LandExplore);
			On(ServerCmd.NEWLAND_REGISTER, LandRegister);
			On(ServerCmd.NEWLAND_CHANGE_NAME, LandRename);
			On(ServerCmd.NEWLAND_DISCARD, (a, r) =>	// the land let go, with the heroes posted and the soldier hired on it; 404 no such land
			{
				Account.Land l = HeldLand(a, Json.Int(r, "land_seq"));
				a.Lands.Remove(l);
				a.Hired.RemoveAll(x => x.LandSeq == l.Seq);
				return Json.Obj();
			});
			On(ServerCmd.NEWLAND_EXCHANGE_LAND_PIECE, ExchangeLandPieces);
			On(ServerCmd.NEWLAND_SEARCH_FOR_PLUNDER, PlunderSearch);
			On(ServerCmd.NEWLAND_PLUNDER_START, PlunderStart);
			On(ServerCmd.NEWLAND_SEARCH_FOR_NEAR_OCCUPY, OccupyNearSearch);
			On(ServerCmd.NEWLAND_RESERVE_FOR_NEAR_OCCUPY, (a, r) => { Json.Int(r, "land_type"); return OccupyOffer(a, Json.Int(r, "land_seq")); });
			On(ServerCmd.NEWLAND_SEARCH_ALL_AREA_OCCUPY, OccupyAllSearch);
			On(ServerCmd.NEWLAND_OCCUPY_START, (a, r) => OccupyStart(a, r, Json.Int(r, "land_seq"), Json.Int(r, "is_use_star") == 1 ? -1 : 0));
			On(ServerCmd.NEWLAND_HOT_LAND_LIST_INFO, (a, r) => Json.Obj("start_time_for_hot_land", HotLandFrom, "end_time_for_hot_land", HotLandTo,
				"today_hot_land_list", Json.Arr(HotLands(), p => HotLandJson(p.Key, p.Value)), "tomorrow_hot_land_list", Json.Empty(),
				"hot_land_occupy_for_rare_cost_by_star_array", Json.Arr(HotLandStars, n => new JsonData(n)),
				"hot_land_occupy_for_special_cost_by_star_array", Json.Arr(HotLandStars, n => new JsonData(n))));
			On(ServerCmd.NEWLAND_DETAIL_INFO_HOT_LAND, (a, r) => OccupyOffer(a, HotLand(Json.Int(r, "land_hot_stage_seq")).Seq));
			On(ServerCmd.NEWLAND_RESERVE_FOR_HOT_LAND_OCCUPY, (a, r) => OccupyOffer(a, HotLand(Json.Int(r, "land_hot_stage_seq")).Seq));
			On(ServerCmd.NEWLAND_START_HOT_LAND_OCCUPY, (a, r) => { Account.Land l = HotLand(Json.Int(r, "land_hot_stage_seq"));
				return OccupyStart(a, r, l.Seq, HotLandStars[HotLandRank]); });
			On(ServerCmd.NEWLAND_RECLAIM_ENEMY_INFO, ReclaimEnemyInfo);
			On(ServerCmd.NEWLAND_RECLAIM_START, ReclaimStart);
			On(ServerCmd.NEWLAND_RECLAIM_GIVE_UP, (a, r) => { int position = Json.Int(r, "land_position");
				if (a.LostLands.RemoveAll(x => x.Position == position) == 0) throw new Fail(404); return Json.Obj(); });
			On(ServerCmd.NEWLAND_UPGRADE, LandUpgrade);
			On(ServerCmd.NEWLAND_PROTECT_LAND, LandProtect);
			On(ServerCmd.NEWLAND_HOME_LAND_UPGARDE, HomeLandUpgrade);
			On(ServerCmd.NEWLAND_HOME_LAND_UPGARDE_RESET, (a, r) =>
			{
				if (a.Star < HomeUpgradeResetStars) throw new Fail(403);
				a.Star -= HomeUpgradeResetStars;
				a.MiningPlus = a.StoragePlus = a.AttackPlus = a.DefensePlus = a.HpPlus = 1;
				return WithMoney(a, HomeLandJson(a));
			});
			On(ServerCmd.NEWLAND_RECEIVE_LAND_REWARD, LandReward);
			On(ServerCmd.NEWLAND_RECEIVE_HOME_LAND_REWARD, HomeLandReward);
			On(ServerCmd.NEWLAND_RECEIVE_AX_REARD, AxReward);
			On(ServerCmd.NEWLAND_SET_PROVOCATION_MESSAGE, (a, r) =>	// 403 shorter than 2 or longer than 20
			{
				string message = Json.Str(r, "provocation_message");
				if (message.Length < 2 || message.Length > 20) throw new Fail(403);
				a.ProvocationMessage = message;
				return Json.Obj();
			});
			On(ServerCmd.NEWLAND_GET_EVENT_PLUNDER_INFO, (a, r) => { LandToday(a); int type = Json.Int(r, "event_type");
				return Json.Obj("list", Json.Arr(EventLands(type), EventLandJson), "try_cnt", a.EventPlunders, "max_cnt", Constant("newland_max_event_plunder_count"), "add_max_cnt", 0); });
			On(ServerCmd.NEWLAND_START_EVENT_PLUNDER, EventPlunderStart);
			On(ServerCmd.NEWLAND_REGISTER_HIRE_SOLDIER, RegisterSoldier);
			On(ServerCmd.NEWLAND_UNREGISTER_HIRE_SOLDIER, (a, r) => { int hero = Json.Int(r, "mercenary_no");
				if (a.Soldiers.RemoveAll(x => x.HeroNo == hero) == 0) throw new Fail(404); return Json.Obj(); });
			On(ServerCmd.NEWLAND_GET_MY_HIRE_SOLDIER_LIST, (a, r) => Json.Obj("hire_soldier_list", Json.Arr(a.Soldiers, x => Json.Obj("hire_soldier_seq", x.Seq,
				"mercenary_no", x.HeroNo, "earned_gold", x.EarnedGold, "use_cnt", x.UseCount, "registered_time", Account.Now - x.Registered))));
			On(ServerCmd.NEWLAND_GET_HIRE_SOLDIER_LIST, (a, r) => { Json.Int(r, "content_type");
				return Json.Obj("hire_soldier_list", Json.Arr(GuildSoldiers(a), p => Json.Obj("hire_soldier_seq", p.Value.Seq,
					"mercenary_info", HeroJson(p.Key, p.Key.Heroes.First(h => h.No == p.Value.HeroNo)).ToJson()))); });
			On(ServerCmd.NEWLAND_SET_HIRE_SOLDIER, HireSoldier);
			On(ServerCmd.NEWLAND_GET_HISTORY_DATA, (a, r) =>
			{
				LandBattle b = LandBattleOf(a, Json.Int(r, "land_plunder_history_seq"));
				return Json.Obj("random_seed", b.RandomSeed, "attacker_replay_info", Compress(b.AttackerInfo), "defender_replay_info", Compress(b.DefenderInfo),
					"sequence", Compress(Json.Obj("version", new JsonData(ReplayVersion()), "NewLandBuffInfo", Json.Obj("attacker_buy_buff_type", b.Buff,
						"defender_attack_plus_level", b.DefenderTowers[0], "defender_defense_plus_level", b.DefenderTowers[1], "defender_hp_plus_level", b.DefenderTowers[2])).ToJson()));
			});
			On(ServerCmd.NEWLAND_RECEIVE_HISTORY_REWARD, (a, r) =>
			{
				List<LandBattle> battles = IntList(r, "land_plunder_history_seq_list").Select(n => LandBattleOf(a, n)).ToList();
				if (battles.Any(b => !b.RewardOpen(a))) throw new Fail(403);
				foreach (LandBattle b in battles) { b.RewardTaken = true; a.Gold += b.RewardGold; }
				return WithMoney(a, Json.Obj());
			});
			On(ServerCmd.NEWLAND_GET_HISTORY, (a, r) => { int type = Json.Int(r, "history_type");
				return Json.Obj("land_plunder_history_list", Json.Arr(mLandBattles.Where(b => (b.Attacker == a.UserNo || b.Defender == a.UserNo) && (b.HomeLand == (type == 1))), b => b.Row(a))); });
		}

		#region home land

		string[] HomeLandRow(int level)
		{
			string[] row = Rows("home_land_info").FirstOrDefault(f => f.Length == 11 && f[0] == level.ToString());
			if (row == null) throw new Fail(404);
			return row;
		}

		// An upgrade's value a level (home_land_upgrade_info: 101 mining %, 102 storage, 301-303 the defenders' attack,
		// defence and hp %); 0 without a row.
		int UpgradeValue(int no)
		{
			string[] row = Rows("home_land_upgrade_info").FirstOrDefault(f => f.Length == 8 && f[0] == no.ToString());
			return row == null ? 0 : int.Parse(row[2]);
		}

		// What the home land stores at most (its level's capacity, more a storage upgrade), as cHomeLandBaseInfo reckons it.
		int StoneMax(Account a) { return int.Parse(HomeLandRow(a.HomeLandLevel)[8]) + UpgradeValue(102) * (a.StoragePlus - 1); }
		int GoldMax(Account a) { return int.Parse(HomeLandRow(a.HomeLandLevel)[9]) + UpgradeValue(102) * (a.StoragePlus - 1); }

		// The stones of a kind the account holds: those stored and those its lands of that kind mined since (more by the mining
		// upgrade), up to what the home land stores (cNewLandMyInfo.GetAllStorageAmount).
		int Stones(Account a, int item)
		{
			int stored;
			a.StoneStorage.TryGetValue(item, out stored);
			float rise = 1 + UpgradeValue(101) * (a.MiningPlus - 1) * 0.01f;
			foreach (Account.Land l in a.Lands.Where(l => l.Status == LandHeld && l.MiningItem == item))
				stored += (int)Math.Floor(l.MiningItemByMin * ((Account.Now - l.MinedFrom) / 60) * rise);
			return Math.Min(StoneMax(a), Math.Max(0, stored));
		}

		// Stones of a kind taken from (negative) or added to the home land's storage; the lands' mining so far goes into it first.
		void AddStones(Account a, int item, int count)
		{
			int stones = Stones(a, item);
			foreach (Account.Land l in a.Lands.Where(l => l.Status == LandHeld && l.MiningItem == item)) l.MinedFrom = Account.Now;
			a.StoneStorage[item] = Math.Max(0, Math.Min(StoneMax(a), stones + count));
		}

		// Level-up points from a battle: the home land's level is the highest whose need_level_up_point they reach.
		void AddLevelUpPoints(Account a, int points)
		{
			a.LevelUpPoint += points;
			foreach (string[] f in Rows("home_land_info").Where(f => f.Length == 11))
				if (int.Parse(f[7]) <= a.LevelUpPoint && int.Parse(f[0]) > a.HomeLandLevel) a.HomeLandLevel = int.Parse(f[0]);
		}

		#endregion

		#region upgrade and rewards

		// A tower of one of the account's lands one level up (land_tower_info: its gold) for LandTowerSeconds; a tower whose time
		// ran out starts again from level 1. 404 no such land, 403 at the last level or not enough gold.
		JsonData LandUpgrade(Account a, JsonData r)
		{
			Account.Land l = HeldLand(a, Json.Int(r, "land_seq"));
			int type = Json.Int(r, "upgrade_type");
			if (type < 1 || type > 3) throw new ParamError("upgrade_type");
			int level = l.TowerUntil[type - 1] > Account.Now ? l.Tower[type - 1] + 1 : 1;
			string[] row = Rows("land_tower_info").FirstOrDefault(f => f.Length == 4 && f[0] == type.ToString() && f[1] == level.ToString());
			if (row == null || a.Gold < int.Parse(row[2])) throw new Fail(403);
			a.Gold -= int.Parse(row[2]);
			l.Tower[type - 1] = level;
			l.TowerUntil[type - 1] = Account.Now + LandTowerSeconds;
			return WithMoney(a, Json.Obj("land_info", LandJson(a, l)));
		}

		// One of the account's lands under protection (protect_type 1-3: newland_protect_time_N seconds for newland_protect_cost_N
		// stars). 404 no such land, 403 not enough stars.
		JsonData LandProtect(Account a, JsonData r)
		{
			Account.Land l = HeldLand(a, Json.Int(r, "land_seq"));
			int type = Json.Int(r, "protect_type");
			if (type < 1 || type > 3) throw new ParamError("protect_type");
			int stars = Constant("newland_protect_cost_" + type);
			if (a.Star < stars) throw new Fail(403);
			a.Star -= stars;
			l.ProtectUntil = Math.Max(l.ProtectUntil, Account.Now) + Constant("newland_protect_time_" + type);
			return WithMoney(a, Json.Obj("land_info", LandJson(a, l)));
		}

		Account.Land HeldLand(Account a, int seq)
		{
			Account.Land l = a.Lands.FirstOrDefault(x => x.Seq == seq && x.Status == LandHeld);
			if (l == null) throw new Fail(404);
			return l;
		}

		// One of the home land's upgrades a level up for one of its points (a level past the first gives one): up to the
		// upgrade's max_level, once its condition upgrade reaches condition_level. 404 no such upgrade, 403 no point left, at
		// the last level or the condition not met.
		JsonData HomeLandUpgrade(Account a, JsonData r)
		{
			int no = Json.Int(r, "home_land_upgrade_info_no");
			string[] row = Rows("home_land_upgrade_info").FirstOrDefault(f => f.Length == 8 && f[0] == no.ToString());
			if (row == null) throw new Fail(404);
			int points = a.HomeLandLevel - 1 - (a.MiningPlus + a.StoragePlus + a.AttackPlus + a.DefensePlus + a.HpPlus - 5);
			int condition = int.Parse(row[5]);
			if (points <= 0 || HomeUpgradeLevel(a, no) >= int.Parse(row[4]) || condition > 0 && HomeUpgradeLevel(a, condition) < int.Parse(row[6]))
				throw new Fail(403);
			switch (no)
			{
				case (int)DataFormHomeLandInfo.UpgradeTypeNo.MINING: a.MiningPlus++; break;
				case (int)DataFormHomeLandInfo.UpgradeTypeNo.STORAGE: a.StoragePlus++; break;
				case (int)DataFormHomeLandInfo.UpgradeTypeNo.ATTACK: a.AttackPlus++; break;
				case (int)DataFormHomeLandInfo.UpgradeTypeNo.DEFENCE: a.DefensePlus++; break;
				default: a.HpPlus++; break;
			}
			return HomeLandJson(a);
		}

		static int HomeUpgradeLevel(Account a, int no)
		{
			switch (no)
			{
				case (int)DataFormHomeLandInfo.UpgradeTypeNo.MINING: return a.MiningPlus;
				case (int)DataFormHomeLandInfo.UpgradeTypeNo.STORAGE: return a.StoragePlus;
				case (int)DataFormHomeLandInfo.UpgradeTypeNo.ATTACK: return a.AttackPlus;
				case (int)DataFormHomeLandInfo.UpgradeTypeNo.DEFENCE: return a.DefensePlus;
				case (int)DataFormHomeLandInfo.UpgradeTypeNo.HP: return a.HpPlus;
			}
			throw new Fail(404);
		}

		// A land's reward, each LandRewardMinutes: its bonus (LandRewardInfo: land_bonus_reward_info shows it, reward_item_info gives it) and what
		// it mined into the home land's storage. 404 no such land, 403 before its time.
		JsonData LandReward(Account a, JsonData r)
		{
			Account.Land l = HeldLand(a, Json.Int(r, "land_seq"));
			Json.Int(r, "land_type");
			if (Account.Now - l.RewardFrom < LandRewardMinutes * 60) throw new Fail(403);
			l.RewardFrom = Account.Now;
			AddStones(a, l.MiningItem, 0);
			GiveRewardItems(a, LandRewardInfo);
			return WithMoney(a, HomeLandJson(a));
		}

		// The home land's reward, each HomeRewardMinutes: HomeRewardGold into its storage, and what its lands mined.
		// 403 before its time.
		JsonData HomeLandReward(Account a, JsonData r)
		{
			if (Account.Now - a.HomeRewardFrom < HomeRewardMinutes * 60) throw new Fail(403);
			a.HomeRewardFrom = Account.Now;
			a.GoldStorage = Math.Min(GoldMax(a), a.GoldStorage + HomeRewardGold);
			foreach (int item in a.Lands.Where(l => l.Status == LandHeld).Select(l => l.MiningItem).Distinct().ToList()) AddStones(a, item, 0);
			return WithMoney(a, HomeLandJson(a));
		}

		// The axes gathered to the full (ax_reward_max_cnt) for the home land level's axe rewards (home_land_info's
		// ax_reward_info_no_1-3, each given from reward_item_info). 403 not full.
		JsonData AxReward(Account a, JsonData r)
		{
			if (a.AxCount < AxMax) throw new Fail(403);
			a.AxCount = 0;
			string[] row = HomeLandRow(a.HomeLandLevel);
			for (int i = 4; i <= 6; i++) GiveRewardItems(a, int.Parse(row[i]));
			return WithMoney(a, Json.Obj("ax_reward_cnt", a.AxCount));
		}

		// The items of a reward_item_info's reward (its rows of that reward_info_no), onto the account.
		void GiveRewardItems(Account a, int reward)
		{
			foreach (string[] f in Rows("reward_item_info").Where(f => f.Length == 7 && f[6] != "D" && f[1] == reward.ToString()).ToList())
				GiveReward(a, int.Parse(f[2]), int.Parse(f[3]), int.Parse(f[5]));
		}

		#endregion

		#region name and pieces

		// One of the account's lands renamed: the first time free, then for LandRenameStars (the land detail asks them first). 404 no
		// such land, 403 a name empty or longer than LandNameMax, a landmark's or rare land's fixed name, or not enough stars.
		JsonData LandRename(Account a, JsonData r)
		{
			Account.Land l = HeldLand(a, Json.Int(r, "land_seq"));
			string name = Json.Str(r, "land_name");
			int stars = l.Renamed ? LandRenameStars : 0;
			if (name.Length == 0 || name.Length > LandNameMax || l.Type != 1 || a.Star < stars) throw new Fail(403);
			a.Star -= stars;
			l.Name = name;
			l.Renamed = true;
			return WithMoney(a, Json.Obj("land_info", LandJson(a, l)));
		}

		// The home land's pieces exchanged (exchange_list: [item_exchange_info_no, times] each, rows of the new land's kind, 2): each
		// row's material_item_cnt a time from the storage of its material's kind (a piece that is none of the three stones: the dark
		// storage) for its target item. 404 no such row, 403 too few pieces stored.
		JsonData ExchangeLandPieces(Account a, JsonData r)
		{
			JsonData list = List(r, "exchange_list");
			Dictionary<int, int> need = new Dictionary<int, int>();
			List<KeyValuePair<string[], int>> trades = new List<KeyValuePair<string[], int>>();
			foreach (JsonData pair in list)
			{
				string[] row = ExchangeRows((int)ItemExchangeType.NEW_LAND).FirstOrDefault(f => f[0] == ((int)pair[0]).ToString() && f[4] == "1");
				int times = (int)pair[1];
				if (row == null || times <= 0) throw new Fail(404);
				int stone = PieceStorage(int.Parse(row[2])), had;
				need.TryGetValue(stone, out had);
				need[stone] = had + int.Parse(row[3]) * times;
				trades.Add(new KeyValuePair<string[], int>(row, times));
			}
			if (need.Any(n => Stones(a, n.Key) < n.Value)) throw new Fail(403);
			foreach (KeyValuePair<int, int> n in need) AddStones(a, n.Key, -n.Value);
			JsonData got = Json.Empty();
			foreach (KeyValuePair<string[], int> t in trades)
			{
				int count = int.Parse(t.Key[6]) * t.Value;
				Account.Item item = a.AddItem(int.Parse(t.Key[5]), count);
				got.Add(Json.Obj("add_item_no", item.No, "add_item_info_no", item.InfoNo, "add_item_cnt", count, "current_item_cnt", item.Count));
			}
			return WithMoney(a, Json.Obj("received_item_list", got, "add_gold", 0));
		}

		// The storage a piece is kept in (NewLandDefine.GetLandResourceType): the fire, water and wood stones their own, any other
		// the dark one.
		static int PieceStorage(int item) { return item >= 70001 && item <= 70003 ? item : 70004; }

		#endregion

		#region hired soldiers

		int mNextSoldierSeq = 1;

		// One of the account's heroes for its guild to hire: up to SoldiersMax, one a hero. 404 no such hero, 403 at the most or
		// the hero registered already.
		JsonData RegisterSoldier(Account a, JsonData r)
		{
			int hero = Json.Int(r, "mercenary_no");
			if (!a.Heroes.Any(h => h.No == hero)) throw new Fail(404);
			if (a.Soldiers.Count >= SoldiersMax || a.Soldiers.Any(x => x.HeroNo == hero)) throw new Fail(403);
			a.Soldiers.Add(new Account.Soldier { Seq = mNextSoldierSeq++, HeroNo = hero, Registered = Account.Now });
			return Json.Obj();
		}

		// The soldiers the other members of the account's guild registered (none out of a guild), with their owners.
		IEnumerable<KeyValuePair<Account, Account.Soldier>> GuildSoldiers(Account a)
		{
			if (a.Guild == null) return new KeyValuePair<Account, Account.Soldier>[0];
			return a.Guild.Members.Where(m => m != a && !m.Withdrawn).SelectMany(m => m.Soldiers.Where(x => m.Heroes.Any(h => h.No == x.HeroNo))
				.Select(x => new KeyValuePair<Account, Account.Soldier>(m, x)));
		}

		// A guild member's soldier onto one of the account's lands, or onto its home land (land_seq: the account's user number),
		// for SoldierUses defences, in place of the one hired there before; its owner earns the gold it cost (its grade's).
		// 404 no such soldier or land, 403 not enough gold.
		JsonData HireSoldier(Account a, JsonData r)
		{
			int seq = Json.Int(r, "hire_soldier_seq"), land = Json.Int(r, "land_seq");
			Json.Int(r, "slot_no");
			if (Json.Int(r, "castle_info_no") != 0 || Json.Int(r, "space_num") != 0) throw new Fail(404);	// a guild castle's space: not the new land's
			KeyValuePair<Account, Account.Soldier> p = GuildSoldiers(a).FirstOrDefault(x => x.Value.Seq == seq);
			if (p.Value == null || land != a.UserNo && !a.Lands.Any(l => l.Seq == land && l.Status == LandHeld)) throw new Fail(404);
			Account.Hero hero = p.Key.Heroes.First(h => h.No == p.Value.HeroNo);
			int gold = SoldierGold[Math.Max(1, Math.Min(SoldierGold.Length, Int(HeroKind(hero.InfoNo)[(int)eHeroInfoDBType.GRADE]))) - 1];
			if (a.Gold < gold) throw new Fail(403);
			a.Gold -= gold;
			p.Key.Gold += gold;
			p.Value.EarnedGold += gold;
			p.Value.UseCount++;
			int landSeq = land == a.UserNo ? 0 : land;
			a.Hired.RemoveAll(x => x.LandSeq == landSeq);
			Account.HiredSoldier hired = new Account.HiredSoldier { Seq = seq, LandSeq = landSeq, OwnerNo = p.Key.UserNo, HeroNo = hero.No, LeftUse = SoldierUses };
			a.Hired.Add(hired);
			return WithMoney(a, Json.Obj("hire_soldier_info", HiredSoldierJson(a, hired)));
		}

		// The soldiers the account hired, as tNewLandHireSoldierInfo reads them (their owners' heroes).
		JsonData HiredJson(Account a)
		{
			a.Hired.RemoveAll(x => x.LeftUse <= 0 || !mByUser.ContainsKey(x.OwnerNo) || !mByUser[x.OwnerNo].Heroes.Any(h => h.No == x.HeroNo));
			return Json.Arr(a.Hired, x => HiredSoldierJson(a, x));
		}

		JsonData HiredSoldierJson(Account a, Account.HiredSoldier x)
		{
			Account owner = mByUser[x.OwnerNo];
			JsonData data = HeroJson(owner, owner.Heroes.First(h => h.No == x.HeroNo));
			data["land_seq"] = x.LandSeq == 0 ? a.UserNo : x.LandSeq;
			data["hire_soldier_seq"] = x.Seq;
			data["is_home_land"] = x.LandSeq == 0 ? 1 : 0;
			data["left_use_cnt"] = x.LeftUse;
			return data;
		}

		#endregion

		#region plunder

		// Another account's home land to plunder (the next after the one offered last): its defenders are its social team.
		// 403 not enough gold for the search, 404 no other account to plunder.
		JsonData PlunderSearch(Account a, JsonData r)
		{
			if (a.Gold < PlunderSearchGold) throw new Fail(403);
			List<Account> targets = mByUser.Values.Where(x => x != a && !x.Withdrawn && x.Parties.Any(p => p.SortNo == 1 && p.HeroNo > 0)).OrderBy(x => x.UserNo).ToList();
			if (targets.Count == 0) throw new Fail(404);
			Account t = targets.FirstOrDefault(x => x.UserNo > a.PlunderTarget) ?? targets[0];
			a.Gold -= PlunderSearchGold;
			a.PlunderTarget = t.UserNo;
			JsonData data = WithMoney(a, HomeLandJson(t));
			JsonData team = PvpParty(t);
			data["priority_left_sec"] = PlunderPickSeconds;
			data["target_user_nickname"] = t.Nick;
			data["target_user_no"] = t.UserNo;
			data["target_user_level"] = t.LordLevel;
			Owner(data, t);
			data["land_list"] = Json.Arr(t.Lands.Where(l => l.Status == LandHeld), l => LandJson(t, l));
			data["posting_mercenary_list"] = team["mercenary_list"];
			data["talent_list"] = team["talent_list"];
			foreach (Account.HiredSoldier x in t.Hired.Where(x => x.LandSeq == 0))	// the soldier hired onto the home land
				foreach (KeyValuePair<string, JsonData> f in HiredSoldierJson(t, x)) data[f.Key] = f.Value;
			return data;
		}

		// The plunder of the target offered, as the client's simulation ended it (battle_result): a win takes the plunder rate
		// (constant newland_plunder_rate, %) of each of the target's stones and its gold, and an axe; either way the home land
		// gains level-up points and the battle is kept for both histories. A plunder past those left costs stars
		// (is_use_star); a buff bought (buy_buff_type 1-3) its gold. 404 no target offered, 403 none left and no stars
		// asked for, or not enough stars or gold.
		JsonData PlunderStart(Account a, JsonData r)
		{
			LandToday(a);
			Account t;
			if (!mByUser.TryGetValue(a.PlunderTarget, out t)) throw new Fail(404);
			bool star = Json.Int(r, "is_use_star") == 1, win = Json.Int(r, "battle_result") == 1;
			int buff = BuffPrice(Json.Int(r, "buy_buff_type"));
			if (a.PlunderLeft <= 0 && (!star || a.Star < PlunderStars) || a.Gold < buff) throw new Fail(403);
			if (a.PlunderLeft > 0) { if (a.PlunderLeft == PlunderMax) a.PlunderFrom = Account.Now; a.PlunderLeft--; }
			else a.Star -= PlunderStars;
			a.Gold -= buff;
			a.PlunderTarget = 0;
			foreach (Account.HiredSoldier x in t.Hired.Where(x => x.LandSeq == 0)) x.LeftUse--;

			LandBattle b = NewLandBattle(a, t, r, win ? 1 : 0);
			b.HomeLand = true;
			b.DefenderTowers = new[] { t.AttackPlus, t.DefensePlus, t.HpPlus };
			b.LandName = t.Nick;
			if (win)
			{
				int rate = Constant("newland_plunder_rate");
				for (int i = 0; i < 4; i++)
				{
					b.Stones[i] = Stones(t, 70001 + i) * rate / 100;
					AddStones(t, 70001 + i, -b.Stones[i]);
					AddStones(a, 70001 + i, b.Stones[i]);
				}
				b.Gold = Math.Min(t.GoldStorage, t.GoldStorage * rate / 100);
				t.GoldStorage -= b.Gold;
				a.GoldStorage = Math.Min(GoldMax(a), a.GoldStorage + b.Gold);
				a.AxCount = Math.Min(AxMax, a.AxCount + 1);
			}
			else
				b.RewardGold = buff + PlunderSearchGold;	// the defender's reward: what the attack cost
			AddLevelUpPoints(a, win ? PlunderWinPoints : PlunderLosePoints);
			return WithMoney(a, Json.Obj("result_type", win ? 1 : 0, "plunder_gold_amount", b.Gold, "plunder_fire_item_amount", b.Stones[0],
				"plunder_water_item_amount", b.Stones[1], "plunder_wood_item_amount", b.Stones[2], "plunder_none_item_amount", b.Stones[3],
				"ax_reward_cnt", a.AxCount, "level_up_point", a.LevelUpPoint, "home_land_level", a.HomeLandLevel));
		}

		// A buff's gold (tNewLandShopInfo: 1 attack, 2 defence, 3 hp; 0 none).
		int BuffPrice(int type)
		{
			string[] names = { "", "newland_buff_price_atk", "newland_buff_price_def", "newland_buff_price_hp" };
			if (type < 0 || type >= names.Length) throw new ParamError("buy_buff_type");
			return type == 0 ? 0 : Constant(names[type]);
		}

		#endregion

		#region occupy

		// The lands other accounts hold, with their owners.
		IEnumerable<KeyValuePair<Account, Account.Land>> OthersLands(Account a)
		{
			return mByUser.Values.Where(x => x != a && !x.Withdrawn)
				.SelectMany(x => x.Lands.Where(l => l.Status == LandHeld).Select(l => new KeyValuePair<Account, Account.Land>(x, l)));
		}

		JsonData PostedOn(Account owner, IEnumerable<Account.Land> lands)
		{
			JsonData list = Json.Empty();
			foreach (JsonData h in PostedJson(owner))
				if (lands.Any(l => l.Seq == (int)h["land_seq"])) list.Add(h);
			return list;
		}

		// The lands other accounts hold within the range searched (10 m a step) of the device's position; each with its owner.
		JsonData OccupyNearSearch(Account a, JsonData r)
		{
			int lon = Json.Int(r, "gps_longitude"), lat = Json.Int(r, "gps_latitude"), range = Json.Int(r, "search_range") * MicroDegreesBy10m;
			List<KeyValuePair<Account, Account.Land>> near = OthersLands(a).Where(p => Math.Abs(p.Value.Lat - lat) <= range && Math.Abs(p.Value.Lon - lon) <= range).ToList();
			JsonData posted = Json.Empty();
			foreach (Account owner in near.Select(p => p.Key).Distinct())
				foreach (JsonData h in PostedOn(owner, near.Where(p => p.Key == owner).Select(p => p.Value))) posted.Add(h);
			return WithMoney(a, Json.Obj("land_list", Json.Arr(near, p => LandJson(p.Key, p.Value)), "posting_mercenary_list", posted, "hire_soldier_list", Json.Empty()));
		}

		// Another account's land offered to the account to occupy (held for it): the land, its owner and the heroes posted on
		// it, as the battle reads them. 404 no such land, 403 the account's own or one under protection.
		JsonData OccupyOffer(Account a, int seq)
		{
			KeyValuePair<Account, Account.Land> p = OthersLands(a).FirstOrDefault(x => x.Value.Seq == seq);
			if (p.Value == null) throw new Fail(a.Lands.Any(l => l.Seq == seq) ? 403 : 404);
			if (p.Value.ProtectUntil > Account.Now) throw new Fail(403);
			a.OccupyTarget = seq;
			JsonData data = WithMoney(a, LandJson(p.Key, p.Value));
			data["land_info"] = LandJson(p.Key, p.Value);
			data["posting_mercenary_list"] = PostedOn(p.Key, new[] { p.Value });
			data["talent_list"] = Json.Empty();
			return data;
		}

		// A land of another account anywhere, for its gold (search_cost_for_occupy_by_gold): one mining the kind of stone searched
		// (search_type: 1 water, 2 fire, 3 wood, 4 dark; else any), the next after the one offered last. 403 not enough gold,
		// 404 no land to offer.
		JsonData OccupyAllSearch(Account a, JsonData r)
		{
			int[] stones = { 0, 70002, 70001, 70003, 70004 };
			int type = Json.Int(r, "search_type");
			if (a.Gold < OccupySearchGold) throw new Fail(403);
			List<Account.Land> lands = OthersLands(a).Select(p => p.Value).Where(l => l.ProtectUntil <= Account.Now).OrderBy(l => l.Seq).ToList();
			if (type > 0 && type < stones.Length && lands.Any(l => l.MiningItem == stones[type])) lands.RemoveAll(l => l.MiningItem != stones[type]);
			if (lands.Count == 0) throw new Fail(404);
			a.Gold -= OccupySearchGold;
			JsonData data = OccupyOffer(a, (lands.FirstOrDefault(l => l.Seq > a.OccupyTarget) ?? lands[0]).Seq);
			data["priority_left_sec"] = PlunderPickSeconds;
			return data;
		}

		// The occupation of the land offered onto a slot of the account's (land_position), as the client's simulation ended it: a
		// win takes the land from its owner, who may take it back for a day; either way the battle is kept for both histories.
		// It costs the land type's gold (land_occupy_cost_list) while the day's occupations last, then stars (is_use_star); a
		// hot land always costs its stars. 404 not the land offered, 403 a slot the home land doesn't open, or not enough gold
		// or stars.
		JsonData OccupyStart(Account a, JsonData r, int seq, int stars)
		{
			LandToday(a);
			KeyValuePair<Account, Account.Land> p = OthersLands(a).FirstOrDefault(x => x.Value.Seq == seq);
			int position = Json.Int(r, "land_position"), buff = BuffPrice(Json.Int(r, "buy_buff_type"));
			bool win = Json.Int(r, "battle_result") == 1;
			if (a.OccupyTarget != seq || p.Value == null) throw new Fail(404);
			if (stars < 0) stars = Constant("newland_occupy_star_cost");
			int gold = buff + (stars == 0 ? LandOccupyGold(p.Value.Type) : 0);
			if (stars == 0 && a.LandOccupies >= LandOccupyMax) throw new Fail(403);
			if (position < 0 || position >= LandSlots(a) || a.Gold < gold || a.Star < stars) throw new Fail(403);
			a.Gold -= gold;
			a.Star -= stars;
			a.LandOccupies++;
			a.OccupyTarget = 0;

			LandBattle b = NewLandBattle(a, p.Key, r, win ? -1 : -2);
			b.DefenderTowers = Enumerable.Range(0, 3).Select(i => p.Value.TowerUntil[i] > Account.Now ? p.Value.Tower[i] : 0).ToArray();
			b.LandName = p.Value.Name;
			b.LandType = p.Value.Type;
			b.LandPosition = p.Value.Position;
			if (win)
			{
				p.Key.LostLands.Add(new Account.LostLand { LandSeq = p.Value.Seq, Position = p.Value.Position, TakerNo = a.UserNo, Until = Account.Now + ReclaimSeconds, Battle = b.Seq });
				MoveLand(p.Key, a, p.Value, position);
			}
			AddLevelUpPoints(a, win ? OccupyWinPoints : OccupyLosePoints);
			return WithMoney(a, Json.Obj("result_type", win ? 1 : 0, "level_up_point", a.LevelUpPoint, "home_land_level", a.HomeLandLevel));
		}

		// A land onto a slot of its new owner (what stood there is let go), without the heroes posted on it.
		static void MoveLand(Account from, Account to, Account.Land land, int position)
		{
			from.Lands.Remove(land);
			to.Lands.RemoveAll(l => l.Position == position && l.Status == LandHeld);
			land.OwnerNo = to.UserNo;
			land.Position = position;
			land.Posted.Clear();
			land.MinedFrom = land.RewardFrom = Account.Now;
			to.Lands.Add(land);
		}

		// A land type's gold to occupy it (land_occupy_cost_list): 1000 a grade.
		static int LandOccupyGold(int type) { return 1000 * type; }

		// The hot lands: the landmark and rare lands (types 2 and 3) that accounts hold, each a stage of its own seq.
		IEnumerable<KeyValuePair<Account, Account.Land>> HotLands()
		{
			return mByUser.Values.Where(x => !x.Withdrawn)
				.SelectMany(x => x.Lands.Where(l => l.Status == LandHeld && (l.Type == (int)NewLandDefine.LandGrade.LANDMARK || l.Type == (int)NewLandDefine.LandGrade.RARE)).Select(l => new KeyValuePair<Account, Account.Land>(x, l)));
		}

		Account.Land HotLand(int stage)
		{
			Account.Land l = HotLands().Select(p => p.Value).FirstOrDefault(x => x.Seq == stage);
			if (l == null) throw new Fail(404);
			return l;
		}

		static JsonData HotLandJson(Account owner, Account.Land l)
		{
			JsonData data = LandJson(owner, l);
			data["land_hot_stage_seq"] = l.Seq;
			data["rank"] = HotLandRank;
			data["accum_star_cnt"] = HotLandStars[HotLandRank];
			data["hp_plus_left_sec"] = data["attack_plus_left_sec"] = data["defense_plus_left_sec"] = 0;
			return data;
		}

		#endregion

		#region reclaim

		// The lands taken from the account that it may still take back (those their takers still hold), as tNewLandReclaimLandInfo.
		JsonData ReclaimLands(Account a)
		{
			a.LostLands.RemoveAll(x => x.Until <= Account.Now || LostLandTaker(x) == null);
			return Json.Arr(a.LostLands, x =>
			{
				Account taker = LostLandTaker(x);
				Account.Land l = taker.Lands.First(y => y.Seq == x.LandSeq);
				return Json.Obj("land_seq", l.Seq, "land_position", x.Position, "land_type", l.Type, "land_name", l.Name, "nick_name", taker.Nick,
					"provocation_message", taker.ProvocationMessage, "mining_gold_cnt_by_min", l.MiningGoldByMin, "mining_item_info_no", l.MiningItem,
					"mining_item_cnt_by_min", l.MiningItemByMin, "reclaim_remain_sec", x.Until - Account.Now);
			});
		}

		Account LostLandTaker(Account.LostLand x)
		{
			Account taker;
			return mByUser.TryGetValue(x.TakerNo, out taker) && taker.Lands.Any(l => l.Seq == x.LandSeq && l.Status == LandHeld) ? taker : null;
		}

		Account.LostLand LostLand(Account a, int seq)
		{
			ReclaimLands(a);
			Account.LostLand x = a.LostLands.FirstOrDefault(y => y.LandSeq == seq);
			if (x == null) throw new Fail(404);
			return x;
		}

		// Who took the land and the team that took it (deflated, base64), as the reclaim's battle reads it.
		JsonData ReclaimEnemyInfo(Account a, JsonData r)
		{
			Account.LostLand x = LostLand(a, Json.Int(r, "land_seq"));
			Account taker = LostLandTaker(x);
			string team = mLandBattles.First(b => b.Seq == x.Battle).AttackerInfo;
			return Json.Obj("priority_left_sec", PlunderPickSeconds, "attacker_user_nickname", taker.Nick, "attacker_level", taker.LordLevel,
				"attacker_guild_icon", taker.Guild == null ? 0 : taker.Guild.Icon, "attacker_guild_name", taker.Guild == null ? "" : taker.Guild.Name,
				"attacker_info", Compress(team));
		}

		// Taking a lost land back onto its slot, as the client's simulation ended it: the day's reclaims are free, then each costs
		// ReclaimCostStep stars more (up to ReclaimCostMax, is_use_star). 404 no such lost land, 403 none free left and no stars
		// asked for, or not enough stars or gold.
		JsonData ReclaimStart(Account a, JsonData r)
		{
			LandToday(a);
			Account.LostLand x = LostLand(a, Json.Int(r, "land_seq"));
			Account taker = LostLandTaker(x);
			bool win = Json.Int(r, "battle_result") == 1, star = Json.Int(r, "is_use_star") == 1;
			int buff = BuffPrice(Json.Int(r, "buy_buff_type"));
			int stars = a.Reclaims < ReclaimMax ? 0 : Math.Min(ReclaimCostMax, (a.Reclaims - ReclaimMax + 1) * ReclaimCostStep);
			if (stars > 0 && (!star || a.Star < stars) || a.Gold < buff) throw new Fail(403);
			a.Star -= stars;
			a.Gold -= buff;
			a.Reclaims++;

			Account.Land land = taker.Lands.First(l => l.Seq == x.LandSeq);
			LandBattle b = NewLandBattle(a, taker, r, win ? -3 : -4);
			b.LandName = land.Name;
			b.LandType = land.Type;
			b.LandPosition = x.Position;
			if (win)
			{
				a.LostLands.Remove(x);
				MoveLand(taker, a, land, x.Position);
			}
			return WithMoney(a, Json.Obj("result_type", win ? 1 : 0, "level_up_point", a.LevelUpPoint, "home_land_level", a.HomeLandLevel,
				"today_reclaim_cnt", a.Reclaims, "max_reclaim_cnt", ReclaimMax, "paid_reclaim_cnt", Math.Max(0, a.Reclaims - ReclaimMax),
				"added_land_reclaim_cost", ReclaimCostStep, "max_land_reclaim_cost", ReclaimCostMax));
		}

		#endregion

		#region event lands

		// The event lands of a kind (event_home_land_info, 16 columns: 1 the event area, 2 the society).
		IEnumerable<string[]> EventLands(int type)
		{
			return Rows("event_home_land_info").Where(f => f.Length == 16 && f[15] != "D" && f[1] == type.ToString());
		}

		// An event land and its defenders: its wave's heroes (wave_info columns 5-12, up to five), the first the leader at the
		// boss's level and strengthen, the others at the normal's.
		JsonData EventLandJson(string[] f)
		{
			string[] wave = Rows("wave_info").FirstOrDefault(w => w.Length == 13 && w[0] == f[10]);
			List<int> heroes = wave == null ? new List<int>() : wave.Skip(5).Select(int.Parse).Where(n => n > 0 && HeroRow(n) != null).Take(LocalDefine.PositionLength).ToList();
			int slot = 0;
			return Json.Obj("event_home_land_info_no", int.Parse(f[0]), "event_type", int.Parse(f[1]), "land_type", int.Parse(f[2]),
				"mat_water_value", int.Parse(f[6]), "mat_fire_value", int.Parse(f[7]), "mat_wood_value", int.Parse(f[8]), "mat_dark_value", int.Parse(f[9]),
				"enemy", Json.Arr(heroes, n => { bool boss = slot == 0; return Json.Obj("mercenary_no", -1 - slot, "mercenary_info_no", n, "slot_no", slot++,
					"is_leader", boss ? 1 : 0, "level", int.Parse(f[boss ? 12 : 11]), "strengthen", int.Parse(f[boss ? 14 : 13])); }));
		}

		// An event land's plunder, as the client's simulation ended it: a win takes its stones (mat_*_value) into the home
		// land's storage. The day's plunders (newland_max_event_plunder_count) are free; 404 no such land, 403 none left.
		JsonData EventPlunderStart(Account a, JsonData r)
		{
			LandToday(a);
			int no = Json.Int(r, "event_home_land_info_no"), buff = BuffPrice(Json.Int(r, "buy_buff_type"));
			string[] f = Rows("event_home_land_info").FirstOrDefault(x => x.Length == 16 && x[15] != "D" && x[0] == no.ToString());
			bool win = Json.Int(r, "battle_result") == 1;
			if (f == null) throw new Fail(404);
			if (a.EventPlunders >= Constant("newland_max_event_plunder_count") || a.Gold < buff) throw new Fail(403);
			a.EventPlunders++;
			a.Gold -= buff;
			int[] stones = new int[4];	// fire, water, wood, none: of the land's water, fire, wood, dark
			if (win)
			{
				stones = new[] { int.Parse(f[7]), int.Parse(f[6]), int.Parse(f[8]), int.Parse(f[9]) };
				for (int i = 0; i < 4; i++) AddStones(a, 70001 + i, stones[i]);
			}
			AddLevelUpPoints(a, win ? PlunderWinPoints : PlunderLosePoints);
			return WithMoney(a, Json.Obj("result_type", win ? 1 : 0, "plunder_gold_amount", 0, "plunder_fire_item_amount", stones[0],
				"plunder_water_item_amount", stones[1], "plunder_wood_item_amount", stones[2], "plunder_none_item_amount", stones[3],
				"ax_reward_cnt", a.AxCount, "level_up_point", a.LevelUpPoint, "home_land_level", a.HomeLandLevel));
		}

		#endregion

		#region history

		// A plunder, occupation or reclaim fought: as the histories of both accounts show it and its replay plays it.
		class LandBattle
		{
			public int Seq, Attacker, Defender, AttackerLevel, DefenderLevel, AttackerLeader, DefenderLeader, Result, PlayDt, LandType, LandPosition = -1,
				Gold, RewardGold, RandomSeed, Buff;
			public int[] Stones = new int[4];	// fire, water, wood, none
			public int[] DefenderTowers = new int[3];	// the defence's attack, defence and hp levels
			public bool HomeLand, RewardTaken;
			public string AttackerNick, DefenderNick, LandName, AttackerInfo, DefenderInfo;

			// The defender's reward of a plunder it beat, until taken (status 0).
			public bool RewardOpen(Account viewer) { return viewer.UserNo == Defender && HomeLand && Result == 0 && !RewardTaken; }

			// The row of cNewLandHistoryData.
			public JsonData Row(Account viewer)
			{
				bool reward = viewer.UserNo == Defender && HomeLand && Result == 0;
				return Json.Obj("land_plunder_history_seq", Seq, "is_home_land", HomeLand ? 1 : 0, "land_name", LandName, "land_type", LandType,
					"land_position", LandPosition, "attacker_user_no", Attacker, "attacker_user_level", AttackerLevel, "attacker_nickname", AttackerNick,
					"attacker_leader_mercenary_info_no", AttackerLeader, "defender_user_no", Defender, "defender_user_level", DefenderLevel,
					"defender_nickname", DefenderNick, "defender_leader_mercenary_info_no", DefenderLeader, "result", Result, "play_dt", PlayDt,
					"reward_honor", 0, "reward_gold", reward ? RewardGold : 0, "status", RewardOpen(viewer) ? 0 : 1,
					"plundered_gold_pieces", Gold, "plundered_fire_item_pieces", Stones[0], "plundered_water_item_pieces", Stones[1],
					"plundered_wood_item_pieces", Stones[2], "plundered_none_item_pieces", Stones[3]);
			}
		}

		readonly List<LandBattle> mLandBattles = new List<LandBattle>();

		// A battle of the account's histories; 404 none of that seq.
		LandBattle LandBattleOf(Account a, int seq)
		{
			LandBattle b = mLandBattles.FirstOrDefault(x => x.Seq == seq && (x.Attacker == a.UserNo || x.Defender == a.UserNo));
			if (b == null) throw new Fail(404);
			return b;
		}

		// A battle of the attacker against the defender's team as the client simulated it (its request's infos and seed).
		LandBattle NewLandBattle(Account a, Account d, JsonData r, int result)
		{
			LandBattle b = new LandBattle { Seq = mLandBattles.Count + 1, Attacker = a.UserNo, AttackerNick = a.Nick, AttackerLevel = a.LordLevel,
				Defender = d.UserNo, DefenderNick = d.Nick, DefenderLevel = d.LordLevel, Result = result, PlayDt = Account.Now,
				AttackerInfo = Json.Str(r, "attacker_info"), DefenderInfo = Json.Str(r, "defender_info"), RandomSeed = Json.Int(r, "random_seed"),
				Buff = Json.Int(r, "buy_buff_type") };
			b.AttackerLeader = LandLeader(b.AttackerInfo);
			b.DefenderLeader = LandLeader(b.DefenderInfo);
			mLandBattles.Add(b);
			return b;
		}

		// The leader's kind of a team as the client sends it (mercenary_list or posting_mercenary_list); 0 without one.
		static int LandLeader(string info)
		{
			JsonData team = JsonMapper.ToObject(info);
			string key = Json.Has(team, "mercenary_list") ? "mercenary_list" : "posting_mercenary_list";
			if (!Json.Has(team, key)) return 0;
			foreach (JsonData h in team[key])
				if (Json.Has(h, "is_leader") && h["is_leader"].IsInt && (int)h["is_leader"] == 1) return (int)h["mercenary_info_no"];
			return 0;
		}

		#endregion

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
			Account.Land land = new Account.Land { Seq = mNextLandSeq++, OwnerNo = a.UserNo, Type = LandType(), Status = LandTemporary, Lon = lon, Lat = lat,
				MiningItem = 70001 + Math.Abs(lon + lat) % 3, MiningItemByMin = 1, MinedFrom = Account.Now, RewardFrom = Account.Now,
				Name = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000}, {1:0.000}", lat / 1e6, lon / 1e6) };
			a.Lands.Add(land);
			JsonData data = WithMoney(a, Json.Obj("land_info", LandJson(a, land)));
			data["land_info"]["near_land_list"] = Json.Arr(NearLands(land, LandNearRange).Take(3), n => Json.Obj("land_name", n.Value.Name,
				"land_type", n.Value.Type, "is_owned", 1, "owner_name", n.Key.Nick));
			return data;
		}

		// A land type drawn by LandTypeRates.
		int LandType()
		{
			int roll = mRandom.Next(LandTypeRates.Sum());
			for (int type = 1; type < LandTypeRates.Length; type++)
				if ((roll -= LandTypeRates[type]) < 0) return type;
			return 1;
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
			if (a.LandDay != Account.Today) { a.LandDay = Account.Today; a.LandSearches = a.LandOccupies = a.Reclaims = a.EventPlunders = 0; }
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
			data["hire_soldier_list"] = HiredJson(a);
			data["reclaim_land_list"] = ReclaimLands(a);
			data["land_occupy_cost_list"] = Json.Arr(new[] { 1, 2, 3, 4 }, t => Json.Obj("land_type", t, "cost", LandOccupyGold(t)));
			data["land_plunder_max_cnt"] = PlunderMax;
			data["land_plunder_left_cnt"] = a.PlunderLeft;
			data["land_plunder_base_dt"] = a.PlunderFrom;
			data["land_plunder_cnt_add_minutes"] = PlunderAddMinutes;
			data["search_cost_for_plunder_by_gold"] = PlunderSearchGold;
			data["plunder_cost_charge"] = PlunderStars;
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
			data["hire_soldier_cost_by_grade"] = Json.Arr(SoldierGold, n => new JsonData(n));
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

		// A land as tNewLandInfo reads it, with its owner (userInfo).
		static JsonData LandJson(Account owner, Account.Land l)
		{
			return Owner(Json.Obj("land_seq", l.Seq, "land_position", l.Position, "land_type", l.Type, "land_name", l.Name, "status", l.Status,
				"owner_no", owner.UserNo, "mining_item_info_no", l.MiningItem, "mining_item_cnt_by_min", l.MiningItemByMin,
				"mining_gold_cnt_by_min", l.MiningGoldByMin, "past_mining_minutes", (Account.Now - l.MinedFrom) / 60,
				"past_reward_seconds", Account.Now - l.RewardFrom, "remain_sec_protection", l.ProtectUntil - Account.Now,
				"attack_plus_level", l.Tower[0], "defense_plus_level", l.Tower[1], "hp_plus_level", l.Tower[2],
				"attack_plus_left_sec", l.TowerUntil[0] - Account.Now, "defense_plus_left_sec", l.TowerUntil[1] - Account.Now, "hp_plus_left_sec", l.TowerUntil[2] - Account.Now,
				"reward_minutes", LandRewardMinutes, "reward_info_no", LandRewardInfo, "is_rename", l.Renamed ? 1 : 0,
				"target_user_nickname", owner.Nick, "target_user_no", owner.UserNo, "target_user_level", owner.LordLevel), owner);
		}

		// An owner's guild (its icon, none 0, and name) and the seconds since it was last seen, as a target's screen reads them
		// (cNewLandTargetBaseInfo).
		static JsonData Owner(JsonData data, Account owner)
		{
			data["target_guild_icon"] = owner.Guild == null ? 0 : owner.Guild.Icon;
			data["target_guild_name"] = owner.Guild == null ? "" : owner.Guild.Name;
			data["last_connect"] = Account.Now - owner.LastConnect;
			return data;
		}

		// The heroes posted on the account's lands, as the team screens save them (land_party_list: five slots a land,
		// land_leader_index, land_seq). 401 a land not the account's.
		void PostLandTeams(Account a, JsonData r)
		{
			JsonData teams = List(r, "land_party_list"), leaders = List(r, "land_leader_index"), seqs = List(r, "land_seq");
			if (leaders.Count != teams.Count || seqs.Count != teams.Count) throw new ParamError("land_seq");
			Dictionary<Account.Land, List<Account.PartySlot>> posted = new Dictionary<Account.Land, List<Account.PartySlot>>();
			for (int t = 0; t < teams.Count; t++)
			{
				Account.Land l = a.Lands.FirstOrDefault(x => x.Seq == (int)seqs[t]);
				if (l == null) throw new Fail(401);
				posted[l] = new List<Account.PartySlot>();
				for (int slot = 0; slot < teams[t].Count; slot++)
				{
					int hero = (int)teams[t][slot];
					if (hero <= 0) continue;
					if (!a.Heroes.Any(h => h.No == hero)) throw new Fail(401);
					posted[l].Add(new Account.PartySlot { SlotNo = slot, HeroNo = hero, IsLeader = (int)leaders[t] == slot ? 1 : 0 });
				}
			}
			foreach (Account.Land l in a.Lands) l.Posted = posted.ContainsKey(l) ? posted[l] : new List<Account.PartySlot>();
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

// The game server's stand-in: the PvE battles' commands (world map, stage battles and their rewards), from the account and the
// stage, wave, hero and reward tables.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		const int HonorItem = 10601, BoostNone = 10, ForceClearStage = 10111, EliteBuysMax = 5;
		const int PerfectClearStars = 10;	// the jewels of a stage's first perfect clear (a setting of the server)
		// The stars an elite stage's extra try costs, by the tries bought before (as tEliteDungeonData.buy_play_cnt_cost shows).
		static readonly int[] EliteTryPrices = { 10, 30, 80, 150, 300 };

		partial void AddBattles()
		{
			On(ServerCmd.FIELD_CLEAR_INFO, FieldClearInfo);
			On(ServerCmd.GET_FIELD_CLEAR_REWARD, FieldClearReward);
			On(ServerCmd.BATTLE_START, BattleStart);
			On(ServerCmd.BATTLE_CONTINUE, BattleContinue);
			On(ServerCmd.BATTLE_COMPLETE, BattleComplete);
			On(ServerCmd.FIELD_FORCE_CLEAR_INFO, (a, r) => Json.Obj("forced_clear_stage_use_cnt", a.ForceClearsToday, "forced_clear_stage_max_cnt", ForceClearMax));
			On(ServerCmd.FIELD_FORCE_CLEAR_USE, ForceClear);
			On(ServerCmd.FIELD_SPECIAL_DATA, SpecialFields);
			On(ServerCmd.FIELD_SPECIAL_VIP_BUY_PLAY_CNT, BuyElitePlay);
			On(ServerCmd.NETHER_WORLD_STATE, (a, r) => Json.Obj("boss_open", 0, "dungeon_open", a.NetherPoint >= NetherLimit ? 1 : 0));
			On(ServerCmd.CLEAR_TICKET_INFO, (a, r) => Tickets(a));
			On(ServerCmd.CLEAR_TICKET_BUY, BuyTicket);
			On(ServerCmd.CLEAR_TICKET_USE, UseTicket);
			On(ServerCmd.GET_EXPLORE_LIST, ExploreList);
			On(ServerCmd.GET_EXPLORE_START, ExploreStart);
			On(ServerCmd.GET_EXPLORE_CLEAR, (a, r) => ExploreEnd(a, r, false));
			On(ServerCmd.GET_EXPLORE_QUICK_CLEAR, (a, r) => ExploreEnd(a, r, true));
			On(ServerCmd.GET_EXPLORE_CANCEL, ExploreCancel);
		}

		#region tables

		// A row of a table by its number (column `key`), with the column count its DBReader reads; null when none.
		string[] Find(string table, int no, int columns, int key = 0)
		{
			return Rows(table).FirstOrDefault(r => r.Length == columns && r[key] == no.ToString());
		}

		static int N(string[] row, int column) { return int.Parse(row[column]); }

		string[] StageRow(int stage_info_no) { return Find("stage_info", stage_info_no, 61); }
		string[] HeroRow(int hero_info_no) { return Find("hero_info", hero_info_no, 70, 1); }
		string[] FieldRow(int field_info_no) { return Find("field_info", field_info_no, 29); }

		// The stages of a field (stage_info column 1).
		IEnumerable<string[]> FieldStages(int field_info_no)
		{
			return Rows("stage_info").Where(r => r.Length == 61 && N(r, 1) == field_info_no);
		}

		#endregion

		// A field's stages as the account has played them, its clear count and its next clear-count reward.
		JsonData FieldClearInfo(Account a, JsonData r)
		{
			int field = Json.Int(r, "field_info_no");
			if (FieldRow(field) == null) throw new Fail(404);
			List<int> stages = FieldStages(field).Select(s => N(s, 0)).Where(n => a.Stages.ContainsKey(n)).ToList();
			JsonData info = FieldCounts(a, field);
			info["field_info_no"] = field;
			info["field_clear_reward"] = FieldReward(field);
			info["stages"] = Json.Arr(stages, n => Json.Obj("stage_info_no", n, "best_star_cnt", a.Stages[n].BestStar, "clear_cnt", a.Stages[n].ClearCount));
			return info;
		}

		// How many times the field's stages were won, and the count its next reward asks: the field's step (field_info column 4)
		// for each reward taken and the next.
		JsonData FieldCounts(Account a, int field)
		{
			string[] row = FieldRow(field);
			int taken;
			a.FieldRewardsTaken.TryGetValue(field, out taken);
			return Json.Obj("field_clear_cnt", FieldStages(field).Sum(s => a.Stages.ContainsKey(N(s, 0)) ? a.Stages[N(s, 0)].ClearCount : 0),
				"field_clear_reward_cnt", row == null ? 0 : N(row, 4) * (taken + 1));
		}

		// A field's clear-count reward (field_info columns 5 and 7: an item and its count); empty when the field gives none.
		JsonData FieldReward(int field)
		{
			string[] row = FieldRow(field);
			if (row == null || N(row, 4) == 0 || N(row, 5) == 0) return Json.Obj();
			return Json.Obj("target_type", 1, "target_info_no", N(row, 5), "target_cnt", N(row, 7));
		}

		// The field's clear-count reward once its clears reach the count. 404 no such field or it gives none, 403 too few clears.
		JsonData FieldClearReward(Account a, JsonData r)
		{
			int field = Json.Int(r, "field_info_no");
			JsonData reward = FieldReward(field);
			if (!Json.Has(reward, "target_type")) throw new Fail(404);
			JsonData counts = FieldCounts(a, field);
			if ((int)counts["field_clear_cnt"] < (int)counts["field_clear_reward_cnt"]) throw new Fail(403);
			int taken;
			a.FieldRewardsTaken.TryGetValue(field, out taken);
			a.FieldRewardsTaken[field] = taken + 1;
			reward["target_no"] = a.AddItem((int)reward["target_info_no"], (int)reward["target_cnt"]).No;
			return Json.Obj("field_clear_reward", reward, "next_field_clear_reward", FieldReward(field));
		}

		// Whether the account may play the stage: its open conditions (stage_info columns 6-11: 1 a stage cleared, 4 stars in the field).
		bool IsOpen(Account a, string[] stage)
		{
			for (int i = 0; i < 3; i++)
			{
				int type = N(stage, 6 + i * 2), value = N(stage, 7 + i * 2);
				if (type == 1 && value != 0 && !a.IsCleared(value)) return false;
				if (type == 4 && FieldStages(N(stage, 1)).Sum(s => a.Stages.ContainsKey(N(s, 0)) ? a.Stages[N(s, 0)].BestStar : 0) < value) return false;
			}
			return true;
		}

		// 404 no such stage, 403 not open yet (the lord's level too low, no plays left today in a daily dungeon or on an elite
		// stage, the nether closed), 405 too little AP, 406 too little gold for the auto-repeat. The daily dungeon's free plays are
		// for today's field. A start of the auto-repeat (is_macro) costs the constant macro_cost in gold.
		JsonData BattleStart(Account a, JsonData r)
		{
			int stage_no = Json.Int(r, "stage_info_no");
			string[] stage = StageRow(stage_no);
			if (stage == null) throw new Fail(404);
			if (!IsOpen(a, stage) || a.LordLevel < N(stage, 14)) throw new Fail(403);
			string[] field = FieldRow(N(stage, 1));
			int field_type = field == null ? Types.FIELD_TYPE_NORMAL : N(field, 3);
			Account.DayPlays plays = a.Plays;
			if (field_type == Types.FIELD_TYPE_DAILY && (plays.DailyPlays >= DailyFieldPlays + plays.DailyBought || plays.DailyPlays < DailyFieldPlays && N(field, 6) != Weekday))
				throw new Fail(403);
			if (IsElite(stage) && EliteLeft(a, stage_no) <= 0) throw new Fail(403);
			if ((field_type == Types.FIELD_TYPE_HELL_1 || field_type == Types.FIELD_TYPE_HELL_2) && a.NetherPoint < NetherLimit) throw new Fail(403);
			a.ChargeAp();
			int ap = N(stage, 15), gold = Json.Has(r, "is_macro") && Json.Int(r, "is_macro") == 1 ? Constant("macro_cost") : 0;
			if (a.Ap < ap) throw new Fail(405);
			if (a.Gold < gold) throw new Fail(406);
			a.Ap -= ap;
			a.Gold -= gold;
			if (IsElite(stage))
			{
				int tries;
				plays.EliteTries.TryGetValue(stage_no, out tries);
				plays.EliteTries[stage_no] = tries + 1;
			}

			Account.Battle b = Draw(a, stage);
			b.Boost = ExpBoost(stage);
			if (Json.Has(r, "party") && r["party"].IsArray)
				foreach (JsonData no in r["party"]) if ((int)no > 0) b.Party.Add((int)no);
			a.CurrentBattle = b;

			int wave_no = 0;
			return Json.Obj("ap", a.Ap, "ap_charge_dt", a.ApChargeDt, "current_gold", a.Gold, "battle_no", b.No, "wave_cnt", b.Waves.Count, "boost", Json.Obj("exp", b.Boost),
				"reward_info", Json.Arr(b.Rewards, x => Json.Obj("wave_no", x.Wave, "type", x.Type, "info_no", x.InfoNo, "cnt", x.Count)),
				"wave", Json.Arr(b.Waves, w => Json.Obj("wave_no", ++wave_no, "monsters", Json.Arr(w, m => Json.Obj("monster_no", m.No,
					"mercenary_info_no", m.InfoNo, "slot", m.Slot, "level", m.Level, "gold", m.Gold)))));
		}

		// A battle of the stage: each wave's monsters (wave_info, at the stage's monster or boss level, with their gold at the field's
		// rate) and the stage's wave rewards drawn for it.
		Account.Battle Draw(Account a, string[] stage)
		{
			string[] field = FieldRow(N(stage, 1));
			Account.Battle b = new Account.Battle { No = a.UserNo + "-" + a.NextBattleNo++, StageInfoNo = N(stage, 0), FieldType = field == null ? 1 : N(field, 3), Boost = BoostNone };
			int type = N(stage, 17), gold_rate = field == null ? 100 : N(field, 21), monster = 1;
			for (int w = 0; w < N(stage, 25) && w < 10; w++)
			{
				string[] wave = Find("wave_info", N(stage, 26 + w), 13);
				List<Account.Monster> monsters = new List<Account.Monster>();
				if (wave != null)
					for (int i = 5; i < 13 && monsters.Count < Math.Min(N(wave, 3), LocalDefine.PositionLength); i++)
					{
						string[] hero = N(wave, i) == 0 ? null : HeroRow(N(wave, i));
						if (hero == null) continue;
						// Boss and secret stages field their monsters at the boss level, but for those marked a plain monster (boss type 1).
						bool boss = (LocalDefine.IsBossStage(type) || LocalDefine.IsSecretStage(type)) && N(hero, 5) != 1;
						monsters.Add(new Account.Monster { No = monster++, InfoNo = N(hero, 1), Slot = monsters.Count, Level = N(stage, boss ? 24 : 23),
							Gold = N(hero, 38) * gold_rate / 100 });
					}
				b.Waves.Add(monsters);
			}
			// Each of the stage's three wave rewards (columns 37-42: reward_info_no and its rate in percent) drops in a random wave.
			for (int i = 0; i < 3; i++)
			{
				int reward = N(stage, 37 + i * 2), rate = N(stage, 38 + i * 2);
				if (reward == 0 || mRandom.Next(100) >= rate) continue;
				string[] item = Pick(Rows("reward_item_info").Where(x => x.Length == 7 && x[6] != "D" && N(x, 1) == reward).ToList());
				if (item != null)
					b.Rewards.Add(new Account.Reward { Wave = mRandom.Next(b.Waves.Count), Type = N(item, 2), InfoNo = N(item, 3), Count = N(item, 5) });
			}
			return b;
		}

		// A won battle's rewards on the account: its drops (items, equipment), the monsters' gold, their exp to the lord, a clear
		// of the stage. Returns the drops with what each became on the account.
		List<KeyValuePair<Account.Reward, int>> Win(Account a, Account.Battle b, string[] stage)
		{
			List<KeyValuePair<Account.Reward, int>> drops = new List<KeyValuePair<Account.Reward, int>>();
			foreach (Account.Reward x in b.Rewards)
			{
				int target = 0;
				if (x.Type == Types.REWARD_TYPE_ITEM) target = a.AddItem(x.InfoNo, x.Count).No;
				else if (x.Type == Types.REWARD_TYPE_EQUIP) target = a.AddEquip(x.InfoNo).No;
				drops.Add(new KeyValuePair<Account.Reward, int>(x, target));
			}
			a.Gold += b.Waves.Sum(w => w.Sum(m => m.Gold));
			a.LordExp += b.Waves.Sum(w => WaveExp(w, stage, b.Boost));
			a.LordLevel = Math.Max(a.LordLevel, LordLevelFor(a, a.LordExp));
			a.Stage(b.StageInfoNo).ClearCount++;
			return drops;
		}

		// A sweep takes one of the stage's monsters into the account, a new hero of its kind (the client shows one for every
		// sweep: cForceClearResult.cRewardMercenaryInfo).
		Account.Hero Catch(Account a, Account.Battle b)
		{
			List<Account.Monster> monsters = b.Waves.SelectMany(w => w).ToList();
			Account.Hero hero = new Account.Hero { No = a.NextHeroNo(), InfoNo = monsters[mRandom.Next(monsters.Count)].InfoNo };
			a.Heroes.Add(hero);
			return hero;
		}

		// One of the rows by their choice rates (column 4); null when there are none.
		string[] Pick(List<string[]> rows)
		{
			int total = rows.Sum(x => N(x, 4)), roll = total > 0 ? mRandom.Next(total) : 0;
			foreach (string[] x in rows)
				if ((roll -= N(x, 4)) < 0) return x;
			return rows.FirstOrDefault();
		}

		// Revives the party of the account's current battle for jewels (by the stage's field type, at the client's prices:
		// Util.GetRevivalCost).
		// 402 when the battle is not the account's current one, 403 too few jewels.
		JsonData BattleContinue(Account a, JsonData r)
		{
			Account.Battle b = a.CurrentBattle;
			if (b == null || b.No != Json.Str(r, "battle_no")) throw new Fail(402);
			int type = b.FieldType, cost = type == Types.FIELD_TYPE_NORMAL || type == Types.FIELD_TYPE_HARD ? 50
				: type == Types.FIELD_TYPE_DAILY || type == Types.FIELD_TYPE_GOLD_DUNGEON || type == Types.FIELD_TYPE_EXP_DUNGEON ? 150
				: type == Types.FIELD_TYPE_ELITE || type == Types.FIELD_TYPE_HERO || type == Types.FIELD_TYPE_EVENT_EX || type == Types.FIELD_TYPE_HELL_1 || type == Types.FIELD_TYPE_HELL_2 ? 200 : 0;
			if (a.Star < cost) throw new Fail(403);
			a.Star -= cost;
			b.Continues++;
			return Json.Obj("star", a.Star);
		}

		// The exp a wave's monsters give (hero_info hunt exp 36 and its rate 37, times the monster's level, the stage's rate 45 and
		// the battle's exp boost in tenths).
		int WaveExp(List<Account.Monster> wave, string[] stage, int boost)
		{
			int exp = 0;
			foreach (Account.Monster m in wave)
			{
				string[] hero = HeroRow(m.InfoNo);
				exp += (int)Math.Floor(N(hero, 36) * m.Level * N(hero, 37) * 0.01 * N(stage, 45) * (boost / 10.0) * 0.01);
			}
			return exp;
		}

		// A stage battle's exp boost in tenths (BoostNone unchanged) while the schedule's exp hot times run (data/schedule.txt, event_type
		// 1): each one's gap from 100 added, for every stage (stage_type 0), its field (1, stage_value) or the stage (2), running as the
		// client's cEventManager reads them: from the start date to the end date's whole day, between the times (hhmmss) on its days
		// (a bit each, Monday 1 ... Sunday 64), in the game's time zone (UTC+9).
		int ExpBoost(string[] stage)
		{
			int now = Account.Now, percent = 100;
			DateTime t = DateTimeOffset.FromUnixTimeSeconds(now + 9 * 3600).UtcDateTime;
			int time = t.Hour * 10000 + t.Minute * 100 + t.Second;
			foreach (JsonData e in mHotTimes)
			{
				int end = (int)e["end_date_unix"], type = (int)e["stage_type"], value = (int)e["stage_value"];
				bool dates = now >= (int)e["start_date_unix"] && (now <= end || (now + 9 * 3600) / 86400 == (end + 1000 + 9 * 3600) / 86400);
				bool hours = time >= (int)e["start_time"] && time <= (int)e["end_time"] && ((int)e["day_of_week"] & 1 << ((int)t.DayOfWeek + 6) % 7) != 0;
				bool stages = type == 0 || (type == 1 && value == N(stage, 1)) || (type == 2 && value == N(stage, 0));
				if ((int)e["event_type"] == 1 && dates && hours && stages)
					percent += (int)e["event_value"] - 100;
			}
			return BoostNone * percent / 100;
		}

		// The lord's level for an exp (exp_per_level_info, at the lord's lord_info rate, column 9).
		int LordLevelFor(Account a, int exp)
		{
			string[] lord = Find("lord_info", a.LordInfoNo, 16);
			return LevelFor(exp, lord == null ? 100 : N(lord, 9));
		}

		// The level an exp reaches at a rate (percent) of exp_per_level_info's steps.
		int LevelFor(int exp, int rate)
		{
			int level = 1;
			foreach (string[] row in Rows("exp_per_level_info").Where(x => x.Length == 2).OrderBy(x => N(x, 0)))
				if (exp >= (int)Math.Floor(N(row, 1) * rate * 0.01)) level = N(row, 0) + 1;
			return level;
		}

		// A won battle gives the account its wave rewards, the monsters' gold, the exp (heroes alive in each wave, the lord), the
		// stage's stars (clear_rank: 3, 2 or 1 by the heroes lost), the first time, the stage's first-clear reward and, the first
		// time at three stars (no hero lost), PerfectClearStars jewels (first_perfect_clear); a won battle outside the nether
		// raises the nether gauge by the stage's AP, up to NetherLimit, where the gate opens (NETHER_WORLD_STATE). A lost one ends
		// the battle. 402 when the battle is not the account's current one.
		JsonData BattleComplete(Account a, JsonData r)
		{
			Account.Battle b = a.CurrentBattle;
			if (b == null || b.No != Json.Str(r, "battle_no")) throw new Fail(402);
			a.CurrentBattle = null;
			string[] stage = StageRow(b.StageInfoNo);
			int field = N(stage, 1);
			JsonData counts = FieldCounts(a, field);
			if (Json.Int(r, "is_win") != 1)
			{
				counts["type"] = 0;
				return counts;
			}

			int rank = Math.Max(1, Math.Min(3, Json.Int(r, "clear_rank")));
			if (b.FieldType == Types.FIELD_TYPE_DAILY) a.Plays.DailyPlays++;
			if (b.FieldType != Types.FIELD_TYPE_HELL_1 && b.FieldType != Types.FIELD_TYPE_HELL_2) a.NetherPoint = Math.Min(NetherLimit, a.NetherPoint + N(stage, 15));
			// The heroes alive in each cleared wave (wave_party_list, by the client's count) share that wave's exp.
			if (Json.Has(r, "wave_party_list") && r["wave_party_list"].IsArray)
				for (int w = 0; w < r["wave_party_list"].Count && w < b.Waves.Count; w++)
				{
					int exp = WaveExp(b.Waves[w], stage, b.Boost);
					foreach (JsonData no in r["wave_party_list"][w])
					{
						Account.Hero hero = a.Heroes.FirstOrDefault(h => h.No == (int)no && b.Party.Contains(h.No));
						if (hero != null) hero.Exp += exp;
					}
				}
			int hunt_gold = b.Waves.Sum(w => w.Sum(m => m.Gold));
			JsonData rewards = Json.Arr(Win(a, b, stage), x => Json.Obj("wave_no", x.Key.Wave, "type", x.Key.Type, "info_no", x.Key.InfoNo,
				"target_no", x.Value, "cnt", x.Key.Count));

			// The first clear gives the stage's first-clear item (columns 19 and 20).
			Account.StageRecord record = a.Stage(b.StageInfoNo);
			bool first = !a.IsCleared(b.StageInfoNo);
			JsonData items = Json.Empty();
			if (first && N(stage, 19) > 0 && N(stage, 20) > 0)
			{
				Account.Item item = a.AddItem(N(stage, 19), N(stage, 20));
				items.Add(Json.Obj("item_no", item.No, "item_info_no", item.InfoNo, "item_cnt", N(stage, 20)));
			}
			if (first) a.ClearedStages.Add(b.StageInfoNo);
			int perfect = rank == 3 && record.BestStar < 3 ? PerfectClearStars : 0;
			a.Star += perfect;
			record.BestStar = Math.Max(record.BestStar, rank);
			Account.Item honor = a.AddItem(HonorItem, 0);

			counts = FieldCounts(a, field);
			return Json.Obj("type", 1, "reward_info", rewards, "clear_rank", rank, "first_perfect_clear", perfect,
				"hero_level", a.LordLevel, "hero_exp", a.LordExp, "hunt_gold", hunt_gold,
				"first_clear_reward", Json.Obj("receive_item_info_list", items, "current_gold", a.Gold, "add_gold", 0, "current_star", a.Star, "add_star", 0,
					"current_ap", a.Ap, "ap_charge_dt", a.ApChargeDt, "add_ap", 0, "max_ap", Account.ApMax, "current_honor", honor.Count, "add_honor", 0,
					"honor_item_no", honor.No, "search_bonus_item_info_no", 0, "search_bonus_item_cnt", 0),
				"field_clear_cnt", counts["field_clear_cnt"], "field_clear_reward_cnt", counts["field_clear_reward_cnt"]);
		}

		// Sweeps a stage use_cnt times, each a won battle without the fight (Win), for the stage's AP each. Only a stage won at
		// three stars, once the Riverlands secret stage is cleared (as Util.IsForceClearEnable asks), and not a daily stage.
		// 404 no such stage, 403 not allowed, 405 too few sweeps left today, 406 too little AP.
		JsonData ForceClear(Account a, JsonData r)
		{
			string[] stage = StageRow(Json.Int(r, "stage_info_no"));
			int count = Json.Int(r, "use_cnt");
			if (stage == null) throw new Fail(404);
			if (count < 1 || !a.IsCleared(ForceClearStage) || a.Stage(N(stage, 0)).BestStar < 3 || N(stage, 17) == Types._dSTAGE_TYPE_ELITE_NORMAL || N(stage, 17) == Types._dSTAGE_TYPE_DAILY) throw new Fail(403);
			if (a.ForceClearsToday + count > ForceClearMax) throw new Fail(405);
			a.ChargeAp();
			if (a.Ap < N(stage, 15) * count) throw new Fail(406);
			a.ForceClearUsed = a.ForceClearsToday + count;
			a.ForceClearDay = Account.Today;
			a.Ap -= N(stage, 15) * count;

			JsonData runs = Json.Empty();
			for (int i = 0; i < count; i++)
			{
				Account.Battle b = Draw(a, stage);
				List<KeyValuePair<Account.Reward, int>> drops = Win(a, b, stage);
				Account.Hero caught = Catch(a, b);
				runs.Add(Json.Obj("reward_info", Json.Arr(drops, x => Json.Obj("wave_no", x.Key.Wave, "target_type", x.Key.Type, "target_info_no", x.Key.InfoNo,
						"target_no", x.Value, "target_cnt", x.Key.Count)),
					"first_card_info", Json.Obj("mercenary_info_no", 0, "gold", 0),
					"reward_mercenary_info", Json.Obj("mercenary_info_no", caught.InfoNo, "mercenary_no", caught.No),
					"hero_level", a.LordLevel, "hero_exp", a.LordExp, "hunt_gold", b.Waves.Sum(w => w.Sum(m => m.Gold)),
					"hunt_exp", b.Waves.Sum(w => WaveExp(w, stage, b.Boost)), "add_red_ball", 0));
			}
			Account.Item honor = a.AddItem(HonorItem, 0);
			JsonData counts = FieldCounts(a, N(stage, 1));
			return Json.Obj("forced_clear_stage_use_cnt", a.ForceClearsToday, "forced_clear_stage_max_cnt", ForceClearMax, "stage_reward_list", runs,
				"current_gold", a.Gold, "current_ap", a.Ap, "ap_charge_dt", a.ApChargeDt, "max_ap", Account.ApMax, "current_honor", honor.Count,
				"honor_item_no", honor.No, "current_red_ball_no", 0, "current_red_ball", 0, "hero_level", a.LordLevel, "hero_exp", a.LordExp,
				"field_clear_cnt", counts["field_clear_cnt"], "field_clear_reward_cnt", counts["field_clear_reward_cnt"]);
		}

		#region special fields

		// Today's weekday as the daily fields number it (field_info column 6): Monday 1 ... Sunday 7, in the game's time zone
		// (UTC+9, as cTime.ToDateTime reads the clock).
		static int Weekday { get { int d = (int)DateTimeOffset.FromUnixTimeSeconds(Account.Now + 9 * 3600).DayOfWeek; return d == 0 ? 7 : d; } }

		static bool IsElite(string[] stage) { return LocalDefine.IsEliteStage(N(stage, 17)); }

		// The special fields open today (the day's daily dungeon, every elite, event and hero field), today's daily plays, and each
		// elite stage's tries.
		JsonData SpecialFields(Account a, JsonData r)
		{
			Account.DayPlays p = a.Plays;
			IEnumerable<string[]> fields = Rows("field_info").Where(f => f.Length == 29 && f[22] != "D"
				&& (N(f, 3) == Types.FIELD_TYPE_DAILY ? N(f, 6) == Weekday
					: N(f, 3) == Types.FIELD_TYPE_EVENT || N(f, 3) == Types.FIELD_TYPE_ELITE || N(f, 3) == Types.FIELD_TYPE_EVENT_EX || N(f, 3) == Types.FIELD_TYPE_HERO));
			return Json.Obj("fields", Json.Arr(fields, f => Json.Obj("field_info_no", N(f, 0), "field_type", N(f, 3), "name", f[2], "field_icon", f[17],
					"capture_rate", 0, "hunt_exp_rate", 0, "gold_rate", 0)),
				"max_day_field_play_cnt", DailyFieldPlays, "use_day_field_play_cnt", p.DailyPlays, "max_day_field_vip_play_cnt", 0,
				"add_day_field_vip_play_cnt", p.DailyBought,
				"elite_dungeon", Json.Arr(Rows("stage_info").Where(x => x.Length == 61 && IsElite(x)), x => EliteTries(a, N(x, 0))),
				"gold_dungeon", Json.Obj("max_try_cnt", DungeonPlays, "try_cnt", 0, "vip_add_cnt", 0),
				"exp_dungeon", Json.Obj("max_try_cnt", DungeonPlays, "try_cnt", 0, "vip_add_cnt", 0));
		}

		JsonData EliteTries(Account a, int stage_info_no)
		{
			int tries, bought;
			a.Plays.EliteTries.TryGetValue(stage_info_no, out tries);
			a.Plays.EliteBought.TryGetValue(stage_info_no, out bought);
			return Json.Obj("stage_info_no", stage_info_no, "max_try_cnt", DungeonPlays, "try_cnt", tries, "vip_add_cnt", bought);
		}

		int EliteLeft(Account a, int stage_info_no)
		{
			JsonData t = EliteTries(a, stage_info_no);
			return (int)t["max_try_cnt"] + (int)t["vip_add_cnt"] - (int)t["try_cnt"];
		}

		// Buys an elite stage one more try today, for stars (EliteTryPrices), at most EliteBuysMax over all elite stages; the daily
		// dungeon sells none (no VIP plays). 404 no such elite stage, 403 none to buy (tries left or all bought), 405 too few stars.
		JsonData BuyElitePlay(Account a, JsonData r)
		{
			string[] stage = StageRow(Json.Int(r, "stage_info_no"));
			if (stage == null || !IsElite(stage)) throw new Fail(404);
			int no = N(stage, 0), bought;
			a.Plays.EliteBought.TryGetValue(no, out bought);
			if (EliteLeft(a, no) > 0 || a.Plays.EliteBought.Values.Sum() >= EliteBuysMax) throw new Fail(403);
			if (a.Star < EliteTryPrices[bought]) throw new Fail(405);
			a.Star -= EliteTryPrices[bought];
			a.Plays.EliteBought[no] = bought + 1;
			JsonData t = EliteTries(a, no);
			// field_type names the elite stage (cSpecialFieldInfo.BuildWithType).
			return Json.Obj("current_star", a.Star, "field_type", no, "max_play_cnt", t["max_try_cnt"], "use_play_cnt", t["try_cnt"], "add_vip_play_cnt", t["vip_add_cnt"]);
		}

		// Today's clear tickets: the free ones used and those bought.
		JsonData Tickets(Account a)
		{
			return Json.Obj("today_use_cnt", a.Plays.TicketsUsed, "add_cnt", a.Plays.TicketsBought, "max_free_use_cnt", ClearTicketsFree, "max_add_cnt", ClearTicketsBuy);
		}

		// One more clear ticket today for stars (constant clear_ticket_buy_real_cost). 403 all bought, 405 too few stars.
		JsonData BuyTicket(Account a, JsonData r)
		{
			int cost = Constant("clear_ticket_buy_real_cost");
			if (a.Plays.TicketsBought >= ClearTicketsBuy) throw new Fail(403);
			if (a.Star < cost) throw new Fail(405);
			a.Star -= cost;
			a.Plays.TicketsBought++;
			JsonData reply = Tickets(a);
			reply["current_star"] = a.Star;
			return reply;
		}

		// Clears an elite stage won at three stars with a ticket, for one of its tries: a won battle without the fight (Win). The
		// client names the tries and tickets it counted: 420 when the tries, 421 when the tickets differ from the account's.
		// 404 no such elite stage, 403 fewer than three stars, no try or no ticket left.
		JsonData UseTicket(Account a, JsonData r)
		{
			string[] stage = StageRow(Json.Int(r, "stage_info_no"));
			if (stage == null || !IsElite(stage)) throw new Fail(404);
			int no = N(stage, 0), tries;
			a.Plays.EliteTries.TryGetValue(no, out tries);
			if (Json.Int(r, "try_cnt") != tries) throw new Fail(420);
			if (Json.Int(r, "use_cnt") != a.Plays.TicketsUsed) throw new Fail(421);
			if (a.Stage(no).BestStar < 3 || EliteLeft(a, no) <= 0 || a.Plays.TicketsUsed >= ClearTicketsFree + a.Plays.TicketsBought) throw new Fail(403);
			a.Plays.TicketsUsed++;
			a.Plays.EliteTries[no] = tries + 1;
			Account.Battle b = Draw(a, stage);
			List<KeyValuePair<Account.Reward, int>> drops = Win(a, b, stage);
			return Json.Obj("current_gold", a.Gold, "hero_exp", a.LordExp, "hero_level", a.LordLevel, "hunt_gold", b.Waves.Sum(w => w.Sum(m => m.Gold)),
				"reward_info", Json.Arr(drops, x => Json.Obj("type", x.Key.Type, "target_no", x.Value, "info_no", x.Key.InfoNo, "cnt", x.Key.Count)),
				"first_clear_reward_info", Json.Obj("target_type", 0, "target_no", 0, "target_info_no", 0, "target_cnt", 0));
		}

		#endregion

		#region explore

		// The explore_info row of a number (19 columns, status "A" in column 15).
		string[] ExploreRow(int no)
		{
			string[] row = Find("explore_info", no, 19);
			return row != null && row[15] == "A" ? row : null;
		}

		int ExploreLeft(Account.Expedition e)
		{
			return Math.Max(0, e.Start + N(ExploreRow(e.InfoNo), 5) * 3600 - Account.Now);
		}

		// Today's immediate completions, and how many the account's VIP level gives (vip_bonus_info type 3).
		int QuickExplores(Account a) { return a.QuickExploreDay == Account.Today ? a.QuickExplores : 0; }

		int QuickExploreMax(Account a)
		{
			string[] bonus = Rows("vip_bonus_info").Where(x => x.Length == 4 && N(x, 0) == 3 && N(x, 1) <= a.VipLevel).OrderBy(x => N(x, 1)).LastOrDefault();
			return bonus == null ? 0 : N(bonus, 3);
		}

		JsonData ExploreList(Account a, JsonData r)
		{
			return Json.Obj("local_search_list", Json.Arr(a.Expeditions, e => Json.Obj("local_search_info_no", e.InfoNo, "local_search_no", e.No,
					"search_mercenary_no_1", e.HeroNo, "search_left_time", ExploreLeft(e))),
				"max_immediately_complete_cnt", QuickExploreMax(a), "today_immediately_complete_cnt", QuickExplores(a));
		}

		// Sends a hero (the first of mercenary_no_list) on the row's expedition for its cost (column 6: 3 gold, else stars; column 7).
		// 404 no such row or hero, 403 the region or the hero already away, 405 too little gold or stars.
		JsonData ExploreStart(Account a, JsonData r)
		{
			string[] row = ExploreRow(Json.Int(r, "search_info_no"));
			if (row == null || !Json.Has(r, "mercenary_no_list") || !r["mercenary_no_list"].IsArray || r["mercenary_no_list"].Count == 0) throw new Fail(404);
			int hero_no = (int)r["mercenary_no_list"][0], cost = N(row, 7);
			if (!a.Heroes.Any(h => h.No == hero_no)) throw new Fail(404);
			if (a.Expeditions.Any(e => e.Region == N(row, 1) || e.HeroNo == hero_no)) throw new Fail(403);
			bool gold = N(row, 6) == Types._dEXPLORE_COST_TYPE_GOLD;
			if ((gold ? a.Gold : a.Star) < cost) throw new Fail(405);
			if (gold) a.Gold -= cost; else a.Star -= cost;
			Account.Expedition x = new Account.Expedition { No = a.NextExpeditionNo++, InfoNo = N(row, 0), Region = N(row, 1), HeroNo = hero_no, Start = Account.Now };
			a.Expeditions.Add(x);
			return Json.Obj("gold", a.Gold, "star", gold ? -1 : a.Star, "local_search_no", x.No);
		}

		// Ends an expedition for its reward (columns 8-10: an item, equipment or hero, and a count) and the hero's exp (column 11 an
		// hour); once its hours are over, or at once for stars (a tenth of its minutes left, as cExploreInfo shows) while today's
		// immediate completions last. 404 no such expedition, 403 not over yet or none left today, 405 too few stars.
		JsonData ExploreEnd(Account a, JsonData r, bool quick)
		{
			Account.Expedition x = a.Expeditions.FirstOrDefault(e => e.No == Json.Int(r, "local_search_no"));
			if (x == null) throw new Fail(404);
			int left = ExploreLeft(x), cost = (left / 60 + 9) / 10;
			if (!quick && left > 0 || quick && QuickExplores(a) >= QuickExploreMax(a)) throw new Fail(403);
			if (quick && a.Star < cost) throw new Fail(405);
			if (quick)
			{
				a.Star -= cost;
				a.QuickExplores = QuickExplores(a) + 1;
				a.QuickExploreDay = Account.Today;
			}
			a.Expeditions.Remove(x);
			string[] row = ExploreRow(x.InfoNo);
			int type = N(row, 8), info = N(row, 9), count = N(row, 10), target = 0;
			if (type == Types.REWARD_TYPE_ITEM) target = a.AddItem(info, count).No;
			else if (type == Types.REWARD_TYPE_EQUIP) target = a.AddEquip(info).No;
			else if (type == Types.REWARD_TYPE_HERO) { Account.Hero caught = new Account.Hero { No = a.NextHeroNo(), InfoNo = info }; a.Heroes.Add(caught); target = caught.No; }
			Account.Hero hero = a.Heroes.FirstOrDefault(h => h.No == x.HeroNo);
			JsonData added = Json.Empty();
			if (hero != null)
			{
				hero.Exp += N(row, 11) * N(row, 5);
				string[] form = HeroRow(hero.InfoNo);
				added.Add(Json.Obj("mercenary_no", hero.No, "mercenary_level", LevelFor(hero.Exp, form == null ? 100 : N(form, 34)), "mercenary_exp", hero.Exp));
			}
			Account.Item honor = a.AddItem(HonorItem, 0);
			return Json.Obj("reward_data", Json.Arr(new[] { type }, t => Json.Obj("target_type", t, "target_no", target, "target_info_no", info, "target_cnt", count)),
				"added_exp_mercenary_list", added, "search_mercenary_list", Json.Arr(new[] { x.HeroNo }, n => new JsonData(n)),
				"add_gold", 0, "current_gold", a.Gold, "current_star", a.Star, "add_ap", 0, "current_ap", a.Ap, "add_honor", 0,
				"current_honor", honor.Count, "honor_item_no", honor.No);
		}

		// Calls an expedition back with no reward (its cost is not given back). 404 no such expedition.
		JsonData ExploreCancel(Account a, JsonData r)
		{
			Account.Expedition x = a.Expeditions.FirstOrDefault(e => e.No == Json.Int(r, "local_search_no"));
			if (x == null) throw new Fail(404);
			a.Expeditions.Remove(x);
			return Json.Obj("search_mercenary_no_list", Json.Arr(new[] { x.HeroNo }, n => new JsonData(n)));
		}

		#endregion
	}
}

// The game server's stand-in: the colosseum (ranks, enemy lists from the other accounts, matches and their history),
// the friendly match, and the infinite tower (ordeal and challenge).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		// Server settings a real server would take from its own tables.
		const int PvpEnemyCount = 3, PvpRestartSeconds = 600, PvpRestartSecondsByStar = 180, PvpPaidCost = 50, PvpTopCount = 100,
			OrdealResetStars = 5000, OrdealMaxResets = 1, ChallengeFloors = 5, ChallengeMaxResets = 1,
			VipColosseumPlays = 7;	// vip_bonus_info's vip_type of the colosseum plays a VIP level adds for stars

		// The colosseum battles fought (newest last), as the history and the replays read them.
		readonly List<JsonData> mPvpHistory = new List<JsonData>();

		partial void AddPvp()
		{
			On(ServerCmd.CLS_INFO, ColosseumInfo);
			On(ServerCmd.CLS_NEW_GET_ENEMY_LIST, ColosseumEnemies);
			On(ServerCmd.CLS_NEW_START, ColosseumStart);
			On(ServerCmd.CLS_TOP_RANKING, (a, r) => Json.Obj("next_change_ranking_left_sec", 0,
				"rank_list", Json.Arr(Ranked().Take(PvpTopCount), RankRow)));
			On(ServerCmd.CLS_RESTART_TIME_CLEAR, ColosseumRestartClear);
			On(ServerCmd.BATTLE_HISTORY, BattleHistory);
			On(ServerCmd.FRIENDLY_MATCH, FriendlyMatch);
			On(ServerCmd.EVENT_PVP_GET_LIST, (a, r) => Json.Obj("event_pvp_list", Json.Arr(EventRows().Where(f => int.Parse(f[4]) > Account.Now), EventRow)));
			On(ServerCmd.EVENT_PVP_GET_ALL_PARTY_LIST, (a, r) => Json.Obj("party_list", Json.Arr(a.EventParties.SelectMany(e => e.Value.Select(p => new { Seq = e.Key, Slot = p })),
				x => Json.Obj("event_pvp_seq", x.Seq, "slot_no", x.Slot.SlotNo, "is_leader", x.Slot.IsLeader, "mercenary_no", x.Slot.HeroNo))));
			On(ServerCmd.EVENT_PVP_JOIN, EventJoin);
			On(ServerCmd.EVENT_PVP_SET_PARTY, EventSetParty);
			On(ServerCmd.EVENT_PVP_GET_INFO, EventInfo);
			On(ServerCmd.EVENT_PVP_GET_RANK, EventRanking);
			On(ServerCmd.EVENT_PVP_ENEMY_LIST_WITH_REPLAY, EventEnemies);
			On(ServerCmd.EVENT_PVP_BATTLE_START_WITH_REPLAY, EventStart);
			On(ServerCmd.INFINITE_ORDEAL_INFO, (a, r) => OrdealInfo(a));
			On(ServerCmd.INFINITE_ORDEAL_START, OrdealStart);
			On(ServerCmd.INFINITE_ORDEAL_END, OrdealEnd);
			On(ServerCmd.INFINITE_ORDEAL_RESET, OrdealReset);
			On(ServerCmd.INFINITE_CHALLENGE_INFO, (a, r) => ChallengeInfo(a));
			On(ServerCmd.INFINITE_CHALLENGE_START, ChallengeStart);
			On(ServerCmd.INFINITE_CHALLENGE_END, ChallengeEnd);
			On(ServerCmd.INFINITE_CHALLENGE_RESET, ChallengeReset);
		}

		#region colosseum

		// The accounts with a colosseum rank, best first.
		IEnumerable<Account> Ranked()
		{
			return mByUser.Values.Where(x => x.PvpRank > 0 && !x.Withdrawn).OrderBy(x => x.PvpRank);
		}

		void PvpToday(Account a)
		{
			if (a.PvpPlayDay == Account.Today) return;
			a.PvpPlayDay = Account.Today;
			a.PvpPlays = a.PvpPaidPlays = 0;
		}

		// The colosseum plays a day the account's VIP level adds, each for PvpPaidCost stars once the free ones are used
		// (vip_bonus_info: the row of the highest level not above the account's).
		int VipPlays(Account a)
		{
			string[] bonus = Rows("vip_bonus_info").Where(x => x.Length == 4 && N(x, 0) == VipColosseumPlays && N(x, 1) <= a.VipLevel).OrderBy(x => N(x, 1)).LastOrDefault();
			return bonus == null ? 0 : N(bonus, 3);
		}

		// An account enters the colosseum's ranking at its bottom the first time it asks its record (the title's sync does).
		JsonData ColosseumInfo(Account a, JsonData r)
		{
			if (a.PvpRank == 0) a.PvpRank = Ranked().Select(x => x.PvpRank).DefaultIfEmpty(0).Max() + 1;
			PvpToday(a);
			return Json.Obj("rank", a.PvpRank, "win", a.PvpWin, "lose", a.PvpLose, "winning_streak", a.PvpStreak,
				"pvp_today_left_second", 86400 - Account.Now % 86400, "pvp_restart_left_second", Math.Max(0, a.PvpRestartAt - Account.Now),
				"max_play_cnt", ColosseumPlays, "use_play_cnt", a.PvpPlays, "max_vip_play_cnt", VipPlays(a), "add_vip_play_cnt", a.PvpPaidPlays,
				"paid_play_cost", PvpPaidCost);
		}

		// The ranked accounts with a colosseum party nearest above the player (then below), weakest first as region 0, 1, 2.
		JsonData ColosseumEnemies(Account a, JsonData r)
		{
			if (a.PvpRank == 0) throw new Fail(404);
			List<Account> others = Ranked().Where(x => x != a && x.Parties.Any(p => p.SortNo == 1 && p.HeroNo > 0)).ToList();
			List<Account> picked = others.Where(x => x.PvpRank < a.PvpRank).OrderByDescending(x => x.PvpRank).Take(PvpEnemyCount)
				.Concat(others.Where(x => x.PvpRank > a.PvpRank).OrderBy(x => x.PvpRank)).Take(PvpEnemyCount)
				.OrderByDescending(x => x.PvpRank).ToList();
			a.PvpEnemies = picked.Select(x => x.UserNo).ToList();
			return Json.Obj("enemy_list", Json.Arr(Enumerable.Range(0, picked.Count), i =>
			{
				JsonData enemy = PvpParty(picked[i]);
				enemy["region"] = i;
				enemy["user_no"] = picked[i].UserNo;
				enemy["level"] = picked[i].LordLevel;
				enemy["nickname"] = picked[i].Nick;
				enemy["rank"] = picked[i].PvpRank;
				return enemy;
			}));
		}

		// The match the client's hidden simulation decided: the winner against a better rank takes it, the loser gets the other's.
		// Past the free plays, a play the VIP level adds for PvpPaidCost stars (is_paid_star).
		// 403 no play left today (or not enough stars), 405 the restart time has not passed, 404 the defender is not of the last
		// enemy list.
		JsonData ColosseumStart(Account a, JsonData r)
		{
			PvpToday(a);
			int defenderRank = Json.Int(r, "defender_rank"), result = Json.Int(r, "battle_result"), seed = Json.Int(r, "random_seed");
			string attackerInfo = Json.Str(r, "attacker_info"), defenderInfo = Json.Str(r, "defender_info");
			bool paid = Json.Int(r, "is_paid_star") == 1;
			if (a.PvpPlays >= ColosseumPlays && (!paid || a.PvpPaidPlays >= VipPlays(a) || a.Star < PvpPaidCost)) throw new Fail(403);
			if (a.PvpRestartAt > Account.Now) throw new Fail(405);
			Account d = mByUser.Values.FirstOrDefault(x => a.PvpEnemies.Contains(x.UserNo) && x.PvpRank == defenderRank);
			if (d == null) throw new Fail(404);
			int stars = a.PvpPlays >= ColosseumPlays ? PvpPaidCost : 0;
			if (stars > 0) { a.PvpPaidPlays++; a.Star -= stars; }
			else a.PvpPlays++;
			a.PvpRestartAt = Account.Now + PvpRestartSeconds;
			int oldRank = a.PvpRank;
			if (result == 1)
			{
				a.PvpWin++;
				a.PvpStreak++;
				if (d.PvpRank < a.PvpRank) { a.PvpRank = d.PvpRank; d.PvpRank = oldRank; }
			}
			else
			{
				a.PvpLose++;
				a.PvpStreak = 0;
			}
			mPvpHistory.Add(History(a, d, seed, attackerInfo, defenderInfo, result));
			return Json.Obj("type", result == 1 ? 1 : 0, "old_rank", oldRank, "new_rank", a.PvpRank, "winning_streak", a.PvpStreak,
				"used_star", stars, "current_star", a.Star);
		}

		// A battle fought (result 1 the attacker won, 2 the defender), as the history and its replay read it: both parties
		// compressed, the seed, and the simulation's version in the compressed sequence.
		JsonData History(Account a, Account d, int seed, string attackerInfo, string defenderInfo, int result)
		{
			return Json.Obj("random_seed", seed, "attacker_replay_info", Compress(attackerInfo), "defender_replay_info", Compress(defenderInfo),
				"attack_user_no", a.UserNo, "attack_user_name", a.Nick, "attack_user_leader_mercenary_info_no", LeaderInfoNo(JsonMapper.ToObject(attackerInfo)),
				"attack_user_level", a.LordLevel, "defense_user_no", d.UserNo, "defense_user_name", d.Nick,
				"defense_user_leader_mercenary_info_no", LeaderInfoNo(JsonMapper.ToObject(defenderInfo)), "defense_user_level", d.LordLevel,
				"play_time_unix_timestamp", Account.Now, "result", result == 1 ? 1 : 2, "pvp_attack_user_rank", a.PvpRank, "pvp_defense_user_rank", d.PvpRank,
				"sequence", Compress(Json.Obj("version", new JsonData(ReplayVersion())).ToJson()));
		}

		// One star a started PvpRestartSecondsByStar seconds of the wait; 403 when the stars are short.
		JsonData ColosseumRestartClear(Account a, JsonData r)
		{
			int left = Math.Max(0, a.PvpRestartAt - Account.Now);
			int cost = (left + PvpRestartSecondsByStar - 1) / PvpRestartSecondsByStar;
			if (a.Star < cost) throw new Fail(403);
			a.Star -= cost;
			a.PvpRestartAt = 0;
			return Json.Obj("star", a.Star);
		}

		JsonData RankRow(Account x)
		{
			return Json.Obj("rank", x.PvpRank, "user_no", x.UserNo, "nickname", x.Nick, "hero_level", x.LordLevel, "leader_mercenary_info_no", PvpLeader(x));
		}

		// The hero kind leading an account's colosseum party; 0 without one.
		static int PvpLeader(Account x)
		{
			Account.PartySlot leader = x.Parties.FirstOrDefault(p => p.SortNo == 1 && p.IsLeader == 1);
			Account.Hero hero = leader == null ? null : x.Heroes.FirstOrDefault(h => h.No == leader.HeroNo);
			return hero == null ? 0 : hero.InfoNo;
		}

		// The colosseum's battles: battle_type 1 those the user attacked, 2 those it defended, 3 both; newest first, by page.
		JsonData BattleHistory(Account a, JsonData r)
		{
			int type = Json.Int(r, "battle_type"), user = Json.Int(r, "user_no"), page = Json.Int(r, "page"), size = Json.Int(r, "page_size");
			IEnumerable<JsonData> list = mPvpHistory.Where(h => !Json.Has(h, "event_pvp_seq")
				&& (((type & 1) != 0 && (int)h["attack_user_no"] == user) || ((type & 2) != 0 && (int)h["defense_user_no"] == user)));
			return Json.Obj("history_list", Json.Arr(list.Reverse().Skip(Math.Max(0, page - 1) * size).Take(size), h => h));
		}

		// A friendly match against another account's colosseum party; 404 no such account, 403 it has no party to fight (its handler
		// shows the error and starts no battle).
		JsonData FriendlyMatch(Account a, JsonData r)
		{
			Account e;
			if (!mByUser.TryGetValue(Json.Int(r, "target_user_no"), out e) || e == a || e.Withdrawn) throw new Fail(404);
			JsonData target = PvpParty(e);
			if (target["mercenary_list"].Count == 0) throw new Fail(403);
			return Json.Obj("target", target);
		}

		// An account's colosseum party (the social group, sort_no 1) as a battle reads it, with the talents of its section.
		JsonData PvpParty(Account e)
		{
			int section;
			e.PartyTalents.TryGetValue(1, out section);
			return BattleTeam(e, e.Parties.Where(p => p.SortNo == 1), e.Talents.Where(t => t.Section == section));
		}

		// The heroes of the slots (of the account's own) and the talents, as the battle's simulation reads a side. Where the
		// practice hero (no account's own) leads the team, the first hero listed leads it, as the enemy list shows a leader.
		JsonData BattleTeam(Account e, IEnumerable<Account.PartySlot> slots, IEnumerable<Account.Talent> talents)
		{
			List<Account.PartySlot> own = slots.Where(p => e.Heroes.Any(h => h.No == p.HeroNo)).ToList();
			bool led = own.Any(p => p.IsLeader == 1);
			return Json.Obj(
				"mercenary_list", Json.Arr(own, p =>
				{
					Account.Hero h = e.Heroes.First(x => x.No == p.HeroNo);
					return Json.Obj("mercenary_no", h.No, "mercenary_info_no", h.InfoNo, "exp", h.Exp, "level", HeroLevel(h), "strengthen", h.Strengthen,
						"limit_break_cnt", h.LimitBreak, "slot_no", p.SlotNo, "is_leader", led ? p.IsLeader : (p == own[0] ? 1 : 0));
				}),
				"talent_list", Json.Arr(talents, t => Json.Obj("talent_info_no", t.InfoNo, "count", t.Count)));
		}

		static int LeaderInfoNo(JsonData party)
		{
			foreach (JsonData h in party["mercenary_list"])
				if ((int)h["is_leader"] == 1) return (int)h["mercenary_info_no"];
			return 0;
		}

		// The battle simulation's version (constant simulate_battle_version, in tenths), as a replay checks it.
		double ReplayVersion() { return Constant("simulate_battle_version") * 0.1; }

		static string Compress(string text)
		{
			return Convert.ToBase64String(NetUtil.CompressSharpZipLib(Encoding.UTF8.GetBytes(text)));
		}

		#endregion

		#region event pvp

		// The server's event table, event_pvp_info (19 columns): event_pvp_seq, name, desc, start and end (unix seconds),
		// min and max lord level, nation, mercenary grade, attribute, type, attack type, three excepted heroes,
		// join cost type (1 gold, 2 star, 3 item), join cost, join cost item, AP a battle.
		List<string[]> EventRows() { return Rows("event_pvp_info").Where(f => f.Length == 19).ToList(); }

		static readonly string[] EventColumns = { "event_pvp_seq", "event_pvp_name", "event_pvp_desc", "event_start_unix_timestamp", "event_end_unix_timestamp",
			"min_user_level", "max_user_level", "nation", "mercenary_grade", "attribute", "type", "attack_type", "except_mercenary_info_no_1",
			"except_mercenary_info_no_2", "except_mercenary_info_no_3", "join_cost_type", "join_cost", "join_cost_item_info_no", "need_ap" };

		static JsonData EventRow(string[] f)
		{
			JsonData row = Json.Obj();
			for (int i = 0; i < EventColumns.Length; i++) row[EventColumns[i]] = i == 1 || i == 2 ? new JsonData(f[i]) : new JsonData(int.Parse(f[i]));
			return row;
		}

		// The event, while it runs (404 none such, 405 not started or ended).
		string[] RunningEvent(int seq)
		{
			string[] f = EventRows().FirstOrDefault(x => int.Parse(x[0]) == seq);
			if (f == null) throw new Fail(404);
			if (int.Parse(f[3]) > Account.Now || int.Parse(f[4]) <= Account.Now) throw new Fail(405);
			return f;
		}

		IEnumerable<Account> EventRanked(int seq)
		{
			return mByUser.Values.Where(x => !x.Withdrawn && x.EventRanks.ContainsKey(seq)).OrderBy(x => x.EventRanks[seq]);
		}

		// The party of a request (party: [event_pvp_seq, slot_no, is_leader, mercenary_no] each), of the account's own heroes.
		static List<Account.PartySlot> EventParty(Account a, JsonData r)
		{
			if (!Json.Has(r, "party") || !r["party"].IsArray) throw new ParamError("party");
			List<Account.PartySlot> party = new List<Account.PartySlot>();
			foreach (JsonData s in r["party"])
			{
				if (!a.Heroes.Any(h => h.No == (int)s[3]) || (int)s[1] < 0 || (int)s[1] >= 5) throw new Fail(ParamErr);
				party.Add(new Account.PartySlot { SlotNo = (int)s[1], IsLeader = (int)s[2], HeroNo = (int)s[3] });
			}
			if (party.Count == 0) throw new Fail(ParamErr);
			return party;
		}

		// Joining pays the event's cost and puts the account at the bottom of its ranking; 403 the lord (level, nation) is
		// outside the event's, or the cost is short; 406 joined already.
		JsonData EventJoin(Account a, JsonData r)
		{
			int seq = Json.Int(r, "event_pvp_seq");
			string[] f = EventRows().FirstOrDefault(x => int.Parse(x[0]) == seq);
			if (f == null || int.Parse(f[4]) <= Account.Now) throw new Fail(404);
			List<Account.PartySlot> party = EventParty(a, r);
			if (a.EventRanks.ContainsKey(seq)) throw new Fail(406);
			int min = int.Parse(f[5]), max = int.Parse(f[6]), costType = int.Parse(f[15]), cost = int.Parse(f[16]), costItem = int.Parse(f[17]);
			int lordBit = a.LordInfoNo == 1000 ? 1 : a.LordInfoNo == 1001 ? 0 : a.LordInfoNo == 1002 ? 2 : -1;		// the lords the event's nation mask allows
			if (a.LordLevel < min || (max > 0 && a.LordLevel > max) || (lordBit >= 0 && (int.Parse(f[7]) >> lordBit & 1) == 0)) throw new Fail(403);
			Account.Item item = a.Items.FirstOrDefault(x => x.InfoNo == costItem);
			if ((costType == CostGold && a.Gold < cost) || (costType == CostStar && a.Star < cost) || (costType == CostItem && (item == null || item.Count < cost))) throw new Fail(403);
			if (costType == CostGold) a.Gold -= cost;
			if (costType == CostStar) a.Star -= cost;
			if (costType == CostItem) a.TakeItem(item, cost);
			a.EventParties[seq] = party;
			a.EventRanks[seq] = EventRanked(seq).Select(x => x.EventRanks[seq]).DefaultIfEmpty(0).Max() + 1;
			return Json.Obj("use_gold", costType == CostGold ? cost : 0, "use_star", costType == CostStar ? cost : 0, "item_no", costType == CostItem ? item.No : 0,
				"item_info_no", costItem, "current_item_cnt", costType == CostItem ? Math.Max(0, item.Count) : 0, "current_gold", a.Gold, "current_star", a.Star);
		}

		// 404 not joined.
		JsonData EventSetParty(Account a, JsonData r)
		{
			int seq = Json.Int(r, "event_pvp_seq");
			if (!a.EventRanks.ContainsKey(seq)) throw new Fail(404);
			a.EventParties[seq] = EventParty(a, r);
			return Json.Obj();
		}

		// The player's rank in the event (0 not joined) and how many joined.
		JsonData EventInfo(Account a, JsonData r)
		{
			int seq = Json.Int(r, "event_pvp_seq"), rank;
			a.EventRanks.TryGetValue(seq, out rank);
			return Json.Obj("my_rank", rank, "join_user_cnt", EventRanked(seq).Count());
		}

		JsonData EventRanking(Account a, JsonData r)
		{
			int seq = Json.Int(r, "event_pvp_seq");
			return Json.Obj("ranking", Json.Arr(EventRanked(seq).Take(PvpTopCount), x => Json.Obj("rank", x.EventRanks[seq], "user_no", x.UserNo,
				"nickname", x.Nick, "level", x.LordLevel, "leader_mercenary_info_no", LeaderInfoNo(EventTeam(x, seq)))));
		}

		// An account's party of the event as a battle reads it.
		JsonData EventTeam(Account e, int seq)
		{
			List<Account.PartySlot> party;
			e.EventParties.TryGetValue(seq, out party);
			return BattleTeam(e, party ?? new List<Account.PartySlot>(), new Account.Talent[0]);
		}

		// The other joined accounts nearest above the player (then below) in the event's ranking; 404 not joined.
		JsonData EventEnemies(Account a, JsonData r)
		{
			int seq = Json.Int(r, "event_pvp_seq"), rank;
			RunningEvent(seq);
			if (!a.EventRanks.TryGetValue(seq, out rank)) throw new Fail(404);
			List<Account> others = EventRanked(seq).Where(x => x != a).ToList();
			List<Account> picked = others.Where(x => x.EventRanks[seq] < rank).Reverse().Take(PvpEnemyCount)
				.Concat(others.Where(x => x.EventRanks[seq] > rank)).Take(PvpEnemyCount).ToList();
			a.EventEnemies = picked.Select(x => x.UserNo).ToList();
			return Json.Obj("enemy_list", Json.Arr(picked, e =>
			{
				JsonData enemy = EventTeam(e, seq);
				enemy["user_no"] = e.UserNo;
				enemy["nickname"] = e.Nick;
				enemy["level"] = e.LordLevel;
				enemy["rank"] = e.EventRanks[seq];
				return enemy;
			}));
		}

		// The battle the client's simulation decided, as in the colosseum: it costs the event's AP; a win over a better rank
		// takes it. 404 not joined or the enemy not of the last list, 403 AP short.
		JsonData EventStart(Account a, JsonData r)
		{
			int seq = Json.Int(r, "event_pvp_seq"), enemyNo = Json.Int(r, "enemy_user_no"), result = Json.Int(r, "battle_result"), seed = Json.Int(r, "random_seed");
			string attackerInfo = Json.Str(r, "attacker_info"), defenderInfo = Json.Str(r, "defender_info");
			string[] f = RunningEvent(seq);
			Account d;
			if (!a.EventRanks.ContainsKey(seq) || !a.EventEnemies.Contains(enemyNo) || !mByUser.TryGetValue(enemyNo, out d) || !d.EventRanks.ContainsKey(seq)) throw new Fail(404);
			int ap = int.Parse(f[18]);
			a.ChargeAp();
			if (a.Ap < ap) throw new Fail(403);
			if (a.Ap >= Account.ApMax) a.ApChargeDt = Account.Now;
			a.Ap -= ap;
			int oldRank = a.EventRanks[seq];
			if (result == 1 && d.EventRanks[seq] < oldRank) { a.EventRanks[seq] = d.EventRanks[seq]; d.EventRanks[seq] = oldRank; }
			JsonData history = History(a, d, seed, attackerInfo, defenderInfo, result);
			history["event_pvp_seq"] = seq;
			history["event_pvp_attack_user_rank"] = a.EventRanks[seq];
			history["event_pvp_defense_user_rank"] = d.EventRanks[seq];
			mPvpHistory.Add(history);
			return Json.Obj("type", result == 1 ? 1 : 0, "old_rank", oldRank, "new_rank", a.EventRanks[seq], "use_ap", ap, "current_ap", a.Ap);
		}

		#endregion

		#region infinite tower

		void TowerToday(Account a)
		{
			if (a.OrdealDay != Account.Today) { a.OrdealDay = Account.Today; a.OrdealResets = 0; a.OrdealBuffs = 0; }
			if (a.ChallengeDay == Account.Today) return;
			a.ChallengeDay = Account.Today;
			a.ChallengeStage = 1;
			a.ChallengeStatus = a.ChallengeBought = a.ChallengeResets = 0;
			a.ChallengeTarget = null;
			a.ChallengeCleared.Clear();
			a.ChallengeParty.Clear();
		}

		// infinite_ordeal rows (12 columns): stage_id, name, no, restriction, count, stage_info_no, two rewards (type, info_no, count).
		List<string[]> OrdealRows() { return Rows("infinite_ordeal").Where(f => f.Length == 12).OrderBy(f => int.Parse(f[0])).ToList(); }

		// infinite_challenge rows (15 columns): stage_id, name, no, start_rank, end_rank, need_ap, three rewards.
		List<string[]> ChallengeRows() { return Rows("infinite_challenge").Where(f => f.Length == 15).OrderBy(f => int.Parse(f[0])).ToList(); }

		// The floor reached, and those of the friends and the guild's members (each on the floor it has reached).
		JsonData OrdealInfo(Account a)
		{
			TowerToday(a);
			List<string[]> rows = OrdealRows();
			IEnumerable<Account> friends = a.Friends.Select(n => { Account f; mByUser.TryGetValue(n, out f); return f; }).Where(f => f != null && !f.Withdrawn);
			IEnumerable<Account> members = a.Guild == null ? new Account[0] : a.Guild.Members.Where(m => m != a);
			Func<Account, JsonData> floor = x => Json.Obj("stage_id", x.OrdealStage, "user_no", x.UserNo, "level", x.LordLevel, "nickname", x.Nick,
				"leader_mercenary_info_no", PvpLeader(x));
			return Json.Obj("current_stage_id", a.OrdealStage, "max_stage_id", rows.Count == 0 ? 0 : int.Parse(rows.Last()[0]),
				"friend_list", Json.Arr(friends, floor), "guild_member_list", Json.Arr(members, floor),
				"today_free_use_buff_cnt", a.OrdealBuffs, "max_free_use_buff_cnt", OrdealFreeBuffs, "reset_cnt", a.OrdealResets);
		}

		// The floor's battle: its stage's AP, a buff (free OrdealFreeBuffs times a day, then gold), the reward chosen (1-based).
		// 404 no such floor (the tower is cleared), 403 AP or gold short, 600 no such reward.
		JsonData OrdealStart(Account a, JsonData r)
		{
			TowerToday(a);
			int buff = Json.Int(r, "server_item_no"), reward = Json.Int(r, "select_reward_no");
			string[] floor = OrdealRows().FirstOrDefault(f => int.Parse(f[0]) == a.OrdealStage);
			if (floor == null) throw new Fail(404);
			if (reward < 1 || reward > 2 || floor[6 + (reward - 1) * 3] == "0") throw new Fail(ParamErr);
			string[] stage = StageRow(int.Parse(floor[5]));
			if (stage == null) throw new Fail(404);
			int ap = int.Parse(stage[15]);
			int gold = buff == 0 || a.OrdealBuffs < OrdealFreeBuffs ? 0 : Constant(new[] { "", "infinite_buff_price_atk", "infinite_buff_price_def", "infinite_buff_price_hp" }[buff]);
			a.ChargeAp();
			if (a.Ap < ap || a.Gold < gold) throw new Fail(403);
			if (a.Ap >= Account.ApMax) a.ApChargeDt = Account.Now;
			a.Ap -= ap;
			a.Gold -= gold;
			if (buff > 0 && gold == 0) a.OrdealBuffs++;
			a.OrdealReward = reward;
			a.OrdealBattle = Guid.NewGuid().ToString("N");
			return Json.Obj("battle_no", a.OrdealBattle, "stage_id", a.OrdealStage, "ap", a.Ap, "ap_charge_dt", a.ApChargeDt, "current_gold", a.Gold,
				"wave_list", Waves(stage));
		}

		// A won floor gives its chosen reward and opens the next floor; 404 not the battle that was started.
		JsonData OrdealEnd(Account a, JsonData r)
		{
			if (a.OrdealBattle == null || a.OrdealBattle != Json.Str(r, "battle_no")) throw new Fail(404);
			int win = Json.Int(r, "is_win");
			a.OrdealBattle = null;
			if (win == 1)
			{
				string[] floor = OrdealRows().First(f => int.Parse(f[0]) == a.OrdealStage);
				int at = 6 + (a.OrdealReward - 1) * 3;
				GiveReward(a, int.Parse(floor[at]), int.Parse(floor[at + 1]), int.Parse(floor[at + 2]));
				a.OrdealStage++;
			}
			return Json.Obj("type", win == 1 ? 1 : 0, "stage_id", a.OrdealStage);
		}

		// Back to the first floor for OrdealResetStars stars, OrdealMaxResets times a day; 403 none left or stars short.
		JsonData OrdealReset(Account a, JsonData r)
		{
			TowerToday(a);
			if (a.OrdealResets >= OrdealMaxResets || a.Star < OrdealResetStars) throw new Fail(403);
			a.Star -= OrdealResetStars;
			a.OrdealResets++;
			a.OrdealStage = 1;
			return Json.Obj("stage_id", a.OrdealStage, "reset_cnt", a.OrdealResets, "current_star", a.Star);
		}

		// today_reset_cnt: the resets left today (the reset button reads it so).
		JsonData ChallengeInfo(Account a)
		{
			TowerToday(a);
			if (a.ChallengeTarget == null && a.ChallengeStatus != 9) a.ChallengeTarget = ChallengeOpponent(a);
			return Json.Obj("current_stage_id", a.ChallengeStage, "max_stage_id", Math.Min(ChallengeFloors, ChallengeRows().Count), "status", a.ChallengeStatus,
				"today_buy_stage_cnt", a.ChallengeBought, "today_reset_cnt", ChallengeMaxResets - a.ChallengeResets,
				"clear_list", Json.Arr(a.ChallengeCleared, c => c), "target", a.ChallengeTarget ?? Json.Obj(),
				"party", Json.Arr(a.ChallengeParty, p => Json.Obj("mercenary_no", p.Key, "hp", p.Value[0], "ap", p.Value[1], "sp", p.Value[2], "bp", p.Value[3])));
		}

		// The floor's opponent: another account whose colosseum rank is in the floor's range (else the nearest), with its
		// colosseum party at full strength (hp -1); an empty party when there is no other account.
		JsonData ChallengeOpponent(Account a)
		{
			string[] floor = ChallengeRows().FirstOrDefault(f => int.Parse(f[0]) == a.ChallengeStage);
			int start = floor == null ? 1 : int.Parse(floor[3]), end = floor == null ? -1 : int.Parse(floor[4]);
			Account e = mByUser.Values.Where(x => x != a && !x.Withdrawn && x.Parties.Any(p => p.SortNo == 1 && p.HeroNo > 0))
				.OrderBy(x => x.PvpRank >= start && (end < 0 || x.PvpRank <= end) ? 0 : 1).ThenBy(x => Math.Abs(x.PvpRank - start)).FirstOrDefault();
			JsonData target = e == null ? Json.Obj("mercenary_list", Json.Empty(), "talent_list", Json.Empty()) : PvpParty(e);
			int leader = 0, leaderNo = 0;
			foreach (JsonData h in target["mercenary_list"])
			{
				h["hp"] = -1;
				if ((int)h["is_leader"] == 1) { leader = (int)h["mercenary_info_no"]; leaderNo = (int)h["mercenary_no"]; }
			}
			target["leader_mercenary_info_no"] = leader;
			target["leader_mercenary_no"] = leaderNo;
			Guild g = e == null ? null : e.Guild;
			target["target_info"] = Json.Obj("user_no", e == null ? 0 : e.UserNo, "level", e == null ? 0 : e.LordLevel, "nick_name", e == null ? "" : e.Nick,
				"guild_name", g == null ? "" : g.Name, "guild_icon", g == null ? 0 : g.Icon);
			return target;
		}

		// 404 no floor to fight (or no opponent), 405 a floor past today's, 403 AP short.
		JsonData ChallengeStart(Account a, JsonData r)
		{
			TowerToday(a);
			int stageId = Json.Int(r, "stage_info_no");
			string[] floor = ChallengeRows().FirstOrDefault(f => int.Parse(f[0]) == a.ChallengeStage);
			if (stageId != a.ChallengeStage || floor == null || a.ChallengeStatus == 7 || a.ChallengeStatus == 9) throw new Fail(404);
			if (a.ChallengeStage > ChallengeFloors + a.ChallengeBought) throw new Fail(405);
			if (a.ChallengeTarget == null) a.ChallengeTarget = ChallengeOpponent(a);
			if (a.ChallengeTarget["mercenary_list"].Count == 0) throw new Fail(404);
			int ap = int.Parse(floor[5]);
			a.ChargeAp();
			if (a.Ap < ap) throw new Fail(403);
			if (a.Ap >= Account.ApMax) a.ApChargeDt = Account.Now;
			a.Ap -= ap;
			a.ChallengeStatus = 1;
			a.ChallengeBattle = Guid.NewGuid().ToString("N");
			return Json.Obj("battle_no", a.ChallengeBattle, "stage_id", a.ChallengeStage, "ap", a.Ap, "ap_charge_dt", a.ApChargeDt, "current_gold", a.Gold);
		}

		// Both parties keep what they have left; a won floor gives its rewards and opens the next floor with a new opponent.
		// 404 not the battle that was started.
		JsonData ChallengeEnd(Account a, JsonData r)
		{
			if (a.ChallengeBattle == null || a.ChallengeBattle != Json.Str(r, "battle_no")) throw new Fail(404);
			int win = Json.Int(r, "is_win");
			a.ChallengeBattle = null;
			foreach (JsonData s in r["user_party"])
				if ((int)s[0] > 0) a.ChallengeParty[(int)s[0]] = new[] { (int)s[1], (int)s[2], (int)s[4], (int)s[3] };
			JsonData rewards = Json.Empty();
			if (win == 1)
			{
				string[] floor = ChallengeRows().First(f => int.Parse(f[0]) == a.ChallengeStage);
				for (int i = 0; i < 3; i++)
				{
					JsonData got = GiveReward(a, int.Parse(floor[6 + i * 3]), int.Parse(floor[7 + i * 3]), int.Parse(floor[8 + i * 3]));
					if (got != null) rewards.Add(got);
				}
				a.ChallengeTarget["stage_id"] = a.ChallengeStage;
				a.ChallengeCleared.Add(a.ChallengeTarget);
				a.ChallengeTarget = null;
				a.ChallengeStage++;
				if (!ChallengeRows().Any(f => int.Parse(f[0]) == a.ChallengeStage)) a.ChallengeStatus = 9;
			}
			else
				foreach (JsonData s in r["enemy_party"])
					foreach (JsonData h in a.ChallengeTarget["mercenary_list"])
						if ((int)s[0] > 0 && (int)h["mercenary_no"] == (int)s[0]) { h["hp"] = (int)s[1]; h["max_hp"] = (int)s[5]; }
			return Json.Obj("type", win == 1 ? 1 : 0, "reward_list", rewards);
		}

		// Today's run starts again from the first floor (ChallengeMaxResets a day); 403 when today's resets are used.
		JsonData ChallengeReset(Account a, JsonData r)
		{
			TowerToday(a);
			if (a.ChallengeResets >= ChallengeMaxResets) throw new Fail(403);
			a.ChallengeResets++;
			a.ChallengeStage = 1;
			a.ChallengeStatus = 0;
			a.ChallengeTarget = null;
			a.ChallengeCleared.Clear();
			a.ChallengeParty.Clear();
			return Json.Obj("today_reset_cnt", ChallengeMaxResets - a.ChallengeResets);
		}

		// A stage's waves (stage_info columns 23 monster level, 25 wave count, 26.. wave numbers) with the monsters of each
		// wave_info row (columns 3 most monsters, 5..12 the monsters), one a slot.
		JsonData Waves(string[] stage)
		{
			List<string[]> waveRows = Rows("wave_info");
			int level = int.Parse(stage[23]), count = int.Parse(stage[25]), monsterNo = 0;
			JsonData waves = Json.Empty();
			for (int w = 0; w < count; w++)
			{
				string[] wave = waveRows.FirstOrDefault(f => f[0] == stage[26 + w]);
				if (wave == null) continue;
				int most = Math.Min(int.Parse(wave[3]), LocalDefine.PositionLength);
				List<int> monsters = wave.Skip(5).Take(8).Select(int.Parse).Where(m => m > 0).Take(most).ToList();
				waves.Add(Json.Obj("wave_no", waves.Count, "monsters", Json.Arr(Enumerable.Range(0, monsters.Count), i => Json.Obj(
					"monster_no", ++monsterNo, "mercenary_info_no", monsters[i], "slot", i, "strengthen", 0, "level", level))));
			}
			return waves;
		}

		#endregion
	}
}

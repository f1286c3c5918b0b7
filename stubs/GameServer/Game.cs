// The game server's stand-in: answers the game protocol's commands from the accounts kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		public const int OK = 200, NoHandler = 300, ParamErr = 600, SessionErr = 700;

		// Server settings a real server would take from its own tables.
		const int BattleItemSlots = 3, FriendSlots = 30, FirstField = 1, PvpMinLevel = 10,
			NetherLimit = 100, DailyFieldPlays = 3, DungeonPlays = 3, ClearTicketsFree = 3, ClearTicketsBuy = 5, ForceClearMax = 3,
			ColosseumPlays = 5, OrdealFreeBuffs = 3, TradeShopChanges = 3, TradeShopChangeStars = 50;

		// A command's error status: the client's handler for that command reads it (and the data, where it reads that too).
		class Fail : Exception { public readonly int Status; public readonly JsonData Data; public Fail(int status, JsonData data = null) { Status = status; Data = data; } }

		readonly string mDataDir;
		readonly Dictionary<int, Func<JsonData, JsonData>> mOpen;				// commands sent before there is a session
		readonly Dictionary<int, Func<Account, JsonData, JsonData>> mCommands;	// commands of a logged-in account
		readonly Dictionary<string, Account> mBySns = new Dictionary<string, Account>();
		readonly Dictionary<int, Account> mByUser = new Dictionary<int, Account>();
		Account mLastWithdrawn;		// refused at login as withdrawn: what CancelUnregister takes back
		int mNextUserNo = 1001;
		readonly Random mRandom = new Random();

		public Game(string dataDir)
		{
			mDataDir = dataDir;
			mOpen = new Dictionary<int, Func<JsonData, JsonData>>
			{
				{ ServerCmd.SERVER_CHECK_FREE_PASS, r => Json.Obj("free_pass", 0) },	// no account is on a free-pass list
				{ ServerCmd.LOGIN_CONTINUE_SNS, ContinueSNS },
				{ ServerCmd.LOGIN_SNS, LoginSNS },
				{ ServerCmd.REGISTER_SNS, RegisterSNS },
				{ ServerCmd.CANCEL_UNREGISTER, CancelUnregister },
			};
			JsonData none = Json.Empty();	// lists of things this server holds none of (events, shops, guilds, raids ...)
			mCommands = new Dictionary<int, Func<Account, JsonData, JsonData>>
			{
				{ ServerCmd.UNREGISTER, (a, r) => { a.Withdrawn = true; a.Session = null; return Json.Obj(); } },
				{ ServerCmd.PING, (a, r) => Json.Obj() },
				{ ServerCmd.GCM_SWITCH, (a, r) => { a.PushOn = Json.Int(r, "is_on") == 1; a.PushKinds = Json.Int(r, "each_push_recv_yn_bit_flag"); return Json.Obj(); } },
				{ ServerCmd.AP_RESTORE, (a, r) => { a.ChargeAp(); return Json.Obj("ap", a.Ap, "ap_charge_dt", a.ApChargeDt); } },
				{ ServerCmd.GET_USERINFO, UserInfo },
				{ ServerCmd.GET_VIP_INFO, (a, r) => Json.Obj("vip_level", a.VipLevel, "total_paid_star", a.TotalPaidStar) },
				{ ServerCmd.GET_LORD_LIST, (a, r) => Json.Obj("heros", Json.Arr(new[] { a }, x => Json.Obj("hero_no", x.LordNo, "hero_info_no", x.LordInfoNo, "level", x.LordLevel, "exp", x.LordExp))) },
				{ ServerCmd.TALENT_LIST, (a, r) => Json.Obj("talent_max_point", a.TalentMaxPoint, "talent_bonus_point", 0, "max_talent_bonus_point", 0,
					"talent_section", Json.Arr(a.Talents, t => Json.Obj("talent_section", t.Section, "talent_info_no", t.InfoNo, "cnt", t.Count))) },
				{ ServerCmd.GET_MERS, (a, r) => Json.Obj("list", Json.Arr(a.Heroes, h => Json.Obj("mercenary_no", h.No, "mercenary_info_no", h.InfoNo, "exp", h.Exp, "status", "A", "equips", EquipsJson(a.EquipsOf(h.No))))) },
				{ ServerCmd.GET_INVENTORY, (a, r) => Json.Obj("list", Json.Arr(a.Items, i => Json.Obj("item_no", i.No, "item_info_no", i.InfoNo, "item_cnt", i.Count))) },
				{ ServerCmd.EQUIP_LIST, (a, r) => Json.Obj("list", Json.Arr(a.Equips, e => Json.Obj("equip_no", e.No, "equip_info_no", e.InfoNo))) },
				{ ServerCmd.FRIEND_LIST, (a, r) => Json.Obj("friends", none) },
				{ ServerCmd.MONBOOK_LIST, (a, r) => Json.Obj(
					"monsters", Json.Arr(a.Heroes.Select(h => h.InfoNo).Distinct(), n => Json.Obj("mercenary_info_no", n)),
					"groups", none,
					"equips", Json.Arr(a.Equips.Select(e => e.InfoNo).Distinct(), n => Json.Obj("equip_info_no", n))) },
				{ ServerCmd.GUILD_MYINFO, (a, r) => Json.Obj("guild_no", 0, "guild_name", "", "guild_icon", 0) },	// in no guild
				{ ServerCmd.GUILD_INFO, (a, r) => { Json.Int(r, "guild_no"); throw new Fail(404); } },			// there are no guilds
				{ ServerCmd.NETHER_WORLD_STATE, (a, r) => Json.Obj("boss_open", 0, "dungeon_open", 0) },
				{ ServerCmd.NETHER_WORLD_VALUE, (a, r) => Json.Obj("now_point", a.NetherPoint, "limit_point", NetherLimit) },
				{ ServerCmd.TUTORIAL_CHECK, (a, r) => Json.Obj("list", Json.Arr(a.Tutorials.OrderBy(n => n), n => Json.Obj("tutorial_no", n))) },
				{ ServerCmd.TUTORIAL_COMPLETE, (a, r) => { int n = Json.Int(r, "tutorial_no"); a.Tutorials.Add(n); return Json.Obj("tutorial_no", n); } },
				{ ServerCmd.GET_ATTENDANCE_BOARD, (a, r) => Json.Obj("attendance_cnt", a.AttendanceCount, "attendance_reward", none) },
				{ ServerCmd.SET_ATTENDANCE, SetAttendance },
				{ ServerCmd.GET_COMMAND_LIST, (a, r) => Json.Obj("command_list", none, "paid_command_list", none) },	// no set saved, none bought
				{ ServerCmd.EXCHANGE_ITEM_LIST, (a, r) => { Json.Int(r, "item_exchange_type"); return Json.Obj("list", none); } },
				{ ServerCmd.FIELD_SPECIAL_DATA, (a, r) => Json.Obj("fields", none, "max_day_field_play_cnt", DailyFieldPlays, "use_day_field_play_cnt", 0,
					"max_day_field_vip_play_cnt", 0, "add_day_field_vip_play_cnt", 0, "elite_dungeon", none,
					"gold_dungeon", Json.Obj("max_try_cnt", DungeonPlays, "try_cnt", 0, "vip_add_cnt", 0),
					"exp_dungeon", Json.Obj("max_try_cnt", DungeonPlays, "try_cnt", 0, "vip_add_cnt", 0)) },
				{ ServerCmd.OPEN_CONTROL_LIST, (a, r) => Json.Obj("list", none) },
				{ ServerCmd.GET_MONTHLY_SHOP_ITEM_LIST, (a, r) => Json.Obj("list", none) },
				{ ServerCmd.GET_SHOP_LIST, (a, r) => { Json.Int(r, "shop_group_no"); return Json.Obj("list", none, "free_try_list", none); } },
				{ ServerCmd.SHOP_LIST, (a, r) => { Json.Int(r, "shop_type"); return Json.Obj("products", none); } },
				{ ServerCmd.GET_MY_MONTHLY_SHOP_INFO, (a, r) => { throw new Fail(401); } },	// no monthly item bought: purchases are never paid
				{ ServerCmd.IS_EVENT_SHOP_OPEN, (a, r) => Json.Obj("is_open", 0) },
				{ ServerCmd.GET_TRADE_SHOP_INFO, (a, r) => { Json.Int(r, "trade_shop_type"); return Json.Obj("next_change_left_sec", 86400 - Account.Now % 86400,
					"need_star_for_forced_change", TradeShopChangeStars, "max_change_cnt", TradeShopChanges, "today_use_change_cnt", 0, "trade_shop_slot_list", none); } },
				{ ServerCmd.CLEAR_TICKET_INFO, (a, r) => Json.Obj("today_use_cnt", 0, "add_cnt", 0, "max_free_use_cnt", ClearTicketsFree, "max_add_cnt", ClearTicketsBuy) },
				{ ServerCmd.FIELD_CLEAR_LIST, (a, r) => Json.Obj("stages", Json.Arr(a.ClearedStages, n => new JsonData(n))) },
				{ ServerCmd.FIELD_FORCE_CLEAR_INFO, (a, r) => Json.Obj("forced_clear_stage_use_cnt", 0, "forced_clear_stage_max_cnt", ForceClearMax) },
				{ ServerCmd.NEWLAND_MY_INFO_SIMPLE, (a, r) => Json.Obj("land_list", none, "posting_mercenary_list", none, "hire_soldier_list", none) },
				{ ServerCmd.NEWLAND_GET_MY_HIRE_SOLDIER_LIST, (a, r) => Json.Obj("hire_soldier_list", none) },
				{ ServerCmd.NEWLAND_GET_HISTORY, (a, r) => { Json.Int(r, "history_type"); return Json.Obj("land_plunder_history_list", none); } },	// no plunder/occupy battles are fought here
				{ ServerCmd.EVENT_PVP_GET_ALL_PARTY_LIST, (a, r) => Json.Obj("party_list", none) },
				{ ServerCmd.CLS_INFO, (a, r) => Json.Obj("rank", 0, "win", 0, "lose", 0, "winning_streak", 0, "max_play_cnt", ColosseumPlays, "use_play_cnt", 0) },
				{ ServerCmd.SET_NOTIFY, (a, r) => { a.Notify.Remove(Json.Int(r, "noti_type")); return Json.Obj(); } },
				{ ServerCmd.GET_ALL_NOTIFY_LIST, (a, r) => Json.Obj("list", Json.Arr(a.Notify, n => Json.Obj("noti_type", n))) },
				{ ServerCmd.GET_NOTIFY, (a, r) => Json.Obj("achieve_info_list", none) },
				{ ServerCmd.GET_SALE_LOCK_LIST, (a, r) => Json.Obj("lock_info", a.SaleLockInfo) },
				{ ServerCmd.SET_SALE_LOCK_LIST, (a, r) => { a.SaleLockInfo = Json.Str(r, "lock_info"); return Json.Obj(); } },
				{ ServerCmd.GET_INVOKED_ITEM_BOOST_LIST, (a, r) => Json.Obj("item_boost_list", none) },
				{ ServerCmd.GET_MY_COSTUME_INFO, (a, r) => Json.Obj("costume_list", none) },
				{ ServerCmd.INFINITE_ORDEAL_INFO, (a, r) => Json.Obj("current_stage_id", 0, "max_stage_id", 0, "friend_list", none, "guild_member_list", none,
					"today_free_use_buff_cnt", 0, "max_free_use_buff_cnt", OrdealFreeBuffs, "reset_cnt", 0) },
				{ ServerCmd.INFINITE_CHALLENGE_INFO, (a, r) => Json.Obj("current_stage_id", 0, "max_stage_id", 0, "status", 0, "today_buy_stage_cnt", 0,
					"today_reset_cnt", 0, "target", Json.Obj(), "party", none) },
				{ ServerCmd.GET_SERVER_NOTICE, (a, r) => Json.Obj() },
				{ ServerCmd.RAID_BOSS_SIMPLE_LIST, (a, r) => { Json.Int(r, "guild_no"); return Json.Obj("guild_boss", 0, "event_boss", 0); } },
			};
			// Each area's commands, from its own file (Game.<Area>.cs); an area's command replaces the plain answer above.
			AddHost();
			AddHeroes();
			AddEquipment();
			AddPvp();
			AddGuilds();
			AddNewLand();
			AddShops();
			AddBattles();
			AddSocial();	// last: it keeps the helper a battle starts with
		}

		partial void AddHost();
		partial void AddHeroes();
		partial void AddEquipment();
		partial void AddPvp();
		partial void AddGuilds();
		partial void AddNewLand();
		partial void AddShops();
		partial void AddSocial();
		partial void AddBattles();

		// Registers (or replaces) a logged-in account's command.
		void On(int cmd, Func<Account, JsonData, JsonData> command) { mCommands[cmd] = command; }

		// What a test's own call reaches: the accounts that registered, by nick; a hook run on each new account.
		public Account FindAccount(string nick) { return mByUser.Values.FirstOrDefault(x => x.Nick == nick); }
		public IEnumerable<Account> Accounts { get { return mByUser.Values; } }
		public Action<Account> OnRegister;
		public Action<string> Obtained;		// a line of the game for every player (the chat's obtain channel)

		// A reward of a table (target type 1 item, 2 equipment, 3 hero) given to the account, as the client's reward lists read it
		// (target_cnt: how many were given, which the client adds to its stack).
		JsonData GiveReward(Account a, int type, int infoNo, int count)
		{
			if (type == 0 || count <= 0) return null;
			int no = 0;
			if (type == Types.REWARD_TYPE_EQUIP) no = a.AddEquip(infoNo).No;
			else if (type == Types.REWARD_TYPE_HERO) a.Heroes.Add(new Account.Hero { No = no = a.NextHeroNo(), InfoNo = infoNo });
			else no = a.AddItem(infoNo, count).No;
			if (type != Types.REWARD_TYPE_ITEM) count = 1;
			return Json.Obj("target_type", type, "target_info_no", infoNo, "target_no", no, "target_cnt", count);
		}

		// A value of the constant table (name|value); 0 when it has none.
		int Constant(string name)
		{
			string[] row = Rows("constant").FirstOrDefault(f => f.Length == 2 && f[0] == name);
			return row == null ? 0 : int.Parse(row[1]);
		}

		// A table of data/bundles/db (<name>.txt, '|'-separated): its rows, each split into columns.
		public List<string[]> Rows(string table)
		{
			List<string[]> rows = new List<string[]>();
			string file = Path.Combine(mDataDir, "bundles", "db", table + ".txt");
			if (!File.Exists(file)) return rows;
			foreach (string line in File.ReadAllText(file).Replace("\r\n", "\n").Split('\n'))
				if (line.Trim().Length > 0) rows.Add(line.Split('|'));
			return rows;
		}

		// One request (the JSON the client built) -> the reply JSON {status, cmd: cmd+1, data}.
		public string Answer(string request)
		{
			JsonData req = JsonMapper.ToObject(request);
			int cmd = Json.Int(req, "cmd");
			int status;
			JsonData data;
			if (cmd == ServerCmd.PROTOCOL_SEQUENCE)
				status = Sequence(req, out data);
			else
				status = Run(cmd, req, out data);
			if (status != OK) Console.WriteLine("GameServer: cmd " + cmd + " -> " + status);
			return Json.Obj("status", status, "cmd", cmd + 1, "data", data).ToJson();
		}

		// A batch: each entry of "sequence" is a request's JSON; the reply lists {cmd, status, data} in the same order.
		int Sequence(JsonData req, out JsonData data)
		{
			data = Json.Obj();
			if (FindSession(req) == null)
				return SessionErr;
			if (!Json.Has(req, "sequence") || !req["sequence"].IsArray)
				return ParamErr;
			JsonData list = Json.Empty();
			foreach (JsonData one in req["sequence"])
			{
				JsonData sub = JsonMapper.ToObject((string)one);
				int cmd = Json.Int(sub, "cmd");
				JsonData subData;
				int status = Run(cmd, sub, out subData);
				if (status != OK) Console.WriteLine("GameServer: cmd " + cmd + " (in a batch) -> " + status);
				list.Add(Json.Obj("cmd", cmd + 1, "status", status, "data", subData));
			}
			data["sequence"] = list;
			return OK;
		}

		int Run(int cmd, JsonData req, out JsonData data)
		{
			data = Json.Obj();
			try
			{
				Func<JsonData, JsonData> open;
				Func<Account, JsonData, JsonData> command;
				if (mOpen.TryGetValue(cmd, out open))
					data = open(req);
				else if (mCommands.TryGetValue(cmd, out command))
				{
					Account account = FindSession(req);
					if (account == null)
						return SessionErr;
					account.LastConnect = Account.Now;
					data = command(account, req);
				}
				else
					return NoHandler;
				return OK;
			}
			catch (Fail f) { if (f.Data != null) data = f.Data; return f.Status; }
			catch (ParamError) { return ParamErr; }
		}

		Account FindSession(JsonData req)
		{
			Account account;
			if (!Json.Has(req, "user_no") || !req["user_no"].IsInt || !mByUser.TryGetValue((int)req["user_no"], out account))
				return null;
			return account.Session != null && Json.Has(req, "session") && req["session"].IsString && (string)req["session"] == account.Session ? account : null;
		}

		#region account

		// A new device of the account: sns id and password checked, a new device password handed out (once the new device logs
		// in, the one before it gets the session error). A device signed in to the account's sns id sends that id as its
		// password, its sign-in being the proof; a continue typed by hand sends the password the options set.
		JsonData ContinueSNS(JsonData r)
		{
			Account a;
			string uid = Json.Str(r, "sns_uid"), pw = Json.Str(r, "pw");
			if (!mBySns.TryGetValue(uid, out a)) throw new Fail(404);
			if (pw != a.Pw && pw != uid) throw new Fail(403);
			a.DevicePw = mRandom.Next(1, int.MaxValue);
			return Json.Obj("device_pw", a.DevicePw, "time", Account.Now, "pvp_user_min_level", PvpMinLevel);
		}

		// 404 no account, 406 withdrawn, 405 the device password was handed to another device since.
		JsonData LoginSNS(JsonData r)
		{
			Account a;
			if (!mBySns.TryGetValue(Json.Str(r, "sns_uid"), out a)) throw new Fail(404);
			if (a.Withdrawn) { mLastWithdrawn = a; throw new Fail(406); }
			if (a.DevicePw != Json.Int(r, "pw")) throw new Fail(405);
			a.Session = Guid.NewGuid().ToString("N");
			a.LastLogin = Account.Now;
			a.ChargeAp();
			// point: points this login earns (none here). The alarm kinds only once the client has sent its own.
			JsonData reply = Json.Obj("time", Account.Now, "user_no", a.UserNo, "session", a.Session, "point", 0,
				"pvp_user_min_level", PvpMinLevel, "push_recv_yn", a.PushOn ? "Y" : "N");
			if (a.PushKinds >= 0) reply["each_push_recv_yn_bit_flag"] = a.PushKinds;
			return reply;
		}

		// 403 nick shorter than 2, 406 nick taken, 405 no such lord, 408 this sns id has an account already.
		JsonData RegisterSNS(JsonData r)
		{
			string uid = Json.Str(r, "sns_uid"), nick = Json.Str(r, "nick"), pw = Json.Str(r, "pw");
			if (mBySns.ContainsKey(uid)) throw new Fail(408);
			if (nick.Length < 2) throw new Fail(403);
			if (mByUser.Values.Any(x => x.Nick == nick)) throw new Fail(406);
			List<int> lords = Lords();
			int lord = Json.Has(r, "lord_info_no") ? Json.Int(r, "lord_info_no") : (lords.Count > 0 ? lords[0] : 0);
			if (!lords.Contains(lord)) throw new Fail(405);
			Account a = new Account { UserNo = mNextUserNo++, SnsUid = uid, Pw = pw, Nick = nick, LordInfoNo = lord,
				DeviceId = Json.Str(r, "device_id"), Adid = Json.Str(r, "adid"), DevicePw = mRandom.Next(1, int.MaxValue), ApChargeDt = Account.Now };
			mBySns[uid] = a;
			mByUser[a.UserNo] = a;
			if (OnRegister != null) OnRegister(a);
			a.FirstParties();
			return Json.Obj("user_no", a.UserNo, "hero_no", a.LordNo, "device_pw", a.DevicePw);
		}

		JsonData CancelUnregister(JsonData r)
		{
			Account a = FindSession(r);
			if (a == null && Json.Has(r, "kakao_id") && r["kakao_id"].IsString) mBySns.TryGetValue((string)r["kakao_id"], out a);
			if (a == null) a = mLastWithdrawn;
			if (a == null || !a.Withdrawn) throw new Fail(404);
			a.Withdrawn = false;
			return Json.Obj();
		}

		// The lords a new account may take: lord_info rows (16 columns) of the db tables not marked "D".
		List<int> Lords()
		{
			List<int> lords = new List<int>();
			foreach (string[] f in Rows("lord_info"))
			{
				int no;
				if (f.Length == 16 && f[15] != "D" && int.TryParse(f[0], out no)) lords.Add(no);
			}
			return lords;
		}

		#endregion

		JsonData UserInfo(Account a, JsonData r)
		{
			a.ChargeAp();
			return Json.Obj("yongok", a.DragonOrb, "star", a.Star, "gold", a.Gold, "ap", a.Ap, "ap_max", Account.ApMax, "ap_charge_dt", a.ApChargeDt,
				"point", a.Point, "selected_hero_no", a.LordNo, "mercenary_cnt", a.HeroSlots, "mercenary_add_cnt_for_vip", 0,
				"equip_slot_max_cnt", a.EquipSlots, "max_item_slot_cnt", a.ItemSlots, "battle_itemslot_cnt", BattleItemSlots,
				"last_open_field_info_no", FirstField, "friend_slot_cnt", FriendSlots, "nick", a.Nick);
		}

		// One attendance a day; 403 when today's is taken already.
		JsonData SetAttendance(Account a, JsonData r)
		{
			if (a.AttendanceDay == Account.Today) throw new Fail(403);
			a.AttendanceDay = Account.Today;
			a.AttendanceCount++;
			return Json.Obj("attendance_cnt", a.AttendanceCount);
		}
	}
}

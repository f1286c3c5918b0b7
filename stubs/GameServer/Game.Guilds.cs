// The game server's stand-in: guilds (create, search, join, manage, attendance, ranks) shared by the accounts that are
// their members.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		// Server settings a real server would take from its own tables.
		const int GuildCreateGold = 10000, GuildMessageGold = 1000, GuildNameMax = 8, AttendanceGp = 10, AttendanceFameExp = 10, WeaponResearchExp = 10,
			GuildBattleStage = 90001, GuildBattlePlays = 3, GuildBattleKillTokens = 2, GuildShopToken = 60002,
			GuildRaidSummonGp = 100, RaidSeconds = 3600, RaidPeaceExp = 10, StruggleApSeconds = 1800,
			GuildBattleAddStar1 = 10, GuildBattleAddStep1 = 5, GuildBattleAddStar2 = 20, GuildBattleAddStep2 = 10, GuildBattleAddStar3 = 10, GuildBattleAddStarMax = 100;

		readonly List<Guild> mGuilds = new List<Guild>();
		int mNextGuildNo = 1;

		public IEnumerable<Guild> Guilds { get { return mGuilds; } }

		partial void AddGuilds()
		{
			On(ServerCmd.GUILD_MYINFO, GuildMyInfo);
			On(ServerCmd.GUILD_INFO, (a, r) => GuildInfo(a, FindGuild(Json.Int(r, "guild_no"))));
			On(ServerCmd.GUILD_CHECK_DUPLICATE_NAME, (a, r) => Json.Obj("is_duplicate", mGuilds.Any(g => g.Name == Json.Str(r, "guild_name")) ? 1 : 0));
			On(ServerCmd.GUILD_CREATE, GuildCreate);
			On(ServerCmd.GUILD_RECOMMEND_LIST, GuildRecommendList);
			On(ServerCmd.GUILD_SEARCH, (a, r) => { string name = Json.Str(r, "guild_name");
				return Json.Obj("list", Json.Arr(mGuilds.Where(g => g.Name.Contains(name)), GuildRow)); });
			On(ServerCmd.GUILD_JOIN_REQUEST_LIST, (a, r) => Json.Obj("list", Json.Arr(mGuilds.Where(g => g.Requests.Contains(a)), GuildRow)));
			On(ServerCmd.GUILD_JOIN_REQUEST, GuildJoinRequest);
			On(ServerCmd.GUILD_JOIN_REQUEST_CANCEL, GuildJoinRequestCancel);
			On(ServerCmd.GUILD_JOIN_REQUEST_USER_LIST, (a, r) => Json.Obj("list", Json.Arr(MyGuild(a, Json.Int(r, "guild_no"), "M", "E").Requests, m => Json.Obj(
				"user_no", m.UserNo, "nick_name", m.Nick, "level", m.LordLevel, "leader_mercenary_info_no", m.LeaderInfoNo, "last_connect_time", m.LastConnect))));
			On(ServerCmd.GUILD_JOIN_ACCEPT, GuildJoinAccept);
			On(ServerCmd.GUILD_SET_ATTENDANCE, GuildSetAttendance);
			On(ServerCmd.GUILD_RECEIVE_ATTENDANCE_REWARD, GuildAttendanceReward);
			On(ServerCmd.GUILD_DESCRIPTION_SET, (a, r) => { Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M"); g.Description = Json.Str(r, "description");
				return Json.Obj("description", g.Description); });
			On(ServerCmd.GUILD_NOTICE_SET, (a, r) => { Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M", "E"); g.Notice = Json.Str(r, "notice");
				return Json.Obj("notice", g.Notice); });
			On(ServerCmd.GUILD_TYPE_SET, (a, r) => { Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M"); int type = Json.Int(r, "join_type");
				if (type != 1 && type != 2) throw new Fail(403);
				g.JoinType = type;
				return Json.Obj("join_type", g.JoinType); });
			On(ServerCmd.GUILD_SEND_MESSAGE, GuildSendMessage);
			On(ServerCmd.GUILD_UNREGISTER, (a, r) => { Guild g = MyGuild(a, Json.Int(r, "guild_no"), "E", "G"); Leave(a); return Json.Obj(); });
			On(ServerCmd.GUILD_DESTROY, GuildDestroy);
			On(ServerCmd.GUILD_BAN_USER, GuildBanUser);
			On(ServerCmd.GUILD_APPOINT_ELDER, (a, r) => { SetGrade(a, Json.Int(r, "target_user_no"), "G", "E"); return Json.Obj(); });
			On(ServerCmd.GUILD_DISMISS_ELDER, (a, r) => { SetGrade(a, Json.Int(r, "target_user_no"), "E", "G"); return Json.Obj(); });
			On(ServerCmd.SET_GUILD_MASTER, SetGuildMaster);
			On(ServerCmd.GET_GUILD_RANKING, GuildRanking);
			On(ServerCmd.GET_GUILD_MEMBER_RANKING, GuildMemberRanking);
			On(ServerCmd.GUILD_WEAPON_MAKE, GuildWeaponMake);
			On(ServerCmd.GUILD_BATTLE_INFO, (a, r) => GuildBattleInfo(a, MyGuild(a, Json.Int(r, "guild_no"), "M", "E", "G")));
			On(ServerCmd.GUILD_BATTLE_START, GuildBattleStart);
			On(ServerCmd.GUILD_BATTLE_COMPLETE, GuildBattleComplete);
			On(ServerCmd.GUILD_RAID_BOSS_LIST_ALL, RaidListAll);
			On(ServerCmd.GUILD_RAID_BOSS_SUMMON_IMMEDIATELY, GuildRaidSummon);
			On(ServerCmd.RAID_BOSS_INFO, (a, r) => RaidInfo(FindRaid(Json.Int(r, "raid_boss_seq"))));
			On(ServerCmd.RAID_BOSS_MY_RANK, (a, r) => RaidMyRank(a, FindRaid(Json.Int(r, "raid_boss_seq"))));
			On(ServerCmd.RAID_BOSS_JOIN, RaidJoin);
			On(ServerCmd.RAID_BOSS_ADD_DAMAGE, RaidAddDamage);
			On(ServerCmd.RAID_BOSS_COMPLETE, RaidComplete);
			On(ServerCmd.FRIEND_BOSS_CREATE, FriendBossCreate);
			On(ServerCmd.RAID_BOSS_LIST, FriendRaidList);
			// The rewards with a limited count: the bosses' rows name none (their limit numbers are 0).
			On(ServerCmd.RAID_ITEM_LIMIT, (a, r) => Json.Obj("list", Json.Empty()));
			// The guild struggle as far as a member's start needs it: the member's battle points, the spaces it holds (none) and
			// the rewards of a finished season (none are held here).
			On(ServerCmd.GUILD_STRUGGLE_MY_INFO, (a, r) => { MyGuild(a, "M", "E", "G"); return Json.Obj("battle_ap", a.StruggleAp, "battle_ap_charge_past_sec", 0,
				"battle_ap_charge_sec", StruggleApSeconds, "hire_soldier_cost_by_grade", Json.Empty(), "space_party_list", Json.Empty()); });
			On(ServerCmd.GUILD_STRUGGLE_CHECK_REWARD, (a, r) => { MyGuild(a, "M", "E", "G"); return Json.Obj("is_reward_flag", 0); });
		}

		Guild FindGuild(int guild_no)
		{
			Guild g = mGuilds.FirstOrDefault(x => x.No == guild_no);
			if (g == null) throw new Fail(404);
			return g;
		}

		// The account's own guild, asked for by number; 401 when the account is not in it, 403 when its grade may not do this.
		static Guild MyGuild(Account a, int guild_no, params string[] grades)
		{
			if (a.Guild == null || a.Guild.No != guild_no) throw new Fail(401);
			if (!grades.Contains(a.GuildGrade)) throw new Fail(403);
			return a.Guild;
		}

		static Guild MyGuild(Account a, params string[] grades)
		{
			if (a.Guild == null) throw new Fail(401);
			return MyGuild(a, a.Guild.No, grades);
		}

		// A guild_info row (9 columns) of the level: max_member is column 4; the needs of the next level are columns 1-3.
		string[] GuildLevelRow(int level)
		{
			return Rows("guild_info").FirstOrDefault(f => f.Length == 9 && f[0] == level.ToString());
		}

		int MaxMembers(Guild g)
		{
			string[] row = GuildLevelRow(g.Level);
			return row == null ? 0 : int.Parse(row[4]);
		}

		JsonData GuildMyInfo(Account a, JsonData r)
		{
			if (a.Guild == null) return Json.Obj("guild_no", 0, "guild_name", "", "guild_icon", 0);
			return Json.Obj("guild_no", a.Guild.No, "guild_name", a.Guild.Name, "guild_level", a.Guild.Level, "guild_icon", a.Guild.Icon,
				"grade", a.GuildGrade, "total_attendance_count", a.Guild.WeekAttendance, "is_today_attendance", a.IsTodayGuildAttendance ? 1 : 0);
		}

		JsonData GuildInfo(Account a, Guild g)
		{
			// 1 taken today, 9 none to take (joined today, or too few came yesterday), 0 to take.
			int reward = a.Guild != g ? 9 : a.GuildRewardDay == Account.Today ? 1 : a.GuildJoinDay == Account.Today || AttendanceReward(g) == null ? 9 : 0;
			return Json.Obj("guild_no", g.No, "guild_name", g.Name, "guild_level", g.Level, "guild_icon", g.Icon, "exp", g.FameExp, "gp", g.Gp,
				"master_user_no", g.Master.UserNo, "master_nick_name", g.Master.Nick, "member_cnt", g.Members.Count, "max_member_cnt", MaxMembers(g),
				"join_type", g.JoinType, "notice", g.Notice, "description", g.Description, "send_guild_message_cost", GuildMessageGold,
				"left_second_for_attendance", 86400 - Account.Now % 86400, "today_attendance_cnt", g.AttendanceOn(Account.Today),
				"yesterday_attendance_cnt", g.AttendanceOn(Account.Today - 1), "is_received_today_attendance_reward", reward,
				"fame_exp", g.FameExp, "peace_exp", g.PeaceExp, "research_exp", g.ResearchExp,
				"guild_member_list", Json.Arr(g.Members, m => Json.Obj("user_no", m.UserNo, "nick_name", m.Nick, "level", m.LordLevel, "grade", m.GuildGrade,
					"leader_mercenary_info_no", m.LeaderInfoNo, "last_connect_time", m.LastConnect, "is_today_attendance", m.IsTodayGuildAttendance ? 1 : 0,
					"daily_point", m.GuildPointDay == Account.Today ? m.GuildDailyPoint : 0, "weekly_point", m.GuildPointWeek == Guild.Week ? m.GuildWeeklyPoint : 0)));
		}

		// A guild in the lists of guilds to join.
		JsonData GuildRow(Guild g)
		{
			return Json.Obj("guild_no", g.No, "level", g.Level, "exp", g.FameExp, "gp", g.Gp, "point", g.Gp, "guild_name", g.Name, "guild_icon", g.Icon,
				"master_user_no", g.Master.UserNo, "master_nick_name", g.Master.Nick, "member_cnt", g.Members.Count, "max_member_cnt", MaxMembers(g),
				"join_type", g.JoinType);
		}

		// 401 in a guild already, 402 too little gold, 403 the name is empty, too long or taken, 405 no mark chosen.
		JsonData GuildCreate(Account a, JsonData r)
		{
			string name = Json.Str(r, "guild_name");
			int icon = Json.Int(r, "guild_icon");
			if (a.Guild != null) throw new Fail(401);
			if (a.Gold < GuildCreateGold) throw new Fail(402);
			if (name.Length == 0 || name.Length > GuildNameMax || mGuilds.Any(g => g.Name == name)) throw new Fail(403);
			if (icon <= 0) throw new Fail(405);
			a.Gold -= GuildCreateGold;
			Guild guild = NewGuild(a, name, icon);
			return Json.Obj("guild_no", guild.No, "guild_name", guild.Name, "gold", a.Gold);
		}

		// A new guild with the account its master (a test's own call may make one too).
		public Guild NewGuild(Account master, string name, int icon)
		{
			Guild guild = new Guild { No = mNextGuildNo++, Name = name, Icon = icon, Master = master };
			mGuilds.Add(guild);
			Join(master, guild, "M");
			return guild;
		}

		void Join(Account a, Guild g, string grade)
		{
			foreach (Guild other in mGuilds) other.Requests.Remove(a);
			g.Members.Add(a);
			a.Guild = g;
			a.GuildGrade = grade;
			a.GuildJoinDay = Account.Today;
			a.GuildAttendanceDay = 0;	// attendance is the guild's: the new one's is still to take
		}

		void Leave(Account a)
		{
			a.Guild.Members.Remove(a);
			a.Guild = null;
			a.GuildGrade = "G";
		}

		// The open guilds with room first, then the newest, then the rest; never the account's own.
		JsonData GuildRecommendList(Account a, JsonData r)
		{
			List<Guild> others = mGuilds.Where(g => g != a.Guild && g.Members.Count < MaxMembers(g)).ToList();
			return Json.Obj("list", Json.Arr(others.Where(g => g.JoinType == 1), GuildRow),
				"new_list", Json.Arr(others.OrderByDescending(g => g.No).Take(10), GuildRow),
				"random_list", Json.Arr(others.OrderBy(g => mRandom.Next()), GuildRow));
		}

		// A guild open to all (join type 1) takes the player at once, another keeps the request for its master.
		// 401 in a guild already, 402 the guild is full, 403 asked already.
		JsonData GuildJoinRequest(Account a, JsonData r)
		{
			Guild g = FindGuild(Json.Int(r, "guild_no"));
			if (a.Guild != null) throw new Fail(401);
			if (g.Members.Count >= MaxMembers(g)) throw new Fail(402);
			if (g.Requests.Contains(a)) throw new Fail(403);
			if (g.JoinType == 1) Join(a, g, "G");
			else g.Requests.Add(a);
			return Json.Obj("guild_no", g.No);
		}

		// 402 the request was taken already (the player is in that guild now), 404 there is no such request.
		JsonData GuildJoinRequestCancel(Account a, JsonData r)
		{
			Guild g = FindGuild(Json.Int(r, "guild_no"));
			if (a.Guild == g) throw new Fail(402);
			if (!g.Requests.Remove(a)) throw new Fail(404);
			return Json.Obj();
		}

		// request_type 1 takes the player in, 2 turns the request down. 401 no such request (cancelled, or in a guild since),
		// 405 the guild is full.
		JsonData GuildJoinAccept(Account a, JsonData r)
		{
			Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M", "E");
			int type = Json.Int(r, "request_type");
			Account user = g.Requests.FirstOrDefault(m => m.UserNo == Json.Int(r, "target_user_no"));
			if (user == null || user.Guild != null) { g.Requests.Remove(user); throw new Fail(401); }
			if (type == 1 && g.Members.Count >= MaxMembers(g)) throw new Fail(405);
			g.Requests.Remove(user);
			if (type == 1) Join(user, g, "G");
			return Json.Obj();
		}

		// Once a day a member: the guild's count for today, its points and fame. 402 (with the week's state) when taken today.
		JsonData GuildSetAttendance(Account a, JsonData r)
		{
			Guild g = MyGuild(a, "M", "E", "G");
			bool now = !a.IsTodayGuildAttendance;
			if (now)
			{
				a.GuildAttendanceDay = Account.Today;
				g.Attendance[Account.Today] = g.AttendanceOn(Account.Today) + 1;
				g.Gp += AttendanceGp;
				a.AddGuildPoint(AttendanceGp);
				AddGuildExp(g, AttendanceFameExp, 0, 0);
			}
			int today = Account.Today - Guild.Week * 7;
			JsonData week = Json.Obj("attendance_result", now ? 1 : 0, "attendance_cnt", g.WeekAttendance,
				"left_attendance_cnt", 7 - today - (g.AttendanceOn(Account.Today) > 0 ? 1 : 0), "reward_list", Json.Empty());
			if (!now) throw new Fail(402, week);
			return week;
		}

		// The guild's exp; it goes up a level when all three reach the next level's needs (guild_info columns 1-3).
		void AddGuildExp(Guild g, int fame, int peace, int research)
		{
			g.FameExp += fame;
			g.PeaceExp += peace;
			g.ResearchExp += research;
			string[] next = GuildLevelRow(g.Level + 1);
			if (next != null && g.FameExp >= int.Parse(next[1]) && g.PeaceExp >= int.Parse(next[2]) && g.ResearchExp >= int.Parse(next[3]))
				g.Level++;
		}

		// The best guild_attendance_reward_info row (8 columns) of the guild's level that yesterday's count reached.
		string[] AttendanceReward(Guild g)
		{
			int came = g.AttendanceOn(Account.Today - 1);
			return Rows("guild_attendance_reward_info").Where(f => f.Length == 8 && f[0] == g.Level.ToString() && int.Parse(f[1]) <= came)
				.OrderByDescending(f => int.Parse(f[1])).FirstOrDefault();
		}

		// 401 taken today, 402 none to take (joined today, or too few came yesterday).
		JsonData GuildAttendanceReward(Account a, JsonData r)
		{
			Guild g = MyGuild(a, "M", "E", "G");
			if (a.GuildRewardDay == Account.Today) throw new Fail(401);
			string[] row = AttendanceReward(g);
			if (row == null || a.GuildJoinDay == Account.Today) throw new Fail(402);
			a.GuildRewardDay = Account.Today;
			JsonData list = Json.Empty();
			for (int i = 2; i + 2 < row.Length; i += 3)
				if (int.Parse(row[i + 1]) > 0)
					list.Add(GiveReward(a, int.Parse(row[i]), int.Parse(row[i + 1]), int.Parse(row[i + 2])));
			return Json.Obj("reward_list", list);
		}

		// A message to every member's mailbox, for the guild's message cost in gold. 402 too little gold, 403 an empty message.
		JsonData GuildSendMessage(Account a, JsonData r)
		{
			Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M", "E");
			string message = Json.Str(r, "message");
			if (message.Length == 0) throw new Fail(403);
			if (a.Gold < GuildMessageGold) throw new Fail(402);
			a.Gold -= GuildMessageGold;
			foreach (Account m in g.Members) m.SendMail(MailText, a, message, 0, 0, 0);
			return Json.Obj("current_gold", a.Gold);
		}

		// The master alone may end the guild, once the others have left. 405 members remain.
		JsonData GuildDestroy(Account a, JsonData r)
		{
			Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M");
			if (g.Members.Count > 1) throw new Fail(405);
			Leave(a);
			mGuilds.Remove(g);
			return Json.Obj();
		}

		// The master may ban any member, an elder only plain members. 404 not a member.
		JsonData GuildBanUser(Account a, JsonData r)
		{
			Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M", "E");
			Account user = g.Member(Json.Int(r, "target_user_no"));
			if (user == null || user == a) throw new Fail(404);
			if (user.GuildGrade == "M" || (a.GuildGrade == "E" && user.GuildGrade != "G")) throw new Fail(403);
			Leave(user);
			return Json.Obj();
		}

		// The master changes a member's grade from one to the other. 404 not a member of that grade.
		void SetGrade(Account a, int user_no, string from, string to)
		{
			Guild g = MyGuild(a, "M");
			Account user = g.Member(user_no);
			if (user == null || user.GuildGrade != from) throw new Fail(404);
			user.GuildGrade = to;
		}

		JsonData SetGuildMaster(Account a, JsonData r)
		{
			Guild g = MyGuild(a, "M");
			Account user = g.Member(Json.Int(r, "target_user_no"));
			if (user == null || user == a) throw new Fail(404);
			user.GuildGrade = "M";
			a.GuildGrade = "G";
			g.Master = user;
			return Json.Obj();
		}

		// rank_type 1 this week (by guild points); the weeks before are not kept here (rank_type 2: none).
		JsonData GuildRanking(Account a, JsonData r)
		{
			int type = Json.Int(r, "rank_type");
			List<Guild> ranked = type == 1 ? mGuilds.OrderByDescending(g => g.Gp).ThenBy(g => g.No).ToList() : new List<Guild>();
			Func<Guild, JsonData> row = g => Json.Obj("rank", ranked.IndexOf(g) + 1, "guild_no", g.No, "guild_name", g.Name, "guild_level", g.Level,
				"guild_icon", g.Icon, "rank_point", g.Gp);
			int mine = a.Guild == null ? -1 : ranked.IndexOf(a.Guild);
			return Json.Obj("guild_rank_list", Json.Arr(ranked, row),
				"my_guild_rank_info", mine < 0 ? Json.Obj() : row(ranked[mine]),
				"comp_guild_rank_info", mine <= 0 ? Json.Obj() : row(ranked[mine - 1]));
		}

		// The members of the account's guild by this week's points (rank_type 1); rank_type 2: none kept.
		JsonData GuildMemberRanking(Account a, JsonData r)
		{
			int type = Json.Int(r, "rank_type");
			Guild g = MyGuild(a, "M", "E", "G");
			List<Account> ranked = type == 1 ? g.Members.OrderByDescending(m => m.GuildPointWeek == Guild.Week ? m.GuildWeeklyPoint : 0).ThenBy(m => m.UserNo).ToList()
				: new List<Account>();
			return Json.Obj("guild_members_rank_list", Json.Arr(ranked, m => Json.Obj("rank", ranked.IndexOf(m) + 1, "user_no", m.UserNo, "nick_name", m.Nick,
				"user_level", m.LordLevel, "rank_point", m.GuildPointWeek == Guild.Week ? m.GuildWeeklyPoint : 0, "leader_mercenary_info_no", m.LeaderInfoNo)));
		}

		// A raid weapon of the raid_weapon row (9 columns: weapon, its item, the material item and count, the gold) made at once
		// from the material; the guild's research grows. 402 too little gold, 403 too little material, 404 no such weapon.
		JsonData GuildWeaponMake(Account a, JsonData r)
		{
			Guild g = MyGuild(a, "M", "E", "G");
			string[] row = Rows("raid_weapon").FirstOrDefault(f => f.Length == 9 && f[8] == "A" && f[0] == Json.Int(r, "weapon_no").ToString());
			if (row == null) throw new Fail(404);
			int weapon = int.Parse(row[1]), material = int.Parse(row[2]), need = int.Parse(row[3]), gold = int.Parse(row[4]);
			Account.Item have = a.ItemOf(material);
			if (a.Gold < gold) throw new Fail(402);
			if (have == null || have.Count < need) throw new Fail(403);
			a.Gold -= gold;
			a.TakeItem(have, need);
			Account.Item made = a.AddItem(weapon, 1);
			AddGuildExp(g, 0, 0, WeaponResearchExp);
			a.AddGuildPoint(WeaponResearchExp);
			return Json.Obj("material_item_info_no", material, "material_item_no", have.No, "material_item_cnt", have.Count, "gold", a.Gold,
				"item_info_no", weapon, "item_no", made.No, "item_cnt", made.Count);
		}

		#region guild battle

		// The day's plays of the account (a new day starts them again).
		static void GuildBattleDay(Account a)
		{
			if (a.GuildBattleDay == Account.Today) return;
			a.GuildBattleDay = Account.Today;
			a.GuildBattlePlays = a.GuildBattleAdds = 0;
		}

		// The stars a play past the day's free ones costs (as the client shows it: by the plays used and bought so far).
		static int GuildBattleAddStar(Account a)
		{
			int n = a.GuildBattlePlays + a.GuildBattleAdds;
			int cost = n <= GuildBattleAddStep1 ? GuildBattleAddStar1 : n <= GuildBattleAddStep2 ? GuildBattleAddStar2 : (n - GuildBattleAddStep2) * GuildBattleAddStar3;
			return Math.Min(cost, GuildBattleAddStarMax);
		}

		static string Day(int day) { return DateTimeOffset.FromUnixTimeSeconds(day * 86400L).ToString("yyyyMMdd"); }

		// The guild's subjugation: open all day, its stage, the day's scores (today's and yesterday's) of the guilds and the members.
		JsonData GuildBattleInfo(Account a, Guild g)
		{
			GuildBattleDay(a);
			List<Guild.BattleScore> days = mGuilds.SelectMany(x => x.BattleScores).Where(x => x.Day >= Account.Today - 1).ToList();
			return Json.Obj("is_open", 1, "stage_info_no", GuildBattleStage,
				"guild_score", g.BattleScores.Where(x => x.Day == Account.Today).Sum(x => x.Score),
				"my_score", g.BattleScores.Where(x => x.Day == Account.Today && x.Member == a).Sum(x => x.Score),
				"max_play_cnt", GuildBattlePlays + a.GuildBattleAdds, "use_play_cnt", a.GuildBattlePlays, "add_play_cnt", a.GuildBattleAdds,
				"add_play_cnt_cost_1_step", GuildBattleAddStar1, "add_play_cnt_1_step", GuildBattleAddStep1, "add_play_cnt_cost_2_step", GuildBattleAddStar2,
				"add_play_cnt_2_step", GuildBattleAddStep2, "add_play_cnt_cost_3_step", GuildBattleAddStar3, "max_add_play_cnt_cost", GuildBattleAddStarMax,
				"subjugation_today_left_second", 86400 - Account.Now % 86400,
				"guild_rank_list", Json.Arr(mGuilds.SelectMany(x => new[] { Account.Today - 1, Account.Today }.Select(d => new { x, d }))
					.Where(p => p.x.BattleScores.Any(s => s.Day == p.d)), p => Json.Obj("guild_no", p.x.No, "guild_name", p.x.Name, "guild_icon", p.x.Icon,
					"guild_level", p.x.Level, "master_nick_name", p.x.Master.Nick, "score", p.x.BattleScores.Where(s => s.Day == p.d).Sum(s => s.Score),
					"subjugation_day", int.Parse(Day(p.d)))),
				"guild_members_rank_list", Json.Arr(g.BattleScores.Where(x => x.Day >= Account.Today - 1), x => Json.Obj("user_no", x.Member.UserNo,
					"nick_name", x.Member.Nick, "leader_mercenary_info_no", x.Member.LeaderInfoNo, "score", x.Score, "subjugation_day", int.Parse(Day(x.Day)))));
		}

		// A play of the guild's stage: its waves (0-based, as the battle counts them) and the wave rewards drawn; the member's
		// struggle gains a battle point. 402 no plays left
		// (use_star 1 buys one more for stars), 405 too few stars.
		JsonData GuildBattleStart(Account a, JsonData r)
		{
			Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M", "E", "G");
			GuildBattleDay(a);
			int star = 0;
			if (a.GuildBattlePlays >= GuildBattlePlays + a.GuildBattleAdds)
			{
				if (Json.Int(r, "use_star") != 1) throw new Fail(402);
				star = GuildBattleAddStar(a);
				if (a.Star < star) throw new Fail(405);
				a.Star -= star;
				a.GuildBattleAdds++;
			}
			a.GuildBattlePlays++;
			a.StruggleAp++;		// a guild battle gives the struggle a battle point (the client counts it too)
			string[] stage = StageRow(GuildBattleStage);
			Account.Battle b = new Account.Battle { No = a.UserNo + "-" + a.NextBattleNo++, StageInfoNo = GuildBattleStage };
			b.Waves.AddRange(StageWaves(stage));
			for (int i = 0; i < 3; i++)
			{
				int reward = N(stage, 37 + i * 2), rate = N(stage, 38 + i * 2);
				if (reward == 0 || mRandom.Next(100) >= rate) continue;
				string[] item = Pick(Rows("reward_item_info").Where(x => x.Length == 7 && x[6] != "D" && N(x, 1) == reward).ToList());
				if (item != null)
					b.Rewards.Add(new Account.Reward { Wave = mRandom.Next(b.Waves.Count), Type = N(item, 2), InfoNo = N(item, 3), Count = N(item, 5) });
			}
			a.GuildBattle = b;
			int wave_no = 0;
			return Json.Obj("battle_no", b.No, "add_play_cnt", a.GuildBattleAdds, "use_gold", 0, "use_star", star, "current_star", a.Star,
				"reward_info", Json.Arr(b.Rewards, x => Json.Obj("wave_no", x.Wave, "type", x.Type, "info_no", x.InfoNo, "cnt", x.Count)),
				"wave_list", Json.Arr(b.Waves, w => Json.Obj("wave_no", wave_no++, "monsters", Json.Arr(w, m => Json.Obj("monster_no", m.No,
					"mercenary_info_no", m.InfoNo, "slot", m.Slot, "strengthen", 0, "level", m.Level)))));
		}

		// The waves of a stage (stage_info columns 25-35, wave_info monster slots 5-12) at its monster level.
		List<List<Account.Monster>> StageWaves(string[] stage)
		{
			List<List<Account.Monster>> waves = new List<List<Account.Monster>>();
			int monster = 1;
			for (int w = 0; w < N(stage, 25) && w < 10; w++)
			{
				string[] wave = Find("wave_info", N(stage, 26 + w), 13);
				List<Account.Monster> monsters = new List<Account.Monster>();
				if (wave != null)
					for (int i = 5; i < 13 && monsters.Count < Math.Min(N(wave, 3), LocalDefine.PositionLength); i++)
					{
						string[] hero = N(wave, i) == 0 ? null : HeroRow(N(wave, i));
						if (hero != null)
							monsters.Add(new Account.Monster { No = monster++, InfoNo = N(hero, 1), Slot = monsters.Count, Level = N(stage, 23), Gold = N(hero, 38) });
					}
				waves.Add(monsters);
			}
			return waves;
		}

		// The battle's end: its score (the damage the party dealt, as the battle's gauge counts it) is the member's for the day and
		// the guild's; the gold of the monsters of the waves cleared, guild tokens for each and those waves' rewards go to the
		// account; the guild's fame grows by the score.
		// 402 when it is not the account's guild battle.
		JsonData GuildBattleComplete(Account a, JsonData r)
		{
			Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M", "E", "G");
			Account.Battle b = a.GuildBattle;
			if (b == null || b.No != Json.Str(r, "battle_no")) throw new Fail(402);
			a.GuildBattle = null;
			bool win = Json.Int(r, "is_win") == 1;
			int cleared = win ? b.Waves.Count : Math.Min(Math.Max(Json.Int(r, "wave_no"), 0), b.Waves.Count);
			List<Account.Monster> killed = b.Waves.Take(cleared).SelectMany(w => w).ToList();
			int score = Math.Max(0, Json.Int(r, "damage")), gold = killed.Sum(m => m.Gold);
			Guild.BattleScore mine = g.BattleScores.FirstOrDefault(x => x.Day == Account.Today && x.Member == a);
			if (mine == null) g.BattleScores.Add(mine = new Guild.BattleScore { Day = Account.Today, Member = a });
			mine.Score += score;
			a.Gold += gold;
			g.Gp += score;
			a.AddGuildPoint(score);
			AddGuildExp(g, score, 0, 0);
			JsonData items = Json.Empty();
			List<Account.Reward> rewards = b.Rewards.Where(x => x.Wave < cleared && x.Type == 1).ToList();
			if (killed.Count > 0) rewards.Add(new Account.Reward { Type = 1, InfoNo = GuildShopToken, Count = killed.Count * GuildBattleKillTokens });
			foreach (Account.Reward x in rewards)
			{
				Account.Item item = a.AddItem(x.InfoNo, x.Count);
				items.Add(Json.Obj("target_type", 1, "target_no", item.No, "target_info_no", x.InfoNo, "add_item_cnt", x.Count, "current_item_cnt", item.Count));
			}
			return Json.Obj("type", win ? 1 : 0, "score", (long)score, "total_score", (long)mine.Score, "reward_item", items,
				"add_gold", gold, "current_gold", a.Gold);
		}

		#endregion

		#region raids

		readonly List<Raid> mRaids = new List<Raid>();
		int mNextRaidSeq = 1;

		public IEnumerable<Raid> Raids { get { return mRaids; } }

		Raid FindRaid(int seq)
		{
			Raid raid = mRaids.FirstOrDefault(x => x.Seq == seq);
			if (raid == null) throw new Fail(404);
			return raid;
		}

		// A boss of a boss_Battle_info row (31 columns: map, boss, level, zone, AP): its hit points those of boss_info (54 columns:
		// hp 13, its growth 21, the level-up pattern 30) at its level, as a hero's grow (LevelUpPattern hp, column 1).
		Raid NewRaid(int boss_battle_info_no)
		{
			string[] row = Find("boss_Battle_info", boss_battle_info_no, 31);
			string[] boss = row == null ? null : Find("boss_info", N(row, 3), 54, 1);
			if (boss == null) return null;
			string[] pattern = Find("LevelUpPattern", N(boss, 30), 9);
			long hp = (long)Math.Floor(N(boss, 13) + (pattern == null ? 0 : N(pattern, 1)) * 0.1 * (N(row, 4) - 1) * N(boss, 21) * 0.01);
			Raid raid = new Raid { Seq = mNextRaidSeq++, BossBattleInfoNo = boss_battle_info_no, BossInfoNo = N(row, 3), Level = N(row, 4), Zone = N(row, 5),
				Map = row[1], NeedAp = N(row, 11), MaxHp = hp, Hp = hp };
			mRaids.Add(raid);
			return raid;
		}

		// The guild's raid bosses: one a boss_Battle_info row that guild_info gives a level (column 7), to summon from that level;
		// a boss killed or failed makes way for a new one.
		List<Raid> GuildRaids(Guild g)
		{
			List<Raid> raids = new List<Raid>();
			foreach (string[] level in Rows("guild_info").Where(f => f.Length == 9 && N(f, 7) > 0))
			{
				Raid raid = mRaids.LastOrDefault(x => x.Guild == g && x.BossBattleInfoNo == N(level, 7) && x.StatusNow <= Raid.Progress);
				if (raid == null && (raid = NewRaid(N(level, 7))) != null) raid.Guild = g;
				if (raid != null) raids.Add(raid);
			}
			return raids;
		}

		int RaidNeedLevel(Raid raid)
		{
			string[] level = Rows("guild_info").FirstOrDefault(f => f.Length == 9 && N(f, 7) == raid.BossBattleInfoNo);
			return level == null ? 1 : N(level, 0);
		}

		// The nether gate's bosses (boss_Battle_info rows of zone 3), open to all: one of each row is always being fought, a new
		// one after it is killed or its time is over.
		List<Raid> NetherRaids()
		{
			List<Raid> raids = new List<Raid>();
			foreach (string[] row in Rows("boss_Battle_info").Where(f => f.Length == 31 && N(f, 5) == (int)EBossAppearZone.Hellgate))
			{
				Raid raid = mRaids.LastOrDefault(x => x.Guild == null && x.BossBattleInfoNo == N(row, 0) && x.StatusNow == Raid.Progress);
				if (raid == null && (raid = NewRaid(N(row, 0))) != null)
				{
					raid.Status = Raid.Progress;
					raid.StartDt = Account.Now;
					raid.EndDt = Account.Now + RaidSeconds;
				}
				if (raid != null) raids.Add(raid);
			}
			return raids;
		}

		// The raids the account may fight: the nether gate's bosses and its guild's (none reserved).
		JsonData RaidListAll(Account a, JsonData r)
		{
			int guild_no = Json.Int(r, "guild_no");
			List<Raid> guild = a.Guild != null && a.Guild.No == guild_no ? GuildRaids(a.Guild) : new List<Raid>();
			return Json.Obj("other_boss_list", Json.Arr(NetherRaids(), x => Json.Obj(
					"boss_battle_list_seq", x.Seq, "boss_info_no", x.BossInfoNo, "boss_level", x.Level, "boss_max_hp", x.MaxHp, "boss_hp", x.Hp,
					"start_dt", x.StartDt, "end_dt", x.EndDt, "boss_appear_zone", x.Zone, "status", x.StatusNow)),
				"guild_boss_list", Json.Arr(guild, x => Json.Obj("raid_boss_seq", x.Seq, "boss_info_no", x.BossInfoNo, "boss_level", x.Level,
					"need_guild_level", RaidNeedLevel(x), "need_guild_point", GuildRaidSummonGp, "left_callable_sec", 0, "boss_max_hp", x.MaxHp,
					"boss_current_hp", x.Hp, "status", x.StatusNow, "start_dt", x.StartDt, "end_dt", x.EndDt)),
				"reserved_other_boss_list", Json.Empty());
		}

		// The master or an elder calls the guild's boss for the guild's points. 402 too few points, 403 the guild's level is too
		// low, 405 called already.
		JsonData GuildRaidSummon(Account a, JsonData r)
		{
			Guild g = MyGuild(a, "M", "E");
			Raid raid = FindRaid(Json.Int(r, "guild_raid_boss_seq"));
			if (raid.Guild != g) throw new Fail(404);
			if (raid.Status != Raid.Prepare) throw new Fail(405);
			if (g.Level < RaidNeedLevel(raid)) throw new Fail(403);
			if (g.Gp < GuildRaidSummonGp) throw new Fail(402);
			g.Gp -= GuildRaidSummonGp;
			raid.Status = Raid.Progress;
			raid.StartDt = Account.Now;
			raid.EndDt = Account.Now + RaidSeconds;
			return Json.Obj("gp", g.Gp);
		}

		// The fighters by their damage.
		JsonData RaidRanks(Raid raid)
		{
			List<KeyValuePair<Account, Raid.Score>> ranked = raid.Scores.Where(x => x.Value.Battles > 0).OrderByDescending(x => x.Value.Damage).ToList();
			return Json.Arr(ranked, x => Json.Obj("rank", ranked.IndexOf(x) + 1, "user_no", x.Key.UserNo, "leader_mercenary_info_no", x.Key.LeaderInfoNo,
				"nickname", x.Key.Nick, "level", x.Key.LordLevel, "battle_count", x.Value.Battles, "score", x.Value.Damage));
		}

		JsonData RaidInfo(Raid raid)
		{
			return Json.Obj("raid_boss_seq", raid.Seq, "boss_info_no", raid.BossInfoNo, "owner_user_no", raid.Owner != null ? raid.Owner.UserNo : raid.Guild == null ? 0 : raid.Guild.Master.UserNo,
				"boss_appear_zone", raid.Zone, "map_name", raid.Map, "boss_level", raid.Level, "boss_max_hp", raid.MaxHp, "boss_hp", raid.Hp,
				"need_point", raid.NeedAp, "start_dt", raid.StartDt, "end_dt", raid.EndDt, "status", raid.StatusNow, "rank", RaidRanks(raid));
		}

		JsonData RaidMyRank(Account a, Raid raid)
		{
			JsonData ranks = RaidRanks(raid);
			Raid.Score mine = raid.Of(a);
			int rank = -1;
			foreach (JsonData x in ranks) if ((int)x["user_no"] == a.UserNo) rank = (int)x["rank"];
			return Json.Obj("rank", ranks, "my_score", mine.Damage, "my_battle_cnt", mine.Battles, "my_rank", rank);
		}

		// A battle against the boss, for its AP; a guild's boss only for its members, a hidden boss for its finder, their friends and
		// guild. A hidden boss's fight costs half its AP with the weak item (item_type 1), double with the strong (4). 402 the boss is
		// not being fought (not called, killed or its time over), 403 not the account's, 405 too little AP.
		JsonData RaidJoin(Account a, JsonData r)
		{
			Raid raid = FindRaid(Json.Int(r, "raid_boss_seq"));
			if (raid.Guild != null && raid.Guild != a.Guild || raid.Owner != null && !MayFight(a, raid.Owner)) throw new Fail(403);
			if (raid.StatusNow != Raid.Progress) throw new Fail(402);
			int item = Json.Int(r, "item_type"), ap = raid.Owner == null ? raid.NeedAp : item == 1 ? raid.NeedAp / 2 : item == 4 ? raid.NeedAp * 2 : raid.NeedAp;
			a.ChargeAp();
			if (a.Ap < ap) throw new Fail(405);
			a.Ap -= ap;
			Raid.Score mine = raid.Of(a);
			mine.Battles++;
			mine.LastAp = ap;
			if (raid.Guild != null) AddGuildExp(raid.Guild, 0, RaidPeaceExp, 0);
			return Json.Obj("last_attack_cnt", mine.Attacks, "boss_hp", raid.Hp, "boss_max_hp", raid.MaxHp, "ap", a.Ap, "ap_charge_dt", a.ApChargeDt,
				"is_first_field_boss_join", raid.Owner != null && mine.Battles == 1 ? 1 : 0);
		}

		// A hidden boss is the finder's, their friends' and their guild's.
		static bool MayFight(Account a, Account owner)
		{
			return a == owner || a.Friends.Contains(owner.UserNo) || a.Guild != null && a.Guild == owner.Guild;
		}

		// The damage of a battle since its last report (query_cnt counts the account's reports). 402 a report out of turn (with the
		// count the server has), 406 the boss was killed already.
		JsonData RaidAddDamage(Account a, JsonData r)
		{
			Raid raid = FindRaid(Json.Int(r, "raid_boss_seq"));
			Raid.Score mine = raid.Of(a);
			if (Json.Int(r, "query_cnt") != mine.Attacks + 1) throw new Fail(402, Json.Obj("attack_cnt", mine.Attacks));
			if (raid.Status == Raid.Killed) throw new Fail(406);
			long damage = Math.Max(0, Json.Int(r, "damage"));
			mine.Attacks++;
			mine.Damage += damage;
			raid.Hp = Math.Max(0, raid.Hp - damage);
			bool final = raid.Hp == 0 && raid.Status == Raid.Progress;
			if (final) raid.Status = Raid.Killed;
			return Json.Obj("is_final_attack", final ? 1 : 0, "boss_hp", raid.Hp);
		}

		// The end of a first battle against a hidden boss, lost: it gives its AP back. 402 no such battle of the account.
		JsonData RaidComplete(Account a, JsonData r)
		{
			Raid raid = FindRaid(Json.Int(r, "raid_boss_seq"));
			Raid.Score mine = raid.Owner == null ? null : raid.Of(a);
			if (mine == null || mine.Battles != 1 || mine.LastAp == 0 || Json.Int(r, "is_first_join") != 1) throw new Fail(402);
			if (Json.Int(r, "is_win") == 0) a.Ap += mine.LastAp;
			mine.LastAp = 0;
			return Json.Obj("ap", a.Ap);
		}

		// A hidden boss found after a stage won: the boss_Battle_info row of the friend zone (column 5) that appears in the stage's world
		// (column 9), fought on the stage's map. 403 none appears in that world, 405 the account's last one is still being fought.
		JsonData FriendBossCreate(Account a, JsonData r)
		{
			int world = Json.Int(r, "world_no");
			string map = Json.Str(r, "map_name");
			Json.Int(r, "stage_info_no");
			string[] row = Rows("boss_Battle_info").FirstOrDefault(f => f.Length == 31 && N(f, 5) == (int)EBossAppearZone.Friend && N(f, 9) == world);
			if (row == null) throw new Fail(403);
			if (mRaids.Any(x => x.Owner == a && x.StatusNow == Raid.Progress)) throw new Fail(405);
			Raid raid = NewRaid(N(row, 0));
			raid.Owner = a;
			raid.Map = map;
			raid.Status = Raid.Progress;
			raid.StartDt = Account.Now;
			raid.EndDt = Account.Now + RaidSeconds;
			return Json.Obj("raid_boss_seq", raid.Seq, "owner_user_no", a.UserNo);
		}

		// The hidden bosses the account may fight: its own, its friends' and its guild's.
		JsonData FriendRaidList(Account a, JsonData r)
		{
			Json.Int(r, "guild_no");
			return Json.Obj("list", Json.Arr(mRaids.Where(x => x.Owner != null && MayFight(a, x.Owner)), x => Json.Obj("raid_boss_seq", x.Seq,
				"boss_info_no", x.BossInfoNo, "boss_level", x.Level, "boss_max_hp", (int)x.MaxHp, "boss_hp", (int)x.Hp, "owner_nickname", x.Owner.Nick,
				"start_dt", x.StartDt, "end_dt", x.EndDt, "boss_appear_zone", x.Zone, "status", x.StatusNow)));
		}

		#endregion
	}
}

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
		const int GuildCreateGold = 10000, GuildMessageGold = 1000, GuildNameMax = 8, AttendanceGp = 10, AttendanceFameExp = 10;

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
			On(ServerCmd.GUILD_UNREGISTER, (a, r) => { Guild g = MyGuild(a, Json.Int(r, "guild_no"), "E", "G"); Leave(a); return Json.Obj(); });
			On(ServerCmd.GUILD_DESTROY, GuildDestroy);
			On(ServerCmd.GUILD_BAN_USER, GuildBanUser);
			On(ServerCmd.GUILD_APPOINT_ELDER, (a, r) => { SetGrade(a, Json.Int(r, "target_user_no"), "G", "E"); return Json.Obj(); });
			On(ServerCmd.GUILD_DISMISS_ELDER, (a, r) => { SetGrade(a, Json.Int(r, "target_user_no"), "E", "G"); return Json.Obj(); });
			On(ServerCmd.SET_GUILD_MASTER, SetGuildMaster);
			On(ServerCmd.GET_GUILD_RANKING, GuildRanking);
			On(ServerCmd.GET_GUILD_MEMBER_RANKING, GuildMemberRanking);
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
			Guild guild = new Guild { No = mNextGuildNo++, Name = name, Icon = icon, Master = a };
			mGuilds.Add(guild);
			Join(a, guild, "M");
			return Json.Obj("guild_no", guild.No, "guild_name", guild.Name, "gold", a.Gold);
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
					list.Add(GiveTarget(a, int.Parse(row[i]), int.Parse(row[i + 1]), int.Parse(row[i + 2])));
			return Json.Obj("reward_list", list);
		}

		// A reward of a table (target type 1 item, 2 equipment, 3 hero) put into the account.
		JsonData GiveTarget(Account a, int type, int info_no, int count)
		{
			int no = 0;
			if (type == 1)
			{
				Account.Item item = a.Items.FirstOrDefault(i => i.InfoNo == info_no);
				if (item == null) a.Items.Add(item = new Account.Item { No = a.Items.Select(i => i.No).DefaultIfEmpty(0).Max() + 1, InfoNo = info_no });
				item.Count += count;
				no = item.No;
			}
			else if (type == 2)
				for (int i = 0; i < count; i++)
					a.Equips.Add(new Account.Equip { No = no = a.Equips.Select(e => e.No).DefaultIfEmpty(0).Max() + 1, InfoNo = info_no });
			else if (type == 3)
				for (int i = 0; i < count; i++)
					a.Heroes.Add(new Account.Hero { No = no = a.Heroes.Select(h => h.No).DefaultIfEmpty(0).Max() + 1, InfoNo = info_no });
			return Json.Obj("target_type", type, "target_info_no", info_no, "target_no", no, "target_cnt", count);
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
	}
}

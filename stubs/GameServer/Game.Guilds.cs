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
			GuildRaidSummonGp = 100, RaidSeconds = 3600, RaidPeaceExp = 10, StruggleApSeconds = 1800, StruggleGiveUpSeconds = 600,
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
			// The guild struggle: the castles' spaces held by members, fought over with battle points; the rewards of a finished
			// season.
			On(ServerCmd.GUILD_STRUGGLE_MY_INFO, (a, r) => { MyGuild(a, "M", "E", "G"); return Json.Obj("battle_ap", a.StruggleAp, "battle_ap_charge_past_sec", 0,
				"battle_ap_charge_sec", StruggleApSeconds, "hire_soldier_cost_by_grade", Json.Empty(), "space_party_list", SpaceParties(a)); });
			On(ServerCmd.GUILD_STRUGGLE_INFO, StruggleInfo);
			On(ServerCmd.GUILD_STRUGGLE_SEARCH, StruggleSearch);
			On(ServerCmd.GUILD_STRUGGLE_RANK, StruggleRank);
			On(ServerCmd.GUILD_STRUGGLE_SPACE_SEARCH, StruggleSpaceSearch);
			On(ServerCmd.GET_GUILD_STRUGGLE_ENEMY_INFO, StruggleEnemyInfo);
			// A space given up stays empty until its re_battle_dt (StruggleGiveUpSeconds after).
			On(ServerCmd.GUILD_STRUGGLE_GIVE_UP_LIST, (a, r) =>
			{
				MyGuild(a, "M", "E", "G");
				int castle = Json.Int(r, "castle_info_no"), space = Json.Int(r, "space_num"), until;
				StruggleSpaceRow(castle, space);
				return mGivenUp.TryGetValue(castle * 1000 + space, out until) && until > Account.Now ? Json.Obj("re_battle_dt", until) : Json.Obj();
			});
			On(ServerCmd.GIVE_UP_GUILD_STRUGGLE, GiveUpStruggle);
			On(ServerCmd.START_GUILD_STRUGGLE, StartStruggle);
			On(ServerCmd.GUILD_STRUGGLE_HISTORY, StruggleHistory);
			On(ServerCmd.GUILD_STRUGGLE_REPLAY_DATA, StruggleReplay);
			On(ServerCmd.GUILD_STRUGGLE_CHECK_REWARD, (a, r) => { MyGuild(a, "M", "E", "G"); return Json.Obj("is_reward_flag", a.StruggleRewards.Count > 0 ? 1 : 0); });
			On(ServerCmd.GUILD_STRUGGLE_GET_REWARD, StruggleReward);
			// The members by their occupy points this season: those banked from the spaces they left, and their spaces held now.
			On(ServerCmd.GUILD_STRUGGLE_OCCUPY_RANK, (a, r) => Json.Obj("member_list", Json.Arr(MyGuild(a, Json.Int(r, "guild_no"), "M", "E", "G").Members,
				m => Json.Obj("user_no", m.UserNo, "nick_name", m.Nick, "user_level", m.LordLevel, "leader_mercenary_info_no", m.LeaderInfoNo,
					"occupy_point", m.StruggleOccupyPoints + mStruggleSpaces.Where(x => x.Holder == m).Sum(x => SpacePoints(x, 5))))));
			// Each of the struggle's commands closes the seasons that ended first.
			foreach (int cmd in new[] { ServerCmd.GUILD_STRUGGLE_MY_INFO, ServerCmd.GUILD_STRUGGLE_INFO, ServerCmd.GUILD_STRUGGLE_SEARCH, ServerCmd.GUILD_STRUGGLE_RANK,
				ServerCmd.GUILD_STRUGGLE_SPACE_SEARCH, ServerCmd.GET_GUILD_STRUGGLE_ENEMY_INFO, ServerCmd.GUILD_STRUGGLE_GIVE_UP_LIST, ServerCmd.GIVE_UP_GUILD_STRUGGLE,
				ServerCmd.START_GUILD_STRUGGLE, ServerCmd.GUILD_STRUGGLE_CHECK_REWARD, ServerCmd.GUILD_STRUGGLE_GET_REWARD, ServerCmd.GUILD_STRUGGLE_OCCUPY_RANK })
			{
				Func<Account, JsonData, JsonData> command = mCommands[cmd];
				On(cmd, (a, r) => { CloseStruggleSeason(); return command(a, r); });
			}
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
			mStruggleSpaces.RemoveAll(x => x.Holder == a);	// a guild's spaces are its members'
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
			List<Account.Reward> rewards = b.Rewards.Where(x => x.Wave < cleared && x.Type == Types.REWARD_TYPE_ITEM).ToList();
			if (killed.Count > 0) rewards.Add(new Account.Reward { Type = Types.REWARD_TYPE_ITEM, InfoNo = GuildShopToken, Count = killed.Count * GuildBattleKillTokens });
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

		#region guild struggle

		readonly List<StruggleSpace> mStruggleSpaces = new List<StruggleSpace>();
		readonly List<StruggleBattle> mStruggleBattles = new List<StruggleBattle>();

		public IEnumerable<StruggleSpace> StruggleSpaces { get { return mStruggleSpaces; } }

		// The castles of the struggle (guild_castle_info, 15 columns: no 1, guild levels 3-4, type 5) and their spaces
		// (guild_castle_space_info, 11 columns: castle 2, space 3, occupy points a minute 5, tokens a minute 7). 404 no such one.
		string[] CastleRow(int castle_info_no)
		{
			string[] row = Rows("guild_castle_info").FirstOrDefault(f => f.Length == 15 && f[0] == "A" && N(f, 1) == castle_info_no);
			if (row == null) throw new Fail(404);
			return row;
		}

		string[] StruggleSpaceRow(int castle_info_no, int space_num)
		{
			string[] row = Rows("guild_castle_space_info").FirstOrDefault(f => f.Length == 11 && f[0] == "A" && N(f, 2) == castle_info_no && N(f, 3) == space_num);
			if (row == null) throw new Fail(404);
			return row;
		}

		IEnumerable<string[]> MainCastles() { return Rows("guild_castle_info").Where(f => f.Length == 15 && f[0] == "A" && N(f, 5) == 1); }

		// The season is the week (Guild.Week): its spaces are fought over all week.
		static int SeasonStart { get { return Guild.Week * 7 * 86400; } }

		// The season whose spaces and points are kept (a test's own call may set it back, as the week's turn would).
		public int StruggleSeason = Guild.Week;

		// The spaces given up (castle * 1000 + space), empty until when.
		readonly Dictionary<int, int> mGivenUp = new Dictionary<int, int>();

		// A season past (the castles' end_event_dt): each castle's guilds, by their points, have the castle's ranking reward
		// (ranking_reward_info rows of its ranking_reward_group_no, by rank, each a reward_item_info reward) for each member, each space's
		// holder its space's reward (guild_castle_space_info's reward_info_no); then the spaces and the points start again. The rewards
		// wait for GUILD_STRUGGLE_GET_REWARD.
		void CloseStruggleSeason()
		{
			if (StruggleSeason >= Guild.Week) return;
			StruggleSeason = Guild.Week;
			foreach (string[] castle in MainCastles())
			{
				List<Guild> ranks = CastleRanks(N(castle, 1));
				for (int i = 0; i < ranks.Count; i++)
				{
					string[] band = Rows("ranking_reward_info").FirstOrDefault(f => f.Length == 13 && f[10] != "D" && N(f, 2) == N(castle, 10) && N(f, 5) <= i + 1 && i + 1 <= N(f, 6));
					if (band != null)
						foreach (Account m in ranks[i].Members) m.StruggleRewards.AddRange(RewardRows(N(band, 7)).Select(x => new Account.StruggleReward { Guild = true, Reward = x }));
				}
			}
			foreach (StruggleSpace x in mStruggleSpaces)
				x.Holder.StruggleRewards.AddRange(RewardRows(N(StruggleSpaceRow(x.CastleNo, x.SpaceNum), 8)).Select(y => new Account.StruggleReward { Reward = y }));
			mStruggleSpaces.Clear();
			mGivenUp.Clear();
			foreach (Guild g in mGuilds) { g.OccupyPoints.Clear(); foreach (Account m in g.Members) m.StruggleOccupyPoints = 0; }
		}

		// A reward_item_info reward's rows: its items' type, kind and count.
		List<int[]> RewardRows(int reward)
		{
			return Rows("reward_item_info").Where(f => f.Length == 7 && f[6] != "D" && N(f, 1) == reward).Where(f => N(f, 5) > 0).Select(f => new[] { N(f, 2), N(f, 3), N(f, 5) }).ToList();
		}

		// The rewards of the seasons closed, onto the account: its own (user_reward_list) and its guild's (guild_reward_list). 404 none
		// waiting.
		JsonData StruggleReward(Account a, JsonData r)
		{
			if (a.StruggleRewards.Count == 0) throw new Fail(404);
			List<Account.StruggleReward> rewards = a.StruggleRewards.ToList();
			a.StruggleRewards.Clear();
			Func<bool, JsonData> list = guild => Json.Arr(rewards.Where(x => x.Guild == guild), x => GiveReward(a, x.Reward[0], x.Reward[1], x.Reward[2]));
			return Json.Obj("user_reward_list", list(false), "guild_reward_list", list(true));
		}

		// The player's space given up: it stays empty (the castle's stand-ins defend it) for StruggleGiveUpSeconds; the guild keeps
		// the points it made. 404 not a space the player holds.
		JsonData GiveUpStruggle(Account a, JsonData r)
		{
			int castle = Json.Int(r, "castle_info_no"), space = Json.Int(r, "space_num");
			StruggleSpace held = mStruggleSpaces.FirstOrDefault(x => x.CastleNo == castle && x.SpaceNum == space && x.Holder == a);
			if (held == null) throw new Fail(404);
			BankPoints(held);
			mStruggleSpaces.Remove(held);
			mGivenUp[castle * 1000 + space] = Account.Now + StruggleGiveUpSeconds;
			return Json.Obj();
		}

		// The points a space made, to its holder's guild, as it leaves the space.
		void BankPoints(StruggleSpace held)
		{
			int banked;
			held.Holder.Guild.OccupyPoints.TryGetValue(held.CastleNo, out banked);
			held.Holder.Guild.OccupyPoints[held.CastleNo] = banked + SpacePoints(held, 5);
			held.Holder.StruggleOccupyPoints += SpacePoints(held, 5);
		}

		// A guild's occupy points at a castle: those banked from spaces it lost, and its members' spaces held now (a space's points
		// a minute).
		int OccupyPoints(Guild g, int castle_info_no)
		{
			int banked;
			g.OccupyPoints.TryGetValue(castle_info_no, out banked);
			return banked + mStruggleSpaces.Where(x => x.CastleNo == castle_info_no && x.Holder.Guild == g).Sum(x => SpacePoints(x, 5));
		}

		int SpacePoints(StruggleSpace x, int column) { return (Account.Now - x.StartDt) / 60 * N(StruggleSpaceRow(x.CastleNo, x.SpaceNum), column); }

		JsonData SpaceParties(Account a)
		{
			return Json.Arr(mStruggleSpaces.Where(x => x.Holder == a), x => Json.Obj("castle_info_no", x.CastleNo, "space_num", x.SpaceNum,
				"talent_section", x.TalentSection, "token_cnt", SpacePoints(x, 7), "defence_count", x.DefenceCount, "start_dt", x.StartDt, "last_token_dt", x.StartDt,
				"mercenary_list", Json.Arr(x.Party, p => Json.Obj("mercenary_no", p.HeroNo, "slot_no", p.SlotNo, "is_leader", p.IsLeader))));
		}

		// The guild's castles (those it has points at), members and spaces held.
		JsonData StruggleInfo(Account a, JsonData r)
		{
			Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M", "E", "G");
			return Json.Obj("occupy_castle_list", Json.Arr(MainCastles().Select(c => N(c, 1)).Where(c => OccupyPoints(g, c) > 0 || mStruggleSpaces.Any(x => x.CastleNo == c && x.Holder.Guild == g)),
					c => Json.Obj("castle_info_no", c, "occupy_point", OccupyPoints(g, c))),
				"guild_member_list", Json.Arr(g.Members, m => Json.Obj("user_no", m.UserNo, "nick_name", m.Nick, "level", m.LordLevel, "grade", m.GuildGrade,
					"leader_mercenary_info_no", m.LeaderInfoNo, "last_access_dt", m.LastConnect)),
				"occupy_space_list", Json.Arr(mStruggleSpaces.Where(x => x.Holder.Guild == g), x => Json.Obj("castle_info_no", x.CastleNo, "occupy_time", x.StartDt,
					"user_no", x.Holder.UserNo, "space_num", x.SpaceNum)));
		}

		// The guilds at a castle by their occupy points.
		List<Guild> CastleRanks(int castle_info_no)
		{
			return mGuilds.Where(g => OccupyPoints(g, castle_info_no) > 0 || mStruggleSpaces.Any(x => x.CastleNo == castle_info_no && x.Holder.Guild == g))
				.OrderByDescending(g => OccupyPoints(g, castle_info_no)).ThenBy(g => g.No).ToList();
		}

		// The castles of the season (none occupied: no season has ended here), each with the guild leading it and the player's guild's
		// rank there; the castles where the player's guild holds spaces.
		JsonData StruggleSearch(Account a, JsonData r)
		{
			Guild mine = MyGuild(a, "M", "E", "G");
			return Json.Obj("my_occupy_castle_list", Json.Arr(MainCastles().Select(c => N(c, 1)).Where(c => mStruggleSpaces.Any(x => x.CastleNo == c && x.Holder.Guild == mine)),
					c => Json.Obj("castle_info_no", c, "token_cnt", mStruggleSpaces.Where(x => x.CastleNo == c && x.Holder == a).Sum(x => SpacePoints(x, 7)))),
				"castle_list", Json.Arr(MainCastles(), c =>
				{
					List<Guild> ranks = CastleRanks(N(c, 1));
					Guild first = ranks.FirstOrDefault();
					return Json.Obj("castle_info_no", N(c, 1), "guild_no", 0, "guild_name", "", "guild_level", 0, "guild_icon", 0, "guild_master_nick_name", "",
						"guild_member_cnt", 0, "start_event_dt", SeasonStart, "end_event_dt", SeasonStart + 7 * 86400, "rank", ranks.IndexOf(mine) + 1,
						"rank_first_guild_no", first == null ? 0 : first.No, "rank_first_guild_name", first == null ? "" : first.Name, "rank_first_guild_icon", first == null ? 0 : first.Icon);
				}));
		}

		// Today's ranks of a castle's guilds (the days before are not kept).
		JsonData StruggleRank(Account a, JsonData r)
		{
			int castle = N(CastleRow(Json.Int(r, "castle_info_no")), 1);
			List<Guild> ranks = CastleRanks(castle);
			return Json.Obj("today_guild_list", Json.Arr(ranks, g => Json.Obj("guild_no", g.No, "guild_level", g.Level, "guild_name", g.Name, "guild_icon", g.Icon,
				"struggle_rank", ranks.IndexOf(g) + 1, "guild_master_nick_name", g.Master.Nick, "occupy_point", OccupyPoints(g, castle))), "yesterday_guild_list", Json.Empty());
		}

		// A castle's spaces held, with who holds them.
		JsonData StruggleSpaceSearch(Account a, JsonData r)
		{
			int castle = N(CastleRow(Json.Int(r, "castle_info_no")), 1);
			return Json.Obj("space_list", Json.Arr(mStruggleSpaces.Where(x => x.CastleNo == castle), x => Json.Obj("space_num", x.SpaceNum, "user_no", x.Holder.UserNo,
				"nick_name", x.Holder.Nick, "leader_mercenary_info_no", x.LeaderInfoNo, "user_level", x.Holder.LordLevel, "guild_no", x.Holder.Guild.No,
				"guild_name", x.Holder.Guild.Name, "guild_icon", x.Holder.Guild.Icon, "defence_count", x.DefenceCount)));
		}

		// The defenders of a space: its holder's party and talents (none: the castle's stand-ins defend it); castle 0 asks for the
		// player's own spaces.
		JsonData StruggleEnemyInfo(Account a, JsonData r)
		{
			MyGuild(a, "M", "E", "G");
			int castle = Json.Int(r, "castle_info_no"), space = Json.Int(r, "space_num");
			if (castle == 0) return Json.Obj("space_party_list", SpaceParties(a), "talent_list", Json.Empty());
			StruggleSpaceRow(castle, space);
			StruggleSpace held = mStruggleSpaces.FirstOrDefault(x => x.CastleNo == castle && x.SpaceNum == space);
			if (held == null) return Json.Obj("user_no", 0, "enemy_info", Json.Arr(new[] { Json.Obj() }, x => x), "talent_list", Json.Empty());
			List<Account.Talent> talents = held.Holder.Talents.Where(t => t.Section == held.TalentSection).ToList();
			return Json.Obj("user_no", held.Holder.UserNo, "user_level", held.Holder.LordLevel, "nick_name", held.Holder.Nick,
				"enemy_info", Json.Arr(new[] { BattleTeam(held.Holder, held.Party, talents) }, x => x),
				"talent_list", Json.Arr(talents, t => Json.Obj("talent_info_no", t.InfoNo, "count", t.Count)));
		}

		// A battle for a space, for a battle point, fought by the client (its simulation's result, kept for the replay): won, the
		// attacker's party holds the space (its old holder's guild keeps the points it made); lost, the holder's defence counts.
		// 402 no battle points, 403 the guild's level is outside the castle's, 405 the space is the guild's own, 406 the space changed
		// hands since the defenders were asked for, 412 in no guild.
		JsonData StartStruggle(Account a, JsonData r)
		{
			if (a.Guild == null) throw new Fail(412);
			string[] castle = CastleRow(Json.Int(r, "castle_info_no"));
			int space = N(StruggleSpaceRow(N(castle, 1), Json.Int(r, "space_num")), 3);
			if (!Json.Has(r, "mercenary_list") || !r["mercenary_list"].IsArray) throw new ParamError("mercenary_list");
			bool win = Json.Int(r, "is_win") == 1;
			int talents = Json.Int(r, "talent_section");
			StruggleBattle battle = new StruggleBattle { CastleNo = N(castle, 1), SpaceNum = space, PlayDt = Account.Now, Win = win, Attacker = a, AttackerGuild = a.Guild,
				RandomSeed = Json.Int(r, "random_seed"), Sequence = Json.Str(r, "sequence_data"), AttackerInfo = Json.Str(r, "attacker_info"),
				DefenderInfo = Json.Str(r, "defender_info") };
			StruggleSpace held = mStruggleSpaces.FirstOrDefault(x => x.CastleNo == N(castle, 1) && x.SpaceNum == space);
			if (a.Guild.Level < N(castle, 3) || a.Guild.Level > N(castle, 4)) throw new Fail(403);
			if (held != null && held.Holder.Guild == a.Guild) throw new Fail(405);
			if ((held == null ? 0 : held.Holder.UserNo) != Json.Int(r, "enemy_user_no")) throw new Fail(406);
			if (a.StruggleAp < 1) throw new Fail(402);
			a.StruggleAp--;
			List<Account.PartySlot> party = new List<Account.PartySlot>();
			foreach (JsonData m in r["mercenary_list"])
				party.Add(new Account.PartySlot { HeroNo = (int)m["mercenary_no"], SlotNo = (int)m["slot_no"], IsLeader = (int)m["is_leader"] });
			Account.PartySlot lead = party.FirstOrDefault(p => p.IsLeader == 1);
			Account.Hero leader = lead == null ? null : a.Heroes.FirstOrDefault(h => h.No == lead.HeroNo);
			battle.Seq = mStruggleBattles.Count + 1;
			battle.AttackerLeader = leader == null ? 0 : leader.InfoNo;
			battle.Defender = held == null ? null : held.Holder;
			battle.DefenderGuild = held == null ? null : held.Holder.Guild;
			mStruggleBattles.Add(battle);
			if (win)
			{
				if (held != null)
				{
					BankPoints(held);
					mStruggleSpaces.Remove(held);
				}
				StruggleSpace taken = new StruggleSpace { CastleNo = N(castle, 1), SpaceNum = space, Holder = a, StartDt = Account.Now, TalentSection = talents };
				taken.Party.AddRange(party);
				mStruggleSpaces.Add(taken);
			}
			else if (held != null)
				held.DefenceCount++;
			return Json.Obj("curBattleAp", a.StruggleAp);
		}

		// The battles of the player (history_type 1) or its guild (0), as the attacker (action_type 1) or the defender (2).
		JsonData StruggleHistory(Account a, JsonData r)
		{
			Guild g = MyGuild(a, Json.Int(r, "guild_no"), "M", "E", "G");
			int action = Json.Int(r, "action_type"), type = Json.Int(r, "history_type");
			Func<StruggleBattle, bool> side = b => action == 1 ? (type == 1 ? b.Attacker == a : b.AttackerGuild == g) : (type == 1 ? b.Defender == a : b.DefenderGuild == g);
			return Json.Obj("history_list", Json.Arr(mStruggleBattles.Where(side), b => Json.Obj("history_seq", b.Seq, "castle_info_no", b.CastleNo, "space_num", b.SpaceNum,
				"attacker_user_no", b.Attacker.UserNo, "attacker_user_level", b.Attacker.LordLevel, "attacker_nick_name", b.Attacker.Nick,
				"attacker_leader_mercenary_info_no", b.AttackerLeader, "attacker_guild_name", b.AttackerGuild.Name, "attacker_guild_no", b.AttackerGuild.No,
				"attacker_guild_icon", b.AttackerGuild.Icon, "defender_user_no", b.Defender == null ? 0 : b.Defender.UserNo,
				"defender_user_level", b.Defender == null ? 0 : b.Defender.LordLevel, "defender_nick_name", b.Defender == null ? "" : b.Defender.Nick,
				"defender_leader_mercenary_info_no", b.Defender == null ? 0 : b.Defender.LeaderInfoNo, "defender_guild_name", b.DefenderGuild == null ? "" : b.DefenderGuild.Name,
				"defender_guild_no", b.DefenderGuild == null ? 0 : b.DefenderGuild.No, "defender_guild_icon", b.DefenderGuild == null ? 0 : b.DefenderGuild.Icon,
				"result", b.Win ? 1 : 0, "play_dt", b.PlayDt)));
		}

		// What the client sent of a battle, to play it again (the parties kept deflated, as its sequence came). 404 no such battle.
		JsonData StruggleReplay(Account a, JsonData r)
		{
			StruggleBattle b = mStruggleBattles.FirstOrDefault(x => x.Seq == Json.Int(r, "history_seq"));
			if (b == null) throw new Fail(404);
			return Json.Obj("replay_data", Json.Arr(new[] { b }, x => Json.Obj("random_seed", x.RandomSeed, "sequence", x.Sequence,
				"attacker_replay_info", Compress(x.AttackerInfo), "defender_replay_info", Compress(x.DefenderInfo))));
		}

		#endregion
	}
}

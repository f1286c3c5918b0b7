// The game server's stand-in: a player's part in a guild, and the guilds themselves (shared by their members' accounts,
// kept by the Game).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Account
	{
		public Guild Guild;					// null: in no guild
		public string GuildGrade = "G";		// "M" master, "E" elder, "G" member
		public int GuildAttendanceDay, GuildRewardDay, GuildJoinDay;
		public int GuildDailyPoint, GuildWeeklyPoint, GuildPointDay, GuildPointWeek;
		public int GuildBattleDay, GuildBattlePlays, GuildBattleAdds;	// the day's guild battles played and bought
		public Battle GuildBattle;										// the guild battle being fought
		public int StruggleAp = StruggleApMax;							// the guild struggle's battle points (guild battles give more)
		public List<StruggleReward> StruggleRewards = new List<StruggleReward>();	// the closed seasons' rewards waiting
		public int StruggleOccupyPoints;							// the season's occupy points of the spaces this member left

		// A reward of a closed season: the player's own or its guild's; its item type, kind and count.
		public class StruggleReward { public bool Guild; public int[] Reward; }

		public const int StruggleApMax = 5;

		// The leader of the first party (the lord's own face when no party was saved).
		public int LeaderInfoNo
		{
			get
			{
				PartySlot leader = Parties.FirstOrDefault(p => p.IsLeader == 1);
				Hero hero = leader == null ? null : Heroes.FirstOrDefault(h => h.No == leader.HeroNo);
				return hero != null ? hero.InfoNo : LordInfoNo;
			}
		}

		public bool IsTodayGuildAttendance { get { return GuildAttendanceDay == Today; } }

		// What the member gave the guild today and this week.
		public void AddGuildPoint(int point)
		{
			if (GuildPointDay != Today) { GuildPointDay = Today; GuildDailyPoint = 0; }
			if (GuildPointWeek != Guild.Week) { GuildPointWeek = Guild.Week; GuildWeeklyPoint = 0; }
			GuildDailyPoint += point;
			GuildWeeklyPoint += point;
		}
	}

	public class Guild
	{
		public int No, Icon, Level = 1, Gp, JoinType = 1, Created = Account.Today;
		public string Name, Notice = "", Description = "";
		public int FameExp, PeaceExp, ResearchExp;
		public Account Master;
		public readonly List<Account> Members = new List<Account>();
		public readonly List<Account> Requests = new List<Account>();
		public readonly Dictionary<int, int> Attendance = new Dictionary<int, int>();	// day -> members who attended
		public readonly List<BattleScore> BattleScores = new List<BattleScore>();			// each member's guild battle score a day
		public readonly Dictionary<int, int> OccupyPoints = new Dictionary<int, int>();	// castle -> the struggle's points of the spaces it lost

		public class BattleScore { public int Day, Score; public Account Member; }

		// Weeks start on day 0 of the unix clock (a Thursday) and last 7 days.
		public static int Week { get { return Account.Today / 7; } }

		public int AttendanceOn(int day) { int n; return Attendance.TryGetValue(day, out n) ? n : 0; }

		// The days of this week the guild attended (a member or more came), today included.
		public int WeekAttendance { get { return Enumerable.Range(Week * 7, 7).Count(d => AttendanceOn(d) > 0); } }

		public Account Member(int user_no) { return Members.FirstOrDefault(m => m.UserNo == user_no); }
	}
	// A raid boss: a guild's (summoned with guild points), the nether gate's, or a hidden boss a player found (its Owner); fought by
	// many, each fighter's damage kept as their score.
	public class Raid
	{
		public const int Prepare = 0, Progress = 1, Killed = 7, Failed = 9;

		public int Seq, BossBattleInfoNo, BossInfoNo, Level, Zone, NeedAp, Status, StartDt, EndDt;
		public string Map;
		public long MaxHp, Hp;
		public Guild Guild;
		public Account Owner;
		public readonly Dictionary<Account, Score> Scores = new Dictionary<Account, Score>();

		public class Score { public long Damage; public int Battles, Attacks, LastAp; }

		public Score Of(Account a) { Score s; if (!Scores.TryGetValue(a, out s)) Scores[a] = s = new Score(); return s; }

		// Its status now: a boss left alive past its end has failed.
		public int StatusNow { get { return Status == Progress && EndDt <= Account.Now ? Failed : Status; } }
	}

	// A space of a castle held by a member in the guild struggle: the party that defends it, since when, the defences it fought.
	public class StruggleSpace
	{
		public int CastleNo, SpaceNum, StartDt, DefenceCount, TalentSection;
		public Account Holder;
		public readonly List<Account.PartySlot> Party = new List<Account.PartySlot>();

		public int LeaderInfoNo
		{
			get
			{
				Account.PartySlot leader = Party.FirstOrDefault(p => p.IsLeader == 1);
				Account.Hero hero = leader == null ? null : Holder.Heroes.FirstOrDefault(h => h.No == leader.HeroNo);
				return hero == null ? 0 : hero.InfoNo;
			}
		}
	}

	// A battle of the struggle, with what the client sent to play it again.
	public class StruggleBattle
	{
		public int Seq, CastleNo, SpaceNum, PlayDt, RandomSeed, AttackerLeader;
		public bool Win;
		public Account Attacker, Defender;		// Defender null: the castle's stand-ins
		public Guild AttackerGuild, DefenderGuild;
		public string Sequence, AttackerInfo, DefenderInfo;
	}
}

// The game server's stand-in: an account's social state (mailbox).
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Account
	{
		// A mailbox entry: text (type 10 or below) or a reward (target type Types.REWARD_TYPE_*: 1 item, 2 equip, 3 hero) sent by
		// a player or by the game (SendUserNo 0).
		public class Mail { public int No, Type, SendUserNo, LeaderInfoNo, TargetType, InfoNo, Count, Expire; public string Nick, Msg; public bool New = true; }

		public List<Mail> Mails = new List<Mail>();
		public int LastLogin = Now, LastConnect = Now;		// when the account last logged in; when it last sent a command
		public int NextMailNo = 1;
		public List<int> Friends = new List<int>();			// user numbers of the account's friends (a friendship is on both accounts)
		public List<int> Invites = new List<int>();			// user numbers that invited this account, oldest first
		public Dictionary<int, int> HelperUsed = new Dictionary<int, int>();	// helper's user number -> when a battle last started with them
		public Dictionary<int, int> HonorSent = new Dictionary<int, int>();	// friend's user number -> the day honor was last sent to them
		public const int InviteNotify = 21, FriendNotify = 22;	// the friends popup's red dots: an invitation came, a friend was added

		// The hero the account shows to others: its party leader, else its first hero; null with no hero.
		public Hero Leader
		{
			get
			{
				PartySlot slot = Parties.FirstOrDefault(p => p.IsLeader == 1);
				Hero leader = slot == null ? null : Heroes.FirstOrDefault(h => h.No == slot.HeroNo);
				return leader ?? Heroes.FirstOrDefault();
			}
		}

		public Dictionary<int, int> AchieveLevels = new Dictionary<int, int>();	// achievement group -> the level whose reward is next (from 1)
		public int HonorGifts, AchieveRewards;	// honor gifts sent, achievement rewards taken

		public List<int> EventRewards = new List<int>();	// the lord level event's rewards taken (their levels)
		public bool JumpingRewardTaken;

		public List<int> BookRewards = new List<int>();	// the monster book sets whose reward was taken
		public int AttendanceNewCount;			// the new-player attendance's days stamped (a new account starts in it); -1: over
		public int AttendanceReturnCount = -1;	// the returning attendance's days stamped; -1: in none

		public Mail SendMail(int type, Account from, string msg, int targetType, int infoNo, int count)
		{
			Mail m = new Mail { No = NextMailNo++, Type = type, SendUserNo = from == null ? 0 : from.UserNo, Nick = from == null ? "" : from.Nick,
				LeaderInfoNo = from == null ? 0 : from.LordInfoNo, Msg = msg, TargetType = targetType, InfoNo = infoNo, Count = count, Expire = Now + 30 * 86400 };
			Mails.Add(m);
			Notify.Add(MailNotify);
			return m;
		}

		public const int MailNotify = 10;	// the mailbox's red dot (noti_type)
	}
}

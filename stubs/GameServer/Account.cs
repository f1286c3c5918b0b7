// The game server's stand-in: one player's account as kept in memory (user, lord, heroes, items, equipment, parties, progress).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		public partial class Hero { public int No, InfoNo, Exp; }
		public class Item { public int No, InfoNo, Count; }
		public partial class Equip { public int No, InfoNo; }
		public class PartySlot { public int SortNo, SlotNo, HeroNo, IsLeader; }
		public class Talent { public int Section, InfoNo, Count; }

		// Values a new account starts with.
		public const int StartGold = 10000, StartAp = 30, ApMax = 30, ApChargeSeconds = 300;

		public int UserNo;
		public string SnsUid, Pw, Nick, DeviceId, Adid, Session, PushKey;
		public int DevicePw;
		public bool Withdrawn, PushOn = true;
		public int PushKinds = -1;		// the alarm kinds switched on (a bit each, as the client sends them); -1 until it sends them

		public int LordNo = 1, LordInfoNo, LordLevel = 1, LordExp;
		public int Gold = StartGold, Star, DragonOrb, Point, Ap = StartAp, ApChargeDt;
		public int VipLevel, TotalPaidStar, NetherPoint;
		public int TalentMaxPoint;

		public List<Hero> Heroes = new List<Hero>();
		public List<Item> Items = new List<Item>();
		public List<Equip> Equips = new List<Equip>();
		public List<PartySlot> Parties = new List<PartySlot>();
		public Dictionary<int, int> PartyTalents = new Dictionary<int, int>();	// sort_no -> talent section
		public List<Talent> Talents = new List<Talent>();
		public List<int> ClearedStages = new List<int>();
		public HashSet<int> Tutorials = new HashSet<int>();
		public HashSet<int> Notify = new HashSet<int>();
		public string SaleLockInfo = Convert.ToBase64String(NetUtil.CompressSharpZipLib(new byte[0]));	// as the client sends it: deflated, base64
		public int AttendanceCount, AttendanceDay;

		public static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
		public static int Today { get { return Now / 86400; } }

		// AP comes back one point per ApChargeSeconds up to ApMax; ApChargeDt is when the last point came.
		public void ChargeAp()
		{
			int now = Now;
			if (Ap >= ApMax) { ApChargeDt = now; return; }
			int points = (now - ApChargeDt) / ApChargeSeconds;
			Ap = Math.Min(ApMax, Ap + points);
			ApChargeDt = Ap >= ApMax ? now : ApChargeDt + points * ApChargeSeconds;
		}
	}
}

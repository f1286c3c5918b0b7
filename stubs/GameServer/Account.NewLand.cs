// The game server's stand-in: an account's new land (its home land, the lands it explored and holds, the heroes posted on
// them, its counters of the day and what its battles left).
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		// A land: explored (status 1, temporary) until registered on a slot of its owner (status 0).
		public class Land
		{
			public int Seq, OwnerNo, Position = -1, Type, Status, MiningItem, MiningItemByMin, MiningGoldByMin, MinedFrom, RewardFrom, ProtectUntil, Lat, Lon;
			public int[] Tower = new int[3], TowerUntil = new int[3];	// the attack, defence and hp towers' levels, until when they last
			public string Name;
			public bool Renamed;
			public List<PartySlot> Posted = new List<PartySlot>();
		}

		public bool GpsAgree;
		public List<Land> Lands = new List<Land>();

		// The home land: its level and level-up points, its five upgrade tracks (1: none yet), what it stores, its reward time.
		public int HomeLandLevel = 1, LevelUpPoint, MiningPlus = 1, StoragePlus = 1, DefensePlus = 1, HpPlus = 1, AttackPlus = 1;
		public int GoldStorage, HomeRewardFrom = Now;
		public Dictionary<int, int> StoneStorage = new Dictionary<int, int>();	// item_info_no -> count
		public string ProvocationMessage = "";

		// The day's counters (LandDay), the plunders left and when the next comes, the axes gathered.
		public int LandDay, LandSearches, LandOccupies, Reclaims, EventPlunders, PlunderLeft = -1, PlunderFrom, AxCount;
		public int PlunderTarget;	// the user number of the home land offered to plunder
		public int OccupyTarget;	// the seq of the land offered (or held) to occupy

		// A land another account took from a slot of this one: it may be taken back until Until.
		public class LostLand { public int LandSeq, Position, TakerNo, Until, Battle; }
		public List<LostLand> LostLands = new List<LostLand>();

		// A hero the account registered for its guild to hire (and what it earned), and one it hired from a guild member onto a
		// land of its own (LandSeq 0: the home land).
		public class Soldier { public int Seq, HeroNo, Registered, EarnedGold, UseCount; }
		public class HiredSoldier { public int Seq, LandSeq, OwnerNo, HeroNo, LeftUse; }
		public List<Soldier> Soldiers = new List<Soldier>();
		public List<HiredSoldier> Hired = new List<HiredSoldier>();
	}
}

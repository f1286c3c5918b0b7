// The game server's stand-in: what an account keeps of its PvE battles (stage clears and stars, the battle being fought).
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		public class StageRecord { public int BestStar, ClearCount; }

		// A started battle: its stage, the party, each wave's monsters and the wave rewards drawn for it, its exp boost (tenths).
		public class Battle
		{
			public string No;
			public int StageInfoNo, FieldType, Continues, Boost;
			public List<int> Party = new List<int>();
			public List<List<Monster>> Waves = new List<List<Monster>>();
			public List<Reward> Rewards = new List<Reward>();
		}

		public class Monster { public int No, InfoNo, Slot, Level, Gold; }
		public class Reward { public int Wave, Type, InfoNo, Count; }

		// An expedition under way: its explore_info row, the hero sent, when it set out.
		public class Expedition { public int No, InfoNo, Region, HeroNo, Start; }
		public List<Expedition> Expeditions = new List<Expedition>();
		public int NextExpeditionNo = 1, QuickExploreDay, QuickExplores;

		public Dictionary<int, StageRecord> Stages = new Dictionary<int, StageRecord>();
		public Dictionary<int, int> FieldRewardsTaken = new Dictionary<int, int>();	// field_info_no -> clear rewards taken
		public Battle CurrentBattle;
		public int ForceClearDay, ForceClearUsed;	// the day of the last sweeps, and how many that day

		// Today's plays of the special fields (they start again each day): the daily dungeon's plays and those bought, each elite
		// stage's tries and those bought, the clear tickets used and bought.
		public class DayPlays
		{
			public int Day, DailyPlays, DailyBought, TicketsUsed, TicketsBought;
			public Dictionary<int, int> EliteTries = new Dictionary<int, int>(), EliteBought = new Dictionary<int, int>();
		}
		DayPlays mPlays = new DayPlays();
		public DayPlays Plays { get { if (mPlays.Day != Today) mPlays = new DayPlays { Day = Today }; return mPlays; } }
		public int NextBattleNo = 1;

		public StageRecord Stage(int stage_info_no)
		{
			StageRecord r;
			if (!Stages.TryGetValue(stage_info_no, out r)) Stages[stage_info_no] = r = new StageRecord();
			return r;
		}

		// The sweeps used today (none since the day changed).
		public int ForceClearsToday { get { return ForceClearDay == Today ? ForceClearUsed : 0; } }

		public bool IsCleared(int stage_info_no) { return ClearedStages.Contains(stage_info_no); }
	}
}

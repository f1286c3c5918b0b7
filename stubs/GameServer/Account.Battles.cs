// The game server's stand-in: what an account keeps of its PvE battles (stage clears and stars, the battle being fought).
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Account
	{
		public class StageRecord { public int BestStar, ClearCount; }

		// A started battle: its stage, the party, each wave's monsters and the wave rewards drawn for it.
		public class Battle
		{
			public string No;
			public int StageInfoNo, FieldType, Continues;
			public List<int> Party = new List<int>();
			public List<List<Monster>> Waves = new List<List<Monster>>();
			public List<Reward> Rewards = new List<Reward>();
		}

		public class Monster { public int No, InfoNo, Slot, Level, Gold; }
		public class Reward { public int Wave, Type, InfoNo, Count; }

		public Dictionary<int, StageRecord> Stages = new Dictionary<int, StageRecord>();
		public Dictionary<int, int> FieldRewardsTaken = new Dictionary<int, int>();	// field_info_no -> clear rewards taken
		public Battle CurrentBattle;
		public int ForceClearDay, ForceClearUsed;	// the day of the last sweeps, and how many that day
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

		// Adds count of an item kind to the account (one stack a kind) and returns the stack.
		public Item AddItemCount(int item_info_no, int count)
		{
			Item item = Items.FirstOrDefault(i => i.InfoNo == item_info_no);
			if (item == null)
			{
				item = new Item { No = Items.Count == 0 ? 1 : Items.Max(i => i.No) + 1, InfoNo = item_info_no };
				Items.Add(item);
			}
			item.Count += count;
			return item;
		}
	}
}

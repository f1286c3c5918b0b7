// The game server's stand-in: an account's colosseum record and its place in the infinite tower.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	public partial class Account
	{
		// Colosseum: rank 0 until the account first opens the colosseum; plays (free and paid) counted per day; the next match
		// waits for RestartAt.
		public int PvpRank, PvpWin, PvpLose, PvpStreak, PvpPlays, PvpPaidPlays, PvpPlayDay, PvpRestartAt;
		public List<int> PvpEnemies = new List<int>();	// the user numbers of the last enemy list handed out

		// Event PvP: the party and the rank (0 not joined) of each event joined, by event_pvp_seq; the last enemy list.
		public Dictionary<int, List<PartySlot>> EventParties = new Dictionary<int, List<PartySlot>>();
		public Dictionary<int, int> EventRanks = new Dictionary<int, int>();
		public List<int> EventEnemies = new List<int>();

		// Infinite ordeal: the floor reached, resets and free buffs of the day, the battle running.
		public int OrdealStage = 1, OrdealResets, OrdealBuffs, OrdealDay, OrdealReward;
		public string OrdealBattle;

		// Infinite challenge: today's run (floor, status, floors bought, resets), the opponent of the floor, the floors cleared,
		// and what the party has left (mercenary_no -> hp, ap, sp, bp).
		public int ChallengeStage = 1, ChallengeStatus, ChallengeBought, ChallengeResets, ChallengeDay;
		public string ChallengeBattle;
		public JsonData ChallengeTarget;
		public List<JsonData> ChallengeCleared = new List<JsonData>();
		public Dictionary<int, int[]> ChallengeParty = new Dictionary<int, int[]>();
	}
}

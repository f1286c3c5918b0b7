// The game server's stand-in: the parties a new account starts with.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Account
	{
		// The practice hero's number (the client's cTutorialManager.TUTORIAL_HERO_NO): no account owns it; the client adds it to
		// the heroes while the tutorial runs, and the teams it saves may hold it.
		public const int PracticeHero = -999;

		// The social team and the four mission teams (sort numbers 1-5) of a new account that has none: its first five heroes,
		// the first the leader. Register gives no hero (its hero_no is the lord's), and every team save asks each of these teams
		// for a leader the client knows: with no hero, the practice hero leads each team from the first slot, where the
		// tutorial puts it in an empty team.
		public void FirstParties()
		{
			if (Parties.Count > 0) return;
			List<int> heroes = Heroes.Count > 0 ? Heroes.Take(5).Select(h => h.No).ToList() : new List<int> { PracticeHero };
			foreach (int team in Enumerable.Range(1, 5))
				for (int slot = 0; slot < heroes.Count; slot++)
					Parties.Add(new PartySlot { SortNo = team, SlotNo = slot, HeroNo = heroes[slot], IsLeader = slot == 0 ? 1 : 0 });
		}
	}
}

// The game server's stand-in: the parties a new account starts with.
using System.Linq;

namespace GameServer
{
	public partial class Account
	{
		// The social team and the four mission teams (sort numbers 1-5) of a new account that has none: its first five heroes,
		// the first the leader.
		public void FirstParties()
		{
			if (Parties.Count > 0) return;
			foreach (int team in Enumerable.Range(1, 5))
				for (int slot = 0; slot < 5 && slot < Heroes.Count; slot++)
					Parties.Add(new PartySlot { SortNo = team, SlotNo = slot, HeroNo = Heroes[slot].No, IsLeader = slot == 0 ? 1 : 0 });
		}
	}
}

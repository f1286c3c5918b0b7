// The game server's stand-in: what the heroes area keeps of an account (its heroes' growth, costumes, hero slots, talent
// points and battle commands bought, the command sets saved).
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		public const int StartHeroSlots = 50, SkillSlots = 4;

		public class Costume { public int No, InfoNo, EnchantCount, EnchantExp, HeroNo; public bool Visible = true; }

		public int HeroSlots = StartHeroSlots;
		public List<Costume> Costumes = new List<Costume>();
		public Dictionary<int, int[]> CommandSets = new Dictionary<int, int[]>();	// set number -> the attack, defence and utility command
		public HashSet<int> PaidCommands = new HashSet<int>();
		public int TalentBonusPoint;	// talent points bought with stars, on top of TalentMaxPoint

		public partial class Hero
		{
			public int LimitBreak, Strengthen, StrengthenExp;
			public int[] SkillLevel = { 1, 1, 1, 1 }, SkillExp = new int[SkillSlots];
		}

		static int mLastHeroNo;

		// The number a new hero of the account takes: never one a hero of any account had before (the client keys its friends
		// by their leaders' numbers).
		public int NextHeroNo()
		{
			foreach (Hero h in Heroes) if (h.No > mLastHeroNo) mLastHeroNo = h.No;
			return ++mLastHeroNo;
		}

		// A hero given up: its number is not given again.
		public void RemoveHero(Hero h)
		{
			if (h.No > mLastHeroNo) mLastHeroNo = h.No;
			Heroes.Remove(h);
		}
	}
}

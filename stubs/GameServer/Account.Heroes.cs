// The game server's stand-in: what the heroes area keeps of an account (hero slots, talent points bought).
namespace GameServer
{
	public partial class Account
	{
		public const int StartHeroSlots = 50;

		public int HeroSlots = StartHeroSlots;
		public int TalentBonusPoint;	// talent points bought with stars, on top of TalentMaxPoint
	}
}

// The game server's stand-in: what the heroes area keeps of an account (talent points bought).
namespace GameServer
{
	public partial class Account
	{
		public int TalentBonusPoint;	// talent points bought with stars, on top of TalentMaxPoint
	}
}

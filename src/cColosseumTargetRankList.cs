// Ranks of the colosseum opponents around the player, before and after a match (shown on the result popup).
using System.Collections.Generic;

public class cColosseumTargetRankList
{
	public List<cBattleRankInfo> list = new List<cBattleRankInfo>();
}

// The game server's stand-in: an account's shop state (what it bought, its free summons, the store orders it was paid for).
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		public Dictionary<int, int> ShopBuys = new Dictionary<int, int>();		// shop_item_info_no -> times bought
		public Dictionary<int, int> FreeTries = new Dictionary<int, int>();		// shop_item_info_no -> when its last free try was taken
		public HashSet<string> PaidOrders = new HashSet<string>();				// store orders already turned into goods
		public int NickChangedAt;
		public string MailAddress = "";	// where a forgotten password is sent

		public int Bought(int shopItemNo) { int n; return ShopBuys.TryGetValue(shopItemNo, out n) ? n : 0; }

		// Seconds until the row's next free try (0: free now); every freeTryTime seconds one.
		public int FreeTryLeft(int shopItemNo, int freeTryTime)
		{
			int last;
			return FreeTries.TryGetValue(shopItemNo, out last) ? System.Math.Max(0, last + freeTryTime - Now) : 0;
		}
	}
}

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
		public HashSet<string> UsedCoupons = new HashSet<string>();
		public int MonthlyPass, MonthlyPassFrom;						// the monthly pass held (0: none) and the day it began
		public HashSet<int> MonthlyPassDays = new HashSet<int>();		// its days whose item was sent
		public HashSet<string> EventRewardsTaken = new HashSet<string>();	// "attendance_type:idx", ":day" added for daily ones
		public HashSet<int> KeepAliveReached = new HashSet<int>();		// the keep-alive rewards (minutes) the account's stay reached
		public HashSet<int> GrowthPackages = new HashSet<int>();			// the shop groups of the growth packages bought
		public int KeepAliveLogin, KeepAliveBase;						// the login the stay counts from, and the seconds it brought
		public string MailAddress = "";	// where a forgotten password is sent
		public int AccumMileage, MileageGiftsUsed, MileageGiftAt;	// mileage ever earned, the part spent on gifts, when the last gift was taken

		// A trade shop's goods of the day: the row (slot_seq) shown in each slot, the slots bought, the changes bought.
		public class TradeShop { public int Day, Changes; public Dictionary<int, int> Slots = new Dictionary<int, int>(); public HashSet<int> Bought = new HashSet<int>(); }
		public Dictionary<int, TradeShop> TradeShops = new Dictionary<int, TradeShop>();	// by trade_shop_type

		public int Bought(int shopItemNo) { int n; return ShopBuys.TryGetValue(shopItemNo, out n) ? n : 0; }

		// Seconds until the row's next free try (0: free now); every freeTryTime seconds one.
		public int FreeTryLeft(int shopItemNo, int freeTryTime)
		{
			int last;
			return FreeTries.TryGetValue(shopItemNo, out last) ? System.Math.Max(0, last + freeTryTime - Now) : 0;
		}
	}
}

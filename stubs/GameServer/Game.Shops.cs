// The game server's stand-in: the shops (rows of shop_item_info), what a row costs and gives, and the summons it draws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		// money_type of shop_item_info.
		const int CostGold = 1, CostStar = 2, CostItem = 3, CostCash = 4, CostDragonOrb = 5;
		// item_type of item_info that is a currency rather than an item of the inventory.
		const int ItemStar = 9, ItemAp = 11, ItemGold = 13, ItemHonor = 10;
		// janggumai_target_type: what a summon draws.
		const int DrawItem = 1, DrawEquip = 2, DrawHero = 3;
		// The shop group of the event shop (open while it has rows); client_buy_type of the row that sells a new nick.
		const int EventShopGroup = 1000, NickChangeRow = 8;
		const int NickChangeWait = 7 * 86400;
		// The item whose count is the account's mileage; the unspent accumulated mileage that earns its gift.
		const int MileageItem = 10352, MileageGiftAt = 65000;
		// What that gift is (an item and how many, by mail).
		const int MileageGiftItem = 70003, MileageGiftCount = 5;

		partial void AddShops()
		{
			On(ServerCmd.GET_SHOP_LIST, GetShopList);
			On(ServerCmd.BUY_SHOP_ITEM, BuyShopItem);
			On(ServerCmd.IS_EVENT_SHOP_OPEN, (a, r) => Json.Obj("is_open", ShopRows().Any(s => s.Group == EventShopGroup) ? 1 : 0));
			On(ServerCmd.GET_EVENT_SHOP_LIST, GetEventShopList);
			On(ServerCmd.CHANGE_NICK_NAME, ChangeNickName);
			On(ServerCmd.CHANGE_PASSWORD, ChangePassword);
			On(ServerCmd.GET_ACCUM_MILEAGE, (a, r) => AccumMileage(a));
			On(ServerCmd.BUY_ACCUM_MILEAGE_REWARD, MileageGift);
			On(ServerCmd.GET_TRADE_SHOP_INFO, (a, r) => TradeShopInfo(a, Json.Int(r, "trade_shop_type")));
			On(ServerCmd.CHANGE_TRADE_SHOP_INFO, ChangeTradeShop);
			On(ServerCmd.BUY_TRADE_SHOP, BuyTradeShop);
			On(ServerCmd.GET_MONTHLY_SHOP_ITEM_LIST, (a, r) => Json.Obj("list", Json.Arr(MonthlyRows(), MonthlyJson)));
			On(ServerCmd.GET_MY_MONTHLY_SHOP_INFO, MyMonthlyPass);
			On(ServerCmd.GET_MONTHLY_SHOP_ITEM_DAILY_REWARD, MonthlyDailyRewards);
			On(ServerCmd.CHECK_GROWTH_LORD_PACKAGE, (a, r) =>
			{
				int group = Json.Int(r, "shop_group_no");
				return Json.Obj("shop_group_no", group, "is_already_buy", a.GrowthPackages.Contains(group) ? 1 : 0);
			});
			On(ServerCmd.BUY_GROWTH_LORD_PACKAGE, BuyGrowthPackage);
			On(ServerCmd.GET_EVENT_REWARD_INFO, (a, r) => Json.Obj("attendance_event_list", Json.Arr(EventRewardRows().Select(f => int.Parse(f[0])).Distinct()
				.Where(t => EventRewardOpen(a, t)), t => Json.Obj("attendance_type", t, "status", (int)cRewardInfo.EStatus.Active))));
			On(ServerCmd.GET_EVENT_REWARD_DETAIL_INFO, (a, r) => EventRewardDetail(a, Json.Int(r, "attendance_type")));
			On(ServerCmd.RECEIVE_EVENT_REARD, ReceiveEventReward);
			On(ServerCmd.USE_COUPON_MESSAGE, (a, r) => UseCoupon(a, r, true));
			On(ServerCmd.USE_COUPON_MESSAGE_HIDE_USER, (a, r) => UseCoupon(a, r, true));
			On(ServerCmd.USE_COUPON_DIRECT, (a, r) => UseCoupon(a, r, false));
			On(ServerCmd.GET_TAPJOY_GIFT, (a, r) => UseCoupon(a, Json.Str(r, "coupon_code"), true));	// an offerwall's gift: its item id a coupon
			ReadSchedule();
			// The scheduled events, and the shop groups sold step by step (shop_item_info rows with a step_no).
			On(ServerCmd.HOT_TIME_EVENT, (a, r) => Json.Obj("all_events", Json.Arr(mHotTimes, e => e),
				"step_shop_group_no_list", Json.Arr(ShopRows().Where(s => int.Parse(s.F[28]) > 0).Select(s => s.Group).Distinct(), g => Json.Obj("shop_group_no", g))));
			On(ServerCmd.HERO_BUFF_EVENT, (a, r) => Json.Obj("recommended_hero_list", Json.Arr(mHeroBuffs, e => e)));
		}

		#region events

		// The operator's schedule (data/schedule.txt, read at start; '#' begins a note): a "hot" row a hot-time event, a "buff"
		// row a hero's buff, with the fields below in their order; a date (yyyy-MM-dd, UTC) is sent as its unix time.
		static readonly string[] HotTimeFields = { "event_seq", "event_name", "event_type", "event_value", "stage_type", "stage_value",
			"start_date_unix", "end_date_unix", "start_time", "end_time", "day_of_week" };
		static readonly string[] HeroBuffFields = { "mercenary_info_no", "hp_buff", "str_buff", "def_buff", "int_buff", "dex_buff", "spd_buff",
			"buff_type", "map_type", "map_info_no", "boost_info_no" };
		readonly List<JsonData> mHotTimes = new List<JsonData>(), mHeroBuffs = new List<JsonData>();

		void ReadSchedule()
		{
			string file = Path.Combine(mDataDir, "schedule.txt");
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] f = line.Split('#')[0].Trim().Split('|');
				if (f[0] == "hot" && f.Length == HotTimeFields.Length + 1) mHotTimes.Add(ScheduleRow(f, HotTimeFields));
				else if (f[0] == "buff" && f.Length == HeroBuffFields.Length + 1) mHeroBuffs.Add(ScheduleRow(f, HeroBuffFields));
			}
		}

		static JsonData ScheduleRow(string[] f, string[] fields)
		{
			JsonData row = Json.Obj();
			for (int i = 0; i < fields.Length; i++)
			{
				int n;
				DateTime day;
				if (int.TryParse(f[i + 1], out n)) row[fields[i]] = n;
				else if (DateTime.TryParseExact(f[i + 1], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out day))
					row[fields[i]] = (int)new DateTimeOffset(day, TimeSpan.Zero).ToUnixTimeSeconds();
				else row[fields[i]] = f[i + 1];
			}
			return row;
		}

		#endregion

		// A shop_item_info row (31 columns); columns 18 and 19, which the client skips, hold the item the row gives and how many.
		class ShopRow
		{
			public string[] F;
			public int No { get { return int.Parse(F[0]); } }
			public int Group { get { return int.Parse(F[2]); } }
			public int MoneyType { get { return int.Parse(F[9]); } }
			public int PayItem { get { return int.Parse(F[10]); } }
			public int Sale { get { return int.Parse(F[12]); } }
			public int Straight { get { return int.Parse(F[13]); } }
			public int GiveItem { get { return int.Parse(F[18]); } }
			public int GiveCount { get { return int.Parse(F[19]); } }
			public int BonusPercent { get { return int.Parse(F[20]); } }
			public int Limit { get { return int.Parse(F[21]); } }
			public int FreeTry { get { return int.Parse(F[24]); } }
			public int BuyType { get { return int.Parse(F[25]); } }
			public bool SaveMileage { get { return F[27] == "1"; } }
		}

		IEnumerable<ShopRow> ShopRows()
		{
			return Rows("shop_item_info").Where(f => f.Length == 31 && f[30] == "A").Select(f => new ShopRow { F = f });
		}

		JsonData ShopRowJson(Account a, ShopRow s)
		{
			string[] f = s.F;
			return Json.Obj("shop_item_info_no", s.No, "shop_group_no", s.Group, "sort_no", int.Parse(f[3]), "name", f[4], "description", f[5],
				"icon", f[8], "money_type", s.MoneyType, "item_info_no", s.PayItem, "prime_cost", int.Parse(f[11]), "sale_cost", s.Sale,
				"straight_discount", s.Straight, "product_code", f[14], "adjust_code", f[15], "is_promotion", f[16], "is_sale_date", f[17],
				"sale_start_time_unix", 0, "sale_end_time_unix", 0, "provide_bonus_percent", s.BonusPercent, "provide_item_info_no", s.GiveItem,
				"provide_item_cnt", s.GiveCount, "provide_item_insert_type", 0, "vip_bonus_percent", 0, "buy_count_limit", s.Limit,
				"buy_count", a.Bought(s.No), "next_limit_reset_unix", 0, "client_buy_type", s.BuyType,
				"buy_count_limit_reset_type", int.Parse(f[22]), "buy_count_limit_reset_value", int.Parse(f[23]),
				"step_no", int.Parse(f[28]), "step_time_limit", int.Parse(f[29]));
		}

		// One shop group's rows, with the account's counts, and the wait until each free try.
		JsonData GetShopList(Account a, JsonData r)
		{
			int group = Json.Int(r, "shop_group_no");
			List<ShopRow> rows = ShopRows().Where(s => s.Group == group).ToList();
			return Json.Obj("list", Json.Arr(rows, s => ShopRowJson(a, s)),
				"free_try_list", Json.Arr(rows.Where(s => s.FreeTry > 0), s => Json.Obj("shop_item_info_no", s.No, "free_try_second", s.FreeTry,
					"remain_try_second", a.FreeTryLeft(s.No, s.FreeTry))));
		}

		// The event shop's rows; 401 while it has none.
		JsonData GetEventShopList(Account a, JsonData r)
		{
			List<ShopRow> rows = ShopRows().Where(s => s.Group == EventShopGroup).ToList();
			if (rows.Count == 0) throw new Fail(401);
			return Json.Obj("list", Json.Arr(rows, s => ShopRowJson(a, s)));
		}

		// buy_straight above 1 is a repeated summon at the straight price. A row with a free try waiting is free.
		// 404 no such row, 414 its buy limit reached, 402 not enough to pay, 403 a store row with no order paid for it.
		JsonData BuyShopItem(Account a, JsonData r)
		{
			int no = Json.Int(r, "shop_item_info_no"), count = Json.Int(r, "buy_cnt"), straight = Json.Int(r, "buy_straight");
			string order = Json.Str(r, "order_id"), auth = Json.Str(r, "auth_key");
			ShopRow s = ShopRows().FirstOrDefault(x => x.No == no);
			if (s == null || count < 1) throw new Fail(404);
			if (s.Limit > 0 && a.Bought(no) + count > s.Limit) throw new Fail(414);
			if (s.FreeTry > 0 && a.FreeTryLeft(no, s.FreeTry) == 0)
				a.FreeTries[no] = Account.Now;
			else
				Pay(a, s, (straight > 1 ? s.Sale - s.Straight : s.Sale) * count, order, auth);
			a.ShopBuys[no] = a.Bought(no) + count;
			Goods got = new Goods();
			if (s.MoneyType == CostDragonOrb)
				a.SendMail(MailReward, null, "", Types.REWARD_TYPE_ITEM, s.GiveItem, s.GiveCount * count);	// dragon orb goods come by mail
			else
				got = GiveGoods(a, s.GiveItem, s.GiveCount * count, s.BonusPercent);
			if (s.MoneyType == CostCash)
				Paid(a, s, got);
			// The money as it is now, beside the result and in it (the shop rows read it from one, the list rows from the other).
			JsonData reply = Json.Obj("result", got.Reply(), "vip_level", a.VipLevel, "total_paid_star", a.TotalPaidStar);
			foreach (JsonData to in new[] { reply, reply["result"] })
			{
				to["current_gold"] = a.Gold;
				to["current_star"] = a.Star;
				to["current_ap"] = a.Ap;
				to["current_yongok"] = a.DragonOrb;
			}
			return reply;
		}

		// What a store payment adds besides the goods: the stars paid for count to the VIP level (vip_level_info: the highest level
		// whose paid amount is reached), and a row that saves mileage gives its price in mileage.
		void Paid(Account a, ShopRow s, Goods got)
		{
			a.TotalPaidStar += got.Star;
			a.VipLevel = Rows("vip_level_info").Where(f => f.Length == 2 && int.Parse(f[1]) <= a.TotalPaidStar).Select(f => int.Parse(f[0])).DefaultIfEmpty(0).Max();
			if (!s.SaveMileage) return;
			GiveGoods(a, MileageItem, s.Sale, 100, got);
			a.AccumMileage += s.Sale;
		}

		JsonData AccumMileage(Account a)
		{
			return Json.Obj("accum_mileage", a.AccumMileage, "usage_mileage", a.MileageGiftsUsed, "last_use_time_unix", a.MileageGiftAt);
		}

		#region trade shops

		// trade_shop_info rows (12 columns) of a trade shop type: several goods (slot_seq) for each slot (slot_no).
		List<string[]> TradeRows(int type)
		{
			return Rows("trade_shop_info").Where(f => f.Length == 12 && f[11] != "D" && f[2] == type.ToString()).ToList();
		}

		// The account's goods of a trade shop today: a new day (or a change bought) draws one row for each slot.
		Account.TradeShop TradeShopOf(Account a, int type, bool change = false)
		{
			Account.TradeShop shop;
			if (!a.TradeShops.TryGetValue(type, out shop) || shop.Day != Account.Today)
				a.TradeShops[type] = shop = new Account.TradeShop { Day = Account.Today };
			else if (!change)
				return shop;
			shop.Slots.Clear();
			shop.Bought.Clear();
			foreach (IGrouping<string, string[]> slot in TradeRows(type).GroupBy(f => f[3]))
			{
				string[][] goods = slot.ToArray();
				shop.Slots[int.Parse(slot.Key)] = int.Parse(goods[mRandom.Next(goods.Length)][4]);
			}
			return shop;
		}

		JsonData TradeShopInfo(Account a, int type)
		{
			Account.TradeShop shop = TradeShopOf(a, type);
			List<string[]> rows = TradeRows(type).Where(f => shop.Slots.Any(x => x.Key.ToString() == f[3] && x.Value.ToString() == f[4])).ToList();
			return Json.Obj("next_change_left_sec", 86400 - Account.Now % 86400, "need_star_for_forced_change", TradeShopChangeStars,
				"max_change_cnt", TradeShopChanges, "today_use_change_cnt", shop.Changes, "current_star", a.Star,
				"trade_shop_slot_list", Json.Arr(rows, f => Json.Obj("slot_no", int.Parse(f[3]), "slot_seq", int.Parse(f[4]), "target_type", int.Parse(f[8]),
					"target_info_no", int.Parse(f[9]), "target_cnt", int.Parse(f[10]), "trade_item_info_no", int.Parse(f[6]), "cost", int.Parse(f[7]),
					"is_buy", shop.Bought.Contains(int.Parse(f[3])) ? 1 : 0)));
		}

		// New goods for stars before the day's change: 403 the day's changes used, 402 too few stars.
		JsonData ChangeTradeShop(Account a, JsonData r)
		{
			int type = Json.Int(r, "trade_shop_type");
			Account.TradeShop shop = TradeShopOf(a, type);
			if (shop.Changes >= TradeShopChanges) throw new Fail(403);
			if (a.Star < TradeShopChangeStars) throw new Fail(402);
			a.Star -= TradeShopChangeStars;
			TradeShopOf(a, type, true).Changes++;
			return TradeShopInfo(a, type);
		}

		// A slot's goods for the shop's tokens, sent to the mailbox: 404 not today's goods, 409 bought already, 402 too few tokens.
		JsonData BuyTradeShop(Account a, JsonData r)
		{
			int type = Json.Int(r, "trade_shop_type"), slot = Json.Int(r, "slot_no"), seq = Json.Int(r, "slot_seq");
			Account.TradeShop shop = TradeShopOf(a, type);
			int shown;
			string[] f = TradeRows(type).FirstOrDefault(x => x[3] == slot.ToString() && x[4] == seq.ToString());
			if (f == null || !shop.Slots.TryGetValue(slot, out shown) || shown != seq) throw new Fail(404);
			if (shop.Bought.Contains(slot)) throw new Fail(409);
			int payItem = int.Parse(f[6]), cost = int.Parse(f[7]);
			Account.Item pay = a.ItemOf(payItem);
			if (pay == null || pay.Count < cost) throw new Fail(402);
			a.TakeItem(pay, cost);
			shop.Bought.Add(slot);
			a.SendMail(MailReward, null, "", int.Parse(f[8]), int.Parse(f[9]), int.Parse(f[10]));
			return Json.Obj("trade_item_info_no", payItem, "trade_item_cnt", pay.Count);
		}

		#endregion

		#region event rewards

		// The server's event rewards (event_reward_info, 7 columns): attendance_type, idx (what it takes: minutes stayed for keep-alive,
		// the VIP level for VIP level and VIP daily rewards), reward_seq, target type Types.REWARD_TYPE_*, info number, count, icon.
		IEnumerable<string[]> EventRewardRows()
		{
			return Rows("event_reward_info").Where(f => f.Length == 7);
		}

		// The account's stay for keep-alive rewards, as the client reckons it: the minutes of the highest reward reached before this
		// login, and this login's time.
		int KeepAliveSeconds(Account a)
		{
			if (a.KeepAliveLogin != a.LastLogin)
			{
				a.KeepAliveLogin = a.LastLogin;
				a.KeepAliveBase = a.KeepAliveReached.DefaultIfEmpty(0).Max() * 60;
			}
			return a.KeepAliveBase + Account.Now - a.LastLogin;
		}

		// Whether the account has what a reward of the type at idx takes.
		bool EventRewardReached(Account a, int type, int idx)
		{
			switch ((cRewardInfo.EType)type)
			{
				case cRewardInfo.EType.KeepAlive:
					if (KeepAliveSeconds(a) >= idx * 60) a.KeepAliveReached.Add(idx);
					return a.KeepAliveReached.Contains(idx);
				case cRewardInfo.EType.VipLevel:
				case cRewardInfo.EType.VipDaily:
					return a.VipLevel >= idx;
				case cRewardInfo.EType.GrowthLordLevel:
				case cRewardInfo.EType.GrowthLordLevel2:
				case cRewardInfo.EType.GrowthLordLevel3:
					return a.GrowthPackages.Contains(GrowthGroups[type - (int)cRewardInfo.EType.GrowthLordLevel]) && a.LordLevel >= idx;
			}
			return false;
		}

		// The shop group of each growth package, in the order of its reward types (GrowthLordLevel, 2, 3).
		static readonly int[] GrowthGroups = { 101, 102, 103 };

		// The event reward types the account has: a growth package's lord level rewards are its buyers' only.
		static bool EventRewardOpen(Account a, int type)
		{
			int growth = type - (int)cRewardInfo.EType.GrowthLordLevel;
			return growth < 0 || growth >= GrowthGroups.Length || a.GrowthPackages.Contains(GrowthGroups[growth]);
		}

		// A growth package paid in the store (the order the store answered, once): its row's goods, and its lord level rewards open.
		// 404 no such package, 401 bought already, 403 no order paid.
		JsonData BuyGrowthPackage(Account a, JsonData r)
		{
			int group = Json.Int(r, "shop_group_no");
			ShopRow s = ShopRows().FirstOrDefault(x => x.Group == group);
			if (s == null) throw new Fail(404);
			if (a.GrowthPackages.Contains(group)) throw new Fail(401);
			Pay(a, s, s.Sale, Json.Str(r, "order_id"), Json.Str(r, "auth_key"));
			a.GrowthPackages.Add(group);
			Paid(a, s, GiveGoods(a, s.GiveItem, s.GiveCount, s.BonusPercent));
			JsonData reply = EventRewardDetail(a, (int)cRewardInfo.EType.GrowthLordLevel + Array.IndexOf(GrowthGroups, group));
			reply["vip_level"] = a.VipLevel;
			reply["total_paid_star"] = a.TotalPaidStar;
			reply["current_star"] = a.Star;
			return reply;
		}

		// What marks a reward taken: once, or once a day for VIP daily rewards.
		static string EventRewardKey(int type, int idx)
		{
			return type + ":" + idx + (type == (int)cRewardInfo.EType.VipDaily ? ":" + Account.Today : "");
		}

		// The type's rewards and their state: 0 not reached yet, 1 reached (to take), 11 taken.
		JsonData EventRewardDetail(Account a, int type)
		{
			return Json.Obj("attendance_event_detail_list", Json.Arr(EventRewardRows().Where(f => f[0] == type.ToString()), f =>
			{
				int idx = int.Parse(f[1]);
				int status = a.EventRewardsTaken.Contains(EventRewardKey(type, idx)) ? (int)tEventRewardDatailInfo.ERewardStatus.RewardComplete
					: EventRewardReached(a, type, idx) ? (int)tEventRewardDatailInfo.ERewardStatus.RewardWait : (int)tEventRewardDatailInfo.ERewardStatus.DontAchieve;
				return Json.Obj("idx", idx, "reward_seq", int.Parse(f[2]), "target_type", int.Parse(f[3]), "target_info_no", int.Parse(f[4]),
					"target_cnt", int.Parse(f[5]), "icon_sprite_name", f[6], "reward_status", status);
			}));
		}

		// A reached reward of a type to the mailbox; 401 not reached, taken already or no such reward.
		JsonData ReceiveEventReward(Account a, JsonData r)
		{
			int type = Json.Int(r, "attendance_type"), idx = Json.Int(r, "idx");
			List<string[]> rows = EventRewardRows().Where(f => f[0] == type.ToString() && f[1] == idx.ToString()).ToList();
			if (rows.Count == 0 || !EventRewardReached(a, type, idx) || !a.EventRewardsTaken.Add(EventRewardKey(type, idx))) throw new Fail(401);
			foreach (string[] f in rows)
				a.SendMail(MailReward, null, "", int.Parse(f[3]), int.Parse(f[4]), int.Parse(f[5]));
			return Json.Obj();
		}

		#endregion

		#region monthly pass

		// The server's monthly passes (monthly_shop_item_info, 12 columns): number, name, description, icon, prime and sale price,
		// store product, days, the days left from which a renewal is offered, the item and count given each day, status. A pass
		// is sold for money only (the store answers unpaid), so only a test's own call gives one.
		IEnumerable<string[]> MonthlyRows()
		{
			return Rows("monthly_shop_item_info").Where(f => f.Length == 12 && f[11] == "A");
		}

		JsonData MonthlyJson(string[] f)
		{
			JsonData row = Json.Obj("monthly_cash_item_info_no", int.Parse(f[0]), "name", f[1], "description", f[2], "icon", f[3],
				"prime_cost", int.Parse(f[4]), "sale_cost", int.Parse(f[5]), "product_code", f[6], "period", int.Parse(f[7]), "renewal_bonus_day", int.Parse(f[8]));
			for (int i = 1; i <= 5; i++) { row["buy_bonus" + i] = 0; row["buy_bonus" + i + "_cnt"] = 0; }
			for (int i = 1; i <= 3; i++) { row["renewal_bonus" + i] = 0; row["renewal_bonus" + i + "_cnt"] = 0; }
			return row;
		}

		// The account's pass (is_finish 1: bought and running) and its days (S: the day's item sent, F: missed, A: to come); the
		// first look of a day sends the day's item to the mailbox. 401 when the account holds no pass (or it ran out).
		JsonData MyMonthlyPass(Account a, JsonData r)
		{
			string[] f = MonthlyRows().FirstOrDefault(x => x[0] == a.MonthlyPass.ToString());
			int day = Account.Today - a.MonthlyPassFrom + 1;
			if (f == null || day > int.Parse(f[7])) throw new Fail(401);
			if (a.MonthlyPassDays.Add(day))
				a.SendMail(MailReward, null, f[1], Types.REWARD_TYPE_ITEM, int.Parse(f[9]), int.Parse(f[10]));
			return Json.Obj("monthly_cash_item_info_no", a.MonthlyPass, "current_sequence", day, "max_sequence", int.Parse(f[7]), "is_finish", 1,
				"reward_sequence_list", Json.Arr(Enumerable.Range(1, int.Parse(f[7])), d => Json.Obj("sequence", d,
					"status", a.MonthlyPassDays.Contains(d) ? "S" : d < day ? "F" : "A")));
		}

		// What a pass gives each of its days; 404 no such pass.
		JsonData MonthlyDailyRewards(Account a, JsonData r)
		{
			int no = Json.Int(r, "monthly_cash_item_info_no");
			string[] f = MonthlyRows().FirstOrDefault(x => x[0] == no.ToString());
			if (f == null) throw new Fail(404);
			return Json.Obj("list", Json.Arr(Enumerable.Range(1, int.Parse(f[7])), d =>
			{
				JsonData day = Json.Obj("sequence", d);
				for (int i = 1; i <= 5; i++) { day["reward" + i] = i == 1 ? int.Parse(f[9]) : 0; day["reward" + i + "_cnt"] = i == 1 ? int.Parse(f[10]) : 0; }
				return day;
			}));
		}

		#endregion

		// A coupon of the server's coupon table (coupon_info: code, then a reward a row: target type Types.REWARD_TYPE_*, info
		// number, count), once an account: its rewards to the mailbox, or straight into the account. 404 no such coupon, 409 used.
		JsonData UseCoupon(Account a, JsonData r, bool toMailbox)
		{
			return UseCoupon(a, Json.Str(r, "coupon"), toMailbox);
		}

		JsonData UseCoupon(Account a, string code, bool toMailbox)
		{
			List<string[]> rewards = Rows("coupon_info").Where(f => f.Length == 4 && f[0] == code).ToList();
			if (rewards.Count == 0) throw new Fail(404);
			if (!a.UsedCoupons.Add(code)) throw new Fail(409);
			return Json.Obj("coupon_reward_list", Json.Arr(rewards, f =>
			{
				int type = int.Parse(f[1]), infoNo = int.Parse(f[2]), count = int.Parse(f[3]);
				if (!toMailbox) return GiveReward(a, type, infoNo, count);
				a.SendMail(MailReward, null, "", type, infoNo, count);
				return Json.Obj("target_type", type, "target_info_no", infoNo, "target_cnt", count);
			}));
		}

		// A choice coupon's pick (gacha_select_info: status, the coupon's item, target type Types.REWARD_TYPE_*, info number,
		// count), given in place of the coupon the mail holds; 401 no such coupon in the mail, 600 the coupon offers no such pick.
		JsonData ChoiceCoupon(Account a, Account.Mail m, int choice)
		{
			List<string[]> picks = Rows("gacha_select_info").Where(f => f.Length == 5 && f[0] == "A" && m.TargetType == Types.REWARD_TYPE_ITEM && f[1] == m.InfoNo.ToString()).ToList();
			if (picks.Count == 0) throw new Fail(401);
			string[] pick = picks.FirstOrDefault(f => f[3] == choice.ToString());
			if (pick == null) throw new Fail(ParamErr);
			return GiveReward(a, int.Parse(pick[2]), choice, int.Parse(pick[4]));
		}

		// Every MileageGiftAt of mileage earned brings a gift by mail; 402 while less is left unspent on gifts.
		JsonData MileageGift(Account a, JsonData r)
		{
			if (a.AccumMileage - a.MileageGiftsUsed < MileageGiftAt) throw new Fail(402);
			a.MileageGiftsUsed += MileageGiftAt;
			a.MileageGiftAt = Account.Now;
			a.SendMail(MailReward, null, "", Types.REWARD_TYPE_ITEM, MileageGiftItem, MileageGiftCount);
			return AccumMileage(a);
		}

		// A new nick for the stars of the shop's nick row, once a week: 402 within the week, 403 shorter than 2, 405 another
		// player's, 404 too few stars.
		JsonData ChangeNickName(Account a, JsonData r)
		{
			string nick = Json.Str(r, "nick");
			ShopRow row = ShopRows().First(s => s.BuyType == NickChangeRow);
			if (a.NickChangedAt > 0 && Account.Now < a.NickChangedAt + NickChangeWait) throw new Fail(402);
			if (nick.Length < 2) throw new Fail(403);
			if (mByUser.Values.Any(x => x != a && x.Nick == nick)) throw new Fail(405);
			if (a.Star < row.Sale) throw new Fail(404);
			a.Star -= row.Sale;
			a.Nick = nick;
			a.NickChangedAt = Account.Now;
			return Json.Obj("current_star", a.Star);
		}

		// The account's password (what continuing on another device asks) and its recovery mail; 403 when pw is not the current one.
		JsonData ChangePassword(Account a, JsonData r)
		{
			string pw = Json.Str(r, "pw"), newPw = Json.Str(r, "new_pw"), mail = Json.Str(r, "mail");
			if (pw != a.Pw) throw new Fail(403);
			a.Pw = newPw;
			a.MailAddress = mail;
			return Json.Obj();
		}

		void Pay(Account a, ShopRow s, int cost, string order, string auth)
		{
			switch (s.MoneyType)
			{
				case CostGold: if (a.Gold < cost) throw new Fail(402); a.Gold -= cost; break;
				case CostStar: if (a.Star < cost) throw new Fail(402); a.Star -= cost; break;
				case CostDragonOrb: if (a.DragonOrb < cost) throw new Fail(402); a.DragonOrb -= cost; break;
				case CostItem:
					Account.Item pay = a.ItemOf(s.PayItem);
					if (pay == null || pay.Count < cost) throw new Fail(402);
					a.TakeItem(pay, cost);
					break;
				case CostCash:
					// Paid in the store: the order the store answered, once.
					if (order.Length == 0 || auth.Length == 0 || !a.PaidOrders.Add(order)) throw new Fail(403);
					break;
				default: throw new Fail(402);
			}
		}

		// What a purchase, a summon or a reward gave, as the client's result handlers read it.
		class Goods
		{
			public int Gold, Star, Ap, Honor;
			public JsonData Items = Json.Empty(), Heroes = Json.Empty(), Equips = Json.Empty();

			public JsonData Reply()
			{
				return Json.Obj("add_gold", Gold, "add_star", Star, "add_ap", Ap, "add_honor", Honor, "add_hero_card", 0,
					"items", Items, "mercenaries", Heroes, "equips", Equips, "mail_box", Json.Empty());
			}
		}

		// count of an item the shop gives: currencies go to the account's money (bonus percent above 100 adds to them), a box (its
		// jangumai_info_no set) is opened and draws count times, anything else goes to the inventory.
		Goods GiveGoods(Account a, int infoNo, int count, int bonusPercent, Goods got = null)
		{
			got = got ?? new Goods();
			if (count <= 0) return got;
			string[] f = ItemRow(infoNo);
			int type = int.Parse(f[4]), box = int.Parse(f[33]);
			int amount = int.Parse(f[34]) * count * Math.Max(100, bonusPercent) / 100;
			if (box > 0)
				for (int i = 0; i < count; i++) Draw(a, box, got);
			else if (type == ItemGold) { a.Gold += amount; got.Gold += amount; }
			else if (type == ItemStar) { a.Star += amount; got.Star += amount; }
			else if (type == ItemAp) { a.Ap += amount; got.Ap += amount; }
			else
			{
				Account.Item item = a.AddItem(infoNo, count);
				if (type == ItemHonor) got.Honor += count;
				got.Items.Add(Json.Obj("item_no", item.No, "item_info_no", infoNo, "count", item.Count, "add_count", count));
			}
			return got;
		}

		// One draw of a summon (janggumai_info): a target of janggumai_target_info by its choice_rate, with the server's random numbers.
		void Draw(Account a, int janggumai, Goods got)
		{
			List<string[]> targets = Rows("janggumai_target_info").Where(t => t.Length == 8 && t[0] != "D" && t[2] == janggumai.ToString()).ToList();
			int total = targets.Sum(t => int.Parse(t[7]));
			if (total <= 0) return;
			int roll = mRandom.Next(total);
			string[] pick = targets.First(t => (roll -= int.Parse(t[7])) < 0);
			int kind = int.Parse(pick[3]), no = int.Parse(pick[4]), amount = int.Parse(pick[6]);
			if (kind == DrawHero)
			{
				Account.Hero hero = new Account.Hero { No = a.NextHeroNo(), InfoNo = no };
				a.Heroes.Add(hero);
				got.Heroes.Add(Json.Obj("mercenary_no", hero.No, "mercenary_info_no", no));
			}
			else if (kind == DrawEquip)
			{
				Account.Equip equip = a.AddEquip(no);
				got.Equips.Add(Json.Obj("equip_no", equip.No, "equip_info_no", no));
			}
			else if (kind == DrawItem)
				GiveGoods(a, no, amount, 100, got);
		}
	}
}

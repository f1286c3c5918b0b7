// The game server's stand-in: the shops (rows of shop_item_info), what a row costs and gives, and the summons it draws.
using System;
using System.Collections.Generic;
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

		partial void AddShops()
		{
			On(ServerCmd.GET_SHOP_LIST, GetShopList);
			On(ServerCmd.BUY_SHOP_ITEM, BuyShopItem);
			On(ServerCmd.IS_EVENT_SHOP_OPEN, (a, r) => Json.Obj("is_open", ShopRows().Any(s => s.Group == EventShopGroup) ? 1 : 0));
			On(ServerCmd.GET_EVENT_SHOP_LIST, GetEventShopList);
			On(ServerCmd.CHANGE_NICK_NAME, ChangeNickName);
			On(ServerCmd.CHANGE_PASSWORD, ChangePassword);
		}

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
				"buy_count", a.Bought(s.No), "next_limit_reset_unix", 0, "client_buy_type", int.Parse(f[25]),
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
			Goods got = GiveGoods(a, s.GiveItem, s.GiveCount * count, s.BonusPercent);
			return Json.Obj("result", got.Reply(), "current_gold", a.Gold, "current_star", a.Star, "current_ap", a.Ap, "current_yongok", a.DragonOrb,
				"vip_level", a.VipLevel, "total_paid_star", a.TotalPaidStar);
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
					Account.Item pay = a.Items.FirstOrDefault(i => i.InfoNo == s.PayItem);
					if (pay == null || pay.Count < cost) throw new Fail(402);
					pay.Count -= cost;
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

		// An item_info row (36 columns) by its number.
		string[] ShopItemRow(int infoNo)
		{
			return Rows("item_info").FirstOrDefault(f => f.Length == 36 && f[0] != "D" && f[1] == infoNo.ToString());
		}

		// count of an item: currencies go to the account's money (bonus percent above 100 adds to them), a box (its
		// jangumai_info_no set) is opened and draws count times, anything else goes to the inventory.
		Goods GiveGoods(Account a, int infoNo, int count, int bonusPercent, Goods got = null)
		{
			got = got ?? new Goods();
			string[] f = ShopItemRow(infoNo);
			if (f == null || count <= 0) return got;
			int type = int.Parse(f[4]), box = int.Parse(f[33]);
			int amount = int.Parse(f[34]) * count * Math.Max(100, bonusPercent) / 100;
			if (box > 0)
				for (int i = 0; i < count; i++) Draw(a, box, got);
			else if (type == ItemGold) { a.Gold += amount; got.Gold += amount; }
			else if (type == ItemStar) { a.Star += amount; got.Star += amount; }
			else if (type == ItemAp) { a.Ap += amount; got.Ap += amount; }
			else
			{
				Account.Item item = AddToInventory(a, infoNo, count);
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
				Account.Hero hero = new Account.Hero { No = a.Heroes.Select(h => h.No).Concat(new[] { a.LordNo }).Max() + 1, InfoNo = no };
				a.Heroes.Add(hero);
				got.Heroes.Add(Json.Obj("mercenary_no", hero.No, "mercenary_info_no", no));
			}
			else if (kind == DrawEquip)
			{
				Account.Equip equip = new Account.Equip { No = a.Equips.Select(e => e.No).Concat(new[] { 0 }).Max() + 1, InfoNo = no };
				a.Equips.Add(equip);
				got.Equips.Add(Json.Obj("equip_no", equip.No, "equip_info_no", no));
			}
			else if (kind == DrawItem)
				GiveGoods(a, no, amount, 100, got);
		}

		Account.Item AddToInventory(Account a, int infoNo, int count)
		{
			Account.Item item = a.Items.FirstOrDefault(i => i.InfoNo == infoNo);
			if (item == null)
				a.Items.Add(item = new Account.Item { No = a.Items.Select(i => i.No).Concat(new[] { 0 }).Max() + 1, InfoNo = infoNo });
			item.Count += count;
			return item;
		}
	}
}

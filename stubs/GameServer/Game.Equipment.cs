// The game server's stand-in: equipment and items (inventory, selling, slots, equipping, enchanting, build-up, making, jewels,
// sockets) and the item exchange, from the account's state and the db tables.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		// Slot purchases: the client's own price when the shop lists none (stars for a step of slots) and its caps.
		const int SlotStepStars = 100, SlotStep = 20, ItemSlotCap = 400, EquipSlotCap = 300;
		// The prices the client shows: taking a piece off a hero (stars), a socket (gold), a jewel out (dragon orbs); the enchant
		// level a piece stops at.
		const int ReleaseStars = 100, SocketGold = 100000, DischargeOrbs = 30, MaxEnchant = 5, FailBonus = 10;

		partial void AddEquipment()
		{
			On(ServerCmd.EQUIP_LIST, (a, r) => Json.Obj("list", EquipsJson(a.EquipsOf(0))));
			On(ServerCmd.ITEM_SELL, SellItem);
			On(ServerCmd.EQUIP_SELL, SellEquips);
			On(ServerCmd.ITEM_SLOT_EXTEND, (a, r) =>
			{
				a.ItemSlots = BuySlots(a, a.ItemSlots, ItemSlotCap);
				return Json.Obj("slot_cnt", a.ItemSlots, "current_star", a.Star);
			});
			On(ServerCmd.EQUIP_SLOT_EXTEND, (a, r) =>
			{
				a.EquipSlots = BuySlots(a, a.EquipSlots, EquipSlotCap);
				return Json.Obj("slot_cnt", a.EquipSlots, "star", a.Star);
			});
			On(ServerCmd.EXCHANGE_ITEM_LIST, (a, r) => Json.Obj("list", Json.Arr(ExchangeRows(Json.Int(r, "item_exchange_type")), f => Json.Obj("item_exchange_info_no", int.Parse(f[0])))));
			On(ServerCmd.EXCHANGE_ITEM_TRADE, TradeItems);
			On(ServerCmd.EQUIP_EQUIP, EquipToHero);
			On(ServerCmd.EQUIP_RELEASE, ReleaseEquip);
			On(ServerCmd.EQUIP_ENCHANT_STRAIGHT, Enchant);
			On(ServerCmd.EQUIP_MERGE, Merge);
			On(ServerCmd.EQUIP_SOCKET_ADD, AddSocket);
			On(ServerCmd.INSERT_JEWEL, InsertJewel);
			On(ServerCmd.DISCHARGE_JEWEL, DischargeJewel);
			On(ServerCmd.PRODUCT_EQUIP, Product);
		}

		// A piece as the client reads it (LocalDefine.GetEquipInfoWithJson).
		static JsonData EquipsJson(IEnumerable<Account.Equip> equips)
		{
			return Json.Arr(equips, e => Json.Obj("equip_no", e.No, "equip_info_no", e.InfoNo, "equip_enchant_cnt", e.Enchant,
				"equip_bonus_point", e.BonusPoint, "socket_add_cnt", e.SocketAdd, "socket_cnt", e.Sockets,
				"socket_item_info_no", Json.Arr(e.Jewels, j => new JsonData(j)), "emperor_socket_add_cnt", e.EmperorSocketAdd,
				"emperor_socket_cnt", e.EmperorSockets, "emperor_socket_item_info_no", Json.Arr(e.EmperorJewels, j => new JsonData(j)),
				"extra_additive_info_no", Json.Arr(e.ExtraAdditive, x => new JsonData(x))));
		}

		// An equip_info row (26 columns, shown "A") by its number; 404 when there is none.
		string[] EquipRow(int infoNo)
		{
			string[] row = Rows("equip_info").FirstOrDefault(f => f.Length == 26 && f[22] == "A" && f[0] == infoNo.ToString());
			if (row == null) throw new Fail(404);
			return row;
		}

		// An item_info row (36 columns, not deleted) by its number; 404 when there is none.
		string[] ItemRow(int infoNo)
		{
			string[] row = Rows("item_info").FirstOrDefault(f => f.Length == 36 && f[0] != "D" && f[1] == infoNo.ToString());
			if (row == null) throw new Fail(404);
			return row;
		}

		// 404 no such item, 405 not for sale, 406 fewer than asked.
		JsonData SellItem(Account a, JsonData r)
		{
			int infoNo = Json.Int(r, "item_info_no"), count = Json.Int(r, "cnt");
			Account.Item item = a.ItemOf(infoNo);
			if (item == null) throw new Fail(404);
			string[] row = ItemRow(infoNo);
			if (row[(int)eItemType.SELL_YN] != "1") throw new Fail(405);
			if (count <= 0 || count > item.Count) throw new Fail(406);
			a.TakeItem(item, count);
			a.Gold += count * int.Parse(row[(int)eItemType.SELL_GOLD]);
			return Json.Obj("item_no", item.No, "item_cnt", Math.Max(0, item.Count), "gold", a.Gold);
		}

		// Each piece sells for grade x 100 x (enchant + 1) gold (as the client shows it); 404 a piece the account has not in
		// its inventory.
		JsonData SellEquips(Account a, JsonData r)
		{
			if (!Json.Has(r, "equip_no_list") || !r["equip_no_list"].IsArray) throw new ParamError("equip_no_list");
			List<Account.Equip> sold = new List<Account.Equip>();
			foreach (JsonData no in r["equip_no_list"])
			{
				Account.Equip equip = no.IsInt ? a.FindEquip((int)no) : null;
				if (equip == null || equip.HeroNo != 0 || sold.Contains(equip)) throw new Fail(404);
				sold.Add(equip);
			}
			int gold = sold.Sum(e => int.Parse(EquipRow(e.InfoNo)[4]) * 100 * (e.Enchant + 1));
			a.Equips.RemoveAll(sold.Contains);
			a.Gold += gold;
			return Json.Obj("current_gold", a.Gold, "add_gold", gold);
		}

		// One step of slots for stars: 405 at the cap, 403 short of stars; returns the new slot count.
		int BuySlots(Account a, int slots, int cap)
		{
			if (slots >= cap) throw new Fail(405);
			if (a.Star < SlotStepStars) throw new Fail(403);
			a.Star -= SlotStepStars;
			return Math.Min(cap, slots + SlotStep);
		}

		// The item_exchange_info rows (8 columns) of an exchange type (1 hero pieces, 2 stones).
		IEnumerable<string[]> ExchangeRows(int type)
		{
			return Rows("item_exchange_info").Where(f => f.Length == 8 && f[1] == type.ToString());
		}

		// exchange_cnt times the row's material for its target (1 items; 2 a piece of equipment, 3 a hero, once): 404 no such row of the type,
		// 406 too little material.
		JsonData TradeItems(Account a, JsonData r)
		{
			int type = Json.Int(r, "item_exchange_type"), no = Json.Int(r, "item_exchange_info_no"), times = Json.Int(r, "exchange_cnt");
			string[] row = ExchangeRows(type).FirstOrDefault(f => f[0] == no.ToString());
			if (row == null || times <= 0) throw new Fail(404);
			if (row[4] != "1") times = 1;	// one piece or hero a trade
			int material = int.Parse(row[2]), need = int.Parse(row[3]) * times, target = int.Parse(row[4]), info = int.Parse(row[5]), count = int.Parse(row[6]) * times;
			Account.Item item = a.ItemOf(material);
			if (item == null || item.Count < need) throw new Fail(406);
			a.TakeItem(item, need);
			int targetNo;
			if (target == Types.REWARD_TYPE_EQUIP)
			{
				targetNo = a.AddEquip(info).No;
			}
			else if (target == Types.REWARD_TYPE_HERO)
				targetNo = HeroFromItems(a, info);
			else
				targetNo = a.AddItem(info, count).No;
			return Json.Obj("material_item_no", item.No, "material_item_cnt", Math.Max(0, item.Count), "target_type", target,
				"target_no", targetNo, "target_info_no", info, "target_cnt", count);
		}

		// A hero of the account (the lord too); 404 when there is none.
		void CheckHero(Account a, int heroNo)
		{
			if (heroNo != a.LordNo && !a.Heroes.Any(h => h.No == heroNo)) throw new Fail(404);
		}

		// A piece in the bag to a hero's slot of its kind; the piece the hero wore there goes (a piece kept comes off with
		// EquipRelease). 404 no such hero or piece in the bag, 403 a piece of a kind no hero wears (only_type 3 and above).
		JsonData EquipToHero(Account a, JsonData r)
		{
			int heroNo = Json.Int(r, "mercenary_no"), no = Json.Int(r, "equip_no");
			Json.Int(r, "equip_type");
			CheckHero(a, heroNo);
			Account.Equip equip = a.FindEquip(no);
			if (equip == null || equip.HeroNo != 0) throw new Fail(404);
			string[] row = EquipRow(equip.InfoNo);
			if (int.Parse(row[14]) >= 3) throw new Fail(403);
			a.Equips.RemoveAll(e => e.HeroNo == heroNo && EquipRow(e.InfoNo)[2] == row[2]);
			equip.HeroNo = heroNo;
			return Json.Obj("mercenary_no", heroNo, "equip_no", no);
		}

		// A hero's piece back to the bag for stars: 404 the hero does not wear it, 403 short of stars.
		JsonData ReleaseEquip(Account a, JsonData r)
		{
			int heroNo = Json.Int(r, "mercenary_no"), no = Json.Int(r, "equip_no");
			Json.Int(r, "equip_type");
			Account.Equip equip = a.FindEquip(no);
			if (equip == null || equip.HeroNo != heroNo || heroNo == 0) throw new Fail(404);
			if (a.Star < ReleaseStars) throw new Fail(403);
			a.Star -= ReleaseStars;
			equip.HeroNo = 0;
			return Json.Obj("current_star", a.Star);
		}

		// The base piece takes the materials one by one until it reaches MaxEnchant (those left over stay); each costs
		// grade x (enchant + 1) x 200 gold and succeeds at 100% halved for each grade the material is below the base, plus 3%
		// for each FailBonus points its failures gathered (as the client shows the rate). 404 a piece the account has not
		// (materials from the bag), 403 the base at MaxEnchant, 405 short of gold.
		JsonData Enchant(Account a, JsonData r)
		{
			Account.Equip equip = a.FindEquip(Json.Int(r, "equip_no"));
			if (!Json.Has(r, "material_equip_no_list") || !r["material_equip_no_list"].IsArray) throw new ParamError("material_equip_no_list");
			List<Account.Equip> materials = new List<Account.Equip>();
			foreach (JsonData no in r["material_equip_no_list"])
			{
				Account.Equip m = no.IsInt ? a.FindEquip((int)no) : null;
				if (m == null || m.HeroNo != 0 || m == equip || materials.Contains(m)) throw new Fail(404);
				materials.Add(m);
			}
			if (equip == null) throw new Fail(404);
			if (equip.Enchant >= MaxEnchant) throw new Fail(403);
			int grade = int.Parse(EquipRow(equip.InfoNo)[4]), most = 0, gold = 0;
			for (int i = 0, enchant = equip.Enchant; i < materials.Count && enchant < MaxEnchant; i++, enchant++)
				most += grade * (enchant + 1) * 200;
			if (a.Gold < most) throw new Fail(405);
			JsonData results = Json.Empty();
			foreach (Account.Equip m in materials)
			{
				if (equip.Enchant >= MaxEnchant) break;
				gold += grade * (equip.Enchant + 1) * 200;
				int gap = Math.Max(0, grade - int.Parse(EquipRow(m.InfoNo)[4]));
				int rate = Math.Min(100, (gap >= 7 ? 0 : 100 >> gap) + 3 * (equip.BonusPoint / FailBonus));
				bool success = mRandom.Next(100) < rate;
				if (success) { equip.Enchant++; equip.BonusPoint = 0; }
				else equip.BonusPoint += FailBonus;
				a.Equips.Remove(m);
				results.Add(Json.Obj("mat_equip_no", m.No, "is_success", success ? 1 : 0, "equip_bonus_point", equip.BonusPoint));
			}
			a.Gold -= gold;
			return Json.Obj("equip_no", equip.No, "mat_equip_no_list", Json.Arr(materials, m => new JsonData(m.No)), "equip_enchant_cnt", equip.Enchant,
				"equip_bonus_point", equip.BonusPoint, "used_gold", gold, "current_gold", a.Gold, "result", results);
		}

		// Two pieces at MaxEnchant of one grade (below 6) for a piece of the next grade of the same type, for the constant
		// hero_merge_cost_grade<grade> gold (as the client shows the price): 404 a piece the account has not, 403 pieces that do
		// not merge, 405 short of gold.
		JsonData Merge(Account a, JsonData r)
		{
			Account.Equip equip = a.FindEquip(Json.Int(r, "equip_no")), material = a.FindEquip(Json.Int(r, "material_equip_no"));
			if (equip == null || material == null || material == equip || material.HeroNo != 0) throw new Fail(404);
			string[] row = EquipRow(equip.InfoNo);
			int grade = int.Parse(row[4]);
			if (equip.Enchant < MaxEnchant || material.Enchant < MaxEnchant || int.Parse(EquipRow(material.InfoNo)[4]) != grade || grade >= 6) throw new Fail(403);
			List<string[]> next = Rows("equip_info").Where(f => f.Length == 26 && f[22] == "A" && f[2] == row[2] && f[4] == (grade + 1).ToString() && f[14] == "0").ToList();
			if (next.Count == 0) throw new Fail(403);
			int cost = Constant("hero_merge_cost_grade" + grade);
			if (a.Gold < cost) throw new Fail(405);
			a.Gold -= cost;
			a.Equips.Remove(equip);
			a.Equips.Remove(material);
			Account.Equip made = a.AddEquip(int.Parse(next[mRandom.Next(next.Count)][0]));
			JsonData reply = EquipsJson(new[] { made })[0];
			reply["gold"] = a.Gold;
			return reply;
		}

		// A drill (only_type 1) from the bag opens a socket at its socket_rate (in 10000ths) for SocketGold, spent either way: a
		// second socket once, then the emperor socket of a legend piece (special 4). 401 no such piece or drill, 402 no more
		// sockets, 403 the socket was added already, 404 short of gold.
		JsonData AddSocket(Account a, JsonData r)
		{
			Account.Equip equip = a.FindEquip(Json.Int(r, "equip_no")), drill = a.FindEquip(Json.Int(r, "material_equip_no"));
			if (equip == null || drill == null || drill == equip || drill.HeroNo != 0 || EquipRow(drill.InfoNo)[14] != "1") throw new Fail(401);
			string[] row = EquipRow(equip.InfoNo);
			bool normal = equip.SocketAdd == 0 && equip.Sockets < 2;
			if (!normal && row[5] != "4") throw new Fail(equip.SocketAdd > 0 ? 403 : 402);
			if (!normal && equip.EmperorSocketAdd > 0) throw new Fail(403);
			if (!normal && equip.EmperorSockets > 0) throw new Fail(402);
			if (a.Gold < SocketGold) throw new Fail(404);
			a.Gold -= SocketGold;
			a.Equips.Remove(drill);
			bool success = mRandom.Next(10000) < int.Parse(EquipRow(drill.InfoNo)[15]);
			if (success && normal) { equip.Sockets++; equip.SocketAdd++; }
			else if (success) { equip.EmperorSockets++; equip.EmperorSocketAdd++; }
			return Json.Obj("result", success ? 1 : 0);
		}

		// A jewel of the bag (jewel_type 0: a jewel, 1: an emperor jewel) into an open socket (slot_no from 1), in place of the one
		// there: 404 no such piece or jewel, 403 no such socket.
		JsonData InsertJewel(Account a, JsonData r)
		{
			Account.Equip equip = a.FindEquip(Json.Int(r, "equip_no"));
			int slot = Json.Int(r, "slot_no"), type = Json.Int(r, "jewel_type");
			Account.Item jewel = a.FindItem(Json.Int(r, "item_no"));
			if (equip == null || jewel == null || int.Parse(ItemRow(jewel.InfoNo)[(int)eItemType.ITEM_TYPE]) != (int)(type == 0 ? cItemInfo.EItemType.JEWEL : cItemInfo.EItemType.EMPEROR_JEWEL)) throw new Fail(404);
			if (slot < 1 || slot > (type == 0 ? equip.Sockets : equip.EmperorSockets)) throw new Fail(403);
			(type == 0 ? equip.Jewels : equip.EmperorJewels)[slot - 1] = jewel.InfoNo;
			a.TakeItem(jewel, 1);
			return Json.Obj("equip_no", equip.No);
		}

		// A jewel out of its socket back to the bag for DischargeOrbs dragon orbs: 404 no such piece, 403 no jewel there, 405 short
		// of dragon orbs.
		JsonData DischargeJewel(Account a, JsonData r)
		{
			Account.Equip equip = a.FindEquip(Json.Int(r, "equip_no"));
			int slot = Json.Int(r, "slot_no"), type = Json.Int(r, "jewel_type");
			if (equip == null) throw new Fail(404);
			int[] jewels = type == 0 ? equip.Jewels : equip.EmperorJewels;
			if (slot < 1 || slot > jewels.Length || jewels[slot - 1] == 0) throw new Fail(403);
			if (a.DragonOrb < DischargeOrbs) throw new Fail(405);
			a.DragonOrb -= DischargeOrbs;
			Account.Item item = a.AddItem(jewels[slot - 1], 1);
			jewels[slot - 1] = 0;
			return Json.Obj("current_yongok", a.DragonOrb, "update_item", Json.Obj("item_no", item.No, "item_info_no", item.InfoNo, "item_cnt", item.Count));
		}

		// An equip_make_info recipe (16 columns): its first material (target type 2: the piece equip_no of that kind from the bag;
		// 1: items), its two items and its gold for one of its reward_item_info rows (by choice rate). 401 no piece of the kind,
		// 402 the piece is not of the kind, 403 too few items, 404 no such recipe, 405 short of gold.
		JsonData Product(Account a, JsonData r)
		{
			int makeNo = Json.Int(r, "equip_make_info_no"), equipNo = Json.Int(r, "equip_no");
			string[] recipe = Rows("equip_make_info").FirstOrDefault(f => f.Length == 16 && f[14] != "D" && f[0] == makeNo.ToString());
			if (recipe == null) throw new Fail(404);
			Account.Equip piece = null;
			List<KeyValuePair<Account.Item, int>> items = new List<KeyValuePair<Account.Item, int>>();
			if (recipe[5] == "2")
			{
				piece = a.FindEquip(equipNo);
				if (piece == null || piece.HeroNo != 0) throw new Fail(401);
				if (piece.InfoNo.ToString() != recipe[6]) throw new Fail(402);
			}
			else if (recipe[5] == "1") items.Add(Need(a, int.Parse(recipe[6]), int.Parse(recipe[7])));
			items.Add(Need(a, int.Parse(recipe[8]), int.Parse(recipe[9])));
			items.Add(Need(a, int.Parse(recipe[10]), int.Parse(recipe[11])));
			int cost = int.Parse(recipe[13]);
			if (a.Gold < cost) throw new Fail(405);
			List<string[]> rewards = Rows("reward_item_info").Where(f => f.Length == 7 && f[6] != "D" && f[1] == recipe[12]).ToList();
			if (rewards.Count == 0) throw new Fail(404);
			int roll = mRandom.Next(Math.Max(1, rewards.Sum(f => int.Parse(f[4]))));
			string[] reward = rewards.First(f => (roll -= int.Parse(f[4])) < 0 || f == rewards.Last());
			a.Gold -= cost;
			if (piece != null) a.Equips.Remove(piece);
			foreach (KeyValuePair<Account.Item, int> item in items)
				if (item.Key != null) a.TakeItem(item.Key, item.Value);
			int type = int.Parse(reward[2]), info = int.Parse(reward[3]), count = int.Parse(reward[5]), no;
			if (type == Types.REWARD_TYPE_EQUIP) { no = a.AddEquip(info).No; count = 0; }
			else if (type == Types.REWARD_TYPE_HERO) no = HeroFromItems(a, info);
			else no = a.AddItem(info, count).No;
			// item_socket_cnt: the sockets of a new piece, the count of items made.
			return Json.Obj("target_type", type, "target_no", no, "target_info_no", info, "item_socket_cnt", count, "gold", a.Gold);
		}

		// A new hero that an exchange or a recipe gives; its number.
		int HeroFromItems(Account a, int infoNo)
		{
			int no = a.Heroes.Select(h => h.No).Concat(new[] { a.LordNo }).Max() + 1;
			a.Heroes.Add(new Account.Hero { No = no, InfoNo = infoNo });
			return no;
		}

		// count of an item the recipe needs (none when its number is 0): 403 when the bag has fewer.
		KeyValuePair<Account.Item, int> Need(Account a, int infoNo, int count)
		{
			if (infoNo <= 0) return new KeyValuePair<Account.Item, int>(null, 0);
			Account.Item item = a.ItemOf(infoNo);
			if (item == null || item.Count < count) throw new Fail(403);
			return new KeyValuePair<Account.Item, int>(item, count);
		}
	}
}

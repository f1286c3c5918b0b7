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
		}

		// A piece as the client reads it (LocalDefine.GetEquipInfoWithJson).
		JsonData EquipsJson(IEnumerable<Account.Equip> equips)
		{
			return Json.Arr(equips, e => Json.Obj("equip_no", e.No, "equip_info_no", e.InfoNo, "equip_enchant_cnt", e.Enchant,
				"equip_bonus_point", e.BonusPoint, "socket_add_cnt", e.SocketAdd, "socket_cnt", e.Jewels.Count(j => j != 0),
				"socket_item_info_no", Json.Arr(e.Jewels, j => new JsonData(j)), "emperor_socket_add_cnt", e.EmperorSocketAdd,
				"emperor_socket_cnt", e.EmperorJewels.Count(j => j != 0), "emperor_socket_item_info_no", Json.Arr(e.EmperorJewels, j => new JsonData(j)),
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
			if (row[14] != "1") throw new Fail(405);
			if (count <= 0 || count > item.Count) throw new Fail(406);
			a.TakeItem(item, count);
			a.Gold += count * int.Parse(row[11]);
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
			if (target == 2)
			{
				targetNo = a.AddEquip(info).No;
			}
			else if (target == 3)
			{
				targetNo = a.Heroes.Select(h => h.No).Concat(new[] { a.LordNo }).Max() + 1;
				a.Heroes.Add(new Account.Hero { No = targetNo, InfoNo = info });
			}
			else
				targetNo = a.AddItem(info, count).No;
			return Json.Obj("material_item_no", item.No, "material_item_cnt", Math.Max(0, item.Count), "target_type", target,
				"target_no", targetNo, "target_info_no", info, "target_cnt", count);
		}
	}
}

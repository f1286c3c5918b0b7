// The game server's stand-in: the heroes area's commands (heroes, the lord's talents and commands, costumes).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		// Server settings: the talent points a lord may buy, the stars a talent reset costs; the hero slots bought at a time, their
		// price in stars and the most slots (the client shows the same while no shop lists the slots); the command sets a lord
		// keeps (cUserInfo.mCommandSkill).
		const int TalentBonusMax = 30, TalentInitStars = 100, HeroSlotStep = 10, HeroSlotStars = 200, HeroSlotMax = 500, CommandSets = 5;

		partial void AddHeroes()
		{
			On(ServerCmd.GET_MERS, (a, r) => Json.Obj("list", Json.Arr(a.Heroes, h => HeroJson(a, h))));
			On(ServerCmd.MER_FIRE, SellHeroes);
			On(ServerCmd.GET_MY_COSTUME_INFO, (a, r) => Json.Obj("costume_list", Json.Arr(a.Costumes, CostumeJson)));
			On(ServerCmd.BUY_COSTUME, BuyCostume);
			On(ServerCmd.BUY_COSTUME_PACKAGE, BuyCostumePackage);
			On(ServerCmd.SET_COSTUME, SetCostume);
			On(ServerCmd.UNSET_COSTUME, UnsetCostume);
			On(ServerCmd.SET_COSTUME_VISIBLE, SetCostumeVisible);
			On(ServerCmd.GET_COMMAND_LIST, (a, r) => Json.Obj(
				"command_list", Json.Arr(a.CommandSets.OrderBy(s => s.Key), s => Json.Obj("sort_no", s.Key, "command_slot1", s.Value[0], "command_slot2", s.Value[1], "command_slot3", s.Value[2])),
				"paid_command_list", Json.Arr(a.PaidCommands.OrderBy(n => n), n => Json.Obj("command_info_no", n))));
			On(ServerCmd.SET_COMMAND_LIST, SetCommandList);
			On(ServerCmd.BUY_COMMAND, BuyCommand);
			On(ServerCmd.TALENT_LIST, (a, r) => Json.Obj("talent_max_point", a.TalentMaxPoint + a.TalentBonusPoint, "talent_bonus_point", a.TalentBonusPoint,
				"max_talent_bonus_point", TalentBonusMax, "talent_section", Json.Arr(a.Talents, t => Json.Obj("talent_section", t.Section, "talent_info_no", t.InfoNo, "cnt", t.Count))));
			On(ServerCmd.TALENT_APPLY, TalentApply);
			On(ServerCmd.TALENT_INIT, TalentInit);
			On(ServerCmd.TALENT_POINT_BUY, TalentPointBuy);
			On(ServerCmd.SET_PARTY_TALENT, SetPartyTalent);
			On(ServerCmd.MER_SLOT_EXTEND, BuyHeroSlots);
		}

		static int Int(string s) { return int.Parse(s); }

		#region heroes

		// A hero as the client reads it (LocalDefine.SyncHero), with the costume it wears.
		static JsonData HeroJson(Account a, Account.Hero h)
		{
			Account.Costume worn = a.Costumes.FirstOrDefault(c => c.HeroNo == h.No);
			JsonData data = Json.Obj("mercenary_no", h.No, "mercenary_info_no", h.InfoNo, "exp", h.Exp, "limit_break_cnt", h.LimitBreak,
				"strengthen", h.Strengthen, "strengthen_exp", h.StrengthenExp, "status", "A",
				"costume_info_no", worn == null ? 0 : worn.InfoNo, "costume_enchant_cnt", worn == null ? 0 : worn.EnchantCount);
			for (int i = 0; i < Account.SkillSlots; i++)
			{
				data["skill_" + (i + 1) + "_level"] = h.SkillLevel[i];
				data["skill_" + (i + 1) + "_exp"] = h.SkillExp[i];
			}
			return data;
		}

		// The hero_info row of a hero kind (70 columns, eHeroInfoDBType).
		string[] HeroKind(int info)
		{
			string[] row = Rows("hero_info").FirstOrDefault(f => f.Length == 70 && f[(int)eHeroInfoDBType.HERO_INFO_NO] == info.ToString());
			if (row == null) throw new Fail(404);
			return row;
		}

		static int HeroValue(string[] row, eHeroInfoDBType column) { return Int(row[(int)column]); }

		// A hero's level from its exp, as the client reckons it (LocalDefine.GetHeroLevel): exp_per_level_info's cumulative exp
		// of the level below, scaled by the kind's exp rate, capped at the kind's max level plus two a limit break.
		int HeroLevel(Account.Hero h)
		{
			string[] row = HeroKind(h.InfoNo);
			int rate = HeroValue(row, eHeroInfoDBType.LV_UP_EXP), level = 1, curr = 0;
			Dictionary<int, int> exp = Rows("exp_per_level_info").Where(f => f.Length == 2).ToDictionary(f => Int(f[0]), f => Int(f[1]));
			while (true)
			{
				int next = exp.ContainsKey(level) ? (int)Math.Floor(exp[level] * (rate * 0.01f)) : 0;
				if (next <= curr || h.Exp < next) break;
				curr = next;
				level++;
			}
			return Math.Min(level, HeroValue(row, eHeroInfoDBType.MAXLV) + h.LimitBreak * 2);
		}

		// The account's hero of a request's number; 404 when the account has none of that number.
		static Account.Hero FindHero(Account a, int no)
		{
			Account.Hero h = a.Heroes.FirstOrDefault(x => x.No == no);
			if (h == null) throw new Fail(404);
			return h;
		}

		static int[] IntList(JsonData r, string key)
		{
			if (!Json.Has(r, key) || !r[key].IsArray) throw new ParamError(key);
			List<int> list = new List<int>();
			foreach (JsonData v in r[key])
			{
				if (!v.IsInt) throw new ParamError(key);
				list.Add((int)v);
			}
			return list.ToArray();
		}

		// Heroes sold for their kind's gold, 2% more a level above the first and 20% more a strengthen level
		// (cHeroInfo.getSellCost); 404 a hero the account doesn't have, 403 one in a party.
		JsonData SellHeroes(Account a, JsonData r)
		{
			List<Account.Hero> sold = IntList(r, "mercenary_no_list").Distinct().Select(n => FindHero(a, n)).ToList();
			if (sold.Count == 0) throw new ParamError("mercenary_no_list");
			if (sold.Any(h => a.Parties.Any(p => p.HeroNo == h.No))) throw new Fail(403);
			int gold = 0;
			foreach (Account.Hero h in sold)
			{
				int discharge = HeroValue(HeroKind(h.InfoNo), eHeroInfoDBType.DISCHARGE_GOLD);
				gold += (int)Math.Floor(discharge + discharge * (HeroLevel(h) - 1) * 0.02f + discharge * h.Strengthen * 0.2f);
				a.Heroes.Remove(h);
				foreach (Account.Costume c in a.Costumes.Where(c => c.HeroNo == h.No)) c.HeroNo = 0;
			}
			a.Gold += gold;
			return Json.Obj("current_gold", a.Gold, "add_gold", gold);
		}

		#endregion

		#region costumes

		static JsonData CostumeJson(Account.Costume c)
		{
			return Json.Obj("costume_no", c.No, "costume_info_no", c.InfoNo, "enchant_cnt", c.EnchantCount, "enchant_exp", c.EnchantExp,
				"is_visible", c.Visible ? 1 : 0, "use_mercenary_no", c.HeroNo);
		}

		// costume_info rows (28 columns) on sale ("A"), by number.
		Dictionary<int, string[]> CostumeRows()
		{
			return Rows("costume_info").Where(f => f.Length == 28 && f[22] == "A").ToDictionary(f => Int(f[0]));
		}

		// The account's money of a table's money type (1 gold, 2 stars, 5 dragon orbs), as the costume screens reckon it.
		static int Money(Account a, int type)
		{
			switch (type)
			{
				case 1: return a.Gold;
				case 2: return a.Star;
				case 5: return a.DragonOrb;
			}
			return 0;
		}

		static void Pay(Account a, int type, int cost)
		{
			switch (type)
			{
				case 1: a.Gold -= cost; break;
				case 2: a.Star -= cost; break;
				case 5: a.DragonOrb -= cost; break;
			}
		}

		// Pays each money slot's cost at once, or none (403 when one is short or of a kind the costumes aren't sold for).
		static void PayAll(Account a, int[] types, int[] costs)
		{
			for (int i = 0; i < types.Length; i++)
				if (costs[i] > 0 && (types[i] != 1 && types[i] != 2 && types[i] != 5 || Money(a, types[i]) < costs[i])) throw new Fail(403);
			for (int i = 0; i < types.Length; i++)
				if (costs[i] > 0) Pay(a, types[i], costs[i]);
		}

		static JsonData WithMoney(Account a, JsonData data)
		{
			data["current_gold"] = a.Gold;
			data["current_star"] = a.Star;
			data["current_yongok"] = a.DragonOrb;
			return data;
		}

		Account.Costume NewCostume(Account a, int info)
		{
			Account.Costume c = new Account.Costume { No = a.Costumes.Count == 0 ? 1 : a.Costumes.Max(x => x.No) + 1, InfoNo = info };
			a.Costumes.Add(c);
			return c;
		}

		// A costume at its sale costs (columns 10-15: two money slots of type, prime and sale cost); 404 no such costume on sale,
		// 406 one the account has.
		JsonData BuyCostume(Account a, JsonData r)
		{
			int info = Json.Int(r, "costume_info_no");
			string[] row;
			if (!CostumeRows().TryGetValue(info, out row)) throw new Fail(404);
			if (a.Costumes.Any(c => c.InfoNo == info)) throw new Fail(406);
			PayAll(a, new[] { Int(row[10]), Int(row[13]) }, new[] { Int(row[12]), Int(row[15]) });
			return WithMoney(a, Json.Obj("costume_info", CostumeJson(NewCostume(a, info))));
		}

		// The package's costumes not owned yet, at its sale costs less the sale costs of those owned (cCostumeManager.GetPackageCost);
		// 404 no such package on sale, 406 all of it owned.
		JsonData BuyCostumePackage(Account a, JsonData r)
		{
			int package = Json.Int(r, "costume_package_info_no");
			string[] row = Rows("costume_package_info").FirstOrDefault(f => f.Length == 14 && f[12] == "A" && Int(f[0]) == package);
			if (row == null) throw new Fail(404);
			Dictionary<int, string[]> costumes = CostumeRows();
			List<int> infos = Rows("costume_package_item_info").Where(f => f.Length == 3 && Int(f[1]) == package).Select(f => Int(f[2])).ToList();
			if (infos.All(i => a.Costumes.Any(c => c.InfoNo == i))) throw new Fail(406);
			int[] types = { Int(row[4]), Int(row[8]) }, costs = { Int(row[6]), Int(row[10]) };
			foreach (int owned in infos.Where(i => a.Costumes.Any(c => c.InfoNo == i) && costumes.ContainsKey(i)))
				for (int slot = 0; slot < 2; slot++) costs[slot] -= Int(costumes[owned][12 + slot * 3]);
			PayAll(a, types, costs.Select(c => Math.Max(0, c)).ToArray());
			List<Account.Costume> bought = infos.Where(i => !a.Costumes.Any(c => c.InfoNo == i)).Select(i => NewCostume(a, i)).ToList();
			return WithMoney(a, Json.Obj("costume_list", Json.Arr(bought, CostumeJson)));
		}

		static Account.Costume FindCostume(Account a, int no)
		{
			Account.Costume c = a.Costumes.FirstOrDefault(x => x.No == no);
			if (c == null) throw new Fail(404);
			return c;
		}

		// Dresses a hero in the account's costume made for its character (hero_info's CHARACTER_NO); 404 no such hero or costume,
		// 403 a costume of another character or worn by another hero, or a hero dressed already (the client takes it off first).
		JsonData SetCostume(Account a, JsonData r)
		{
			Account.Hero h = FindHero(a, Json.Int(r, "mercenary_no"));
			Account.Costume c = FindCostume(a, Json.Int(r, "costume_no"));
			string[] row;
			if (!CostumeRows().TryGetValue(c.InfoNo, out row) || Int(row[8]) != HeroValue(HeroKind(h.InfoNo), eHeroInfoDBType.CHARACTER_NO)) throw new Fail(403);
			if (c.HeroNo != 0 || a.Costumes.Any(x => x.HeroNo == h.No)) throw new Fail(403);
			c.HeroNo = h.No;
			return Json.Obj();
		}

		// 404 no such hero, or one wearing no costume.
		JsonData UnsetCostume(Account a, JsonData r)
		{
			Account.Hero h = FindHero(a, Json.Int(r, "mercenary_no"));
			Account.Costume c = a.Costumes.FirstOrDefault(x => x.HeroNo == h.No);
			if (c == null) throw new Fail(404);
			c.HeroNo = 0;
			return Json.Obj();
		}

		JsonData SetCostumeVisible(Account a, JsonData r)
		{
			FindCostume(a, Json.Int(r, "costume_no")).Visible = Json.Int(r, "is_visible") == 1;
			return Json.Obj();
		}

		#endregion

		// The constant table's value of a name (constant.txt: name|value).
		// A section's talents as the client lists them.
		static JsonData TalentSection(Account a, int section)
		{
			return Json.Obj("talent_section", Json.Arr(a.Talents.Where(t => t.Section == section), t => Json.Obj("talent_info_no", t.InfoNo, "cnt", t.Count)));
		}

		static int Section(JsonData r)
		{
			int section = Json.Int(r, "section_no");
			if (section < 0 || section > 2) throw new ParamError("section_no");
			return section;
		}

		// The section's whole list of points (talent_info rows, 25 columns): 404 an unknown talent; 403 past its max, below
		// its lord level, its parents or its group's points, or more points than the lord has.
		JsonData TalentApply(Account a, JsonData r)
		{
			int section = Section(r);
			if (!Json.Has(r, "talent_list") || !r["talent_list"].IsArray) throw new ParamError("talent_list");
			Dictionary<int, string[]> rows = Rows("talent_info").Where(f => f.Length == 25 && f[24] != "D").ToDictionary(f => Int(f[0]));
			Dictionary<int, int> counts = new Dictionary<int, int>();
			foreach (JsonData t in r["talent_list"])
			{
				int no = Json.Int(t, "talent_info_no"), count = Json.Int(t, "count");
				if (!rows.ContainsKey(no)) throw new Fail(404);
				if (count < 0) throw new ParamError("count");
				counts[no] = (counts.ContainsKey(no) ? counts[no] : 0) + count;
			}
			foreach (KeyValuePair<int, int> c in counts.Where(c => c.Value > 0))
			{
				string[] f = rows[c.Key];
				int have;
				if (c.Value > Int(f[7]) || a.LordLevel < Int(f[5])) throw new Fail(403);
				for (int p = 9; p <= 13; p += 2)
					if (Int(f[p]) != 0 && (counts.TryGetValue(Int(f[p]), out have) ? have : 0) < Int(f[p + 1])) throw new Fail(403);
				if (counts.Where(g => rows[g.Key][6] == f[6]).Sum(g => g.Value) < Int(f[8])) throw new Fail(403);
			}
			if (counts.Values.Sum() > a.TalentMaxPoint + a.TalentBonusPoint) throw new Fail(403);
			a.Talents.RemoveAll(t => t.Section == section);
			foreach (KeyValuePair<int, int> c in counts.Where(c => c.Value > 0))
				a.Talents.Add(new Account.Talent { Section = section, InfoNo = c.Key, Count = c.Value });
			return TalentSection(a, section);
		}

		// Takes back a section's points for TalentInitStars; 403 when the stars are short.
		JsonData TalentInit(Account a, JsonData r)
		{
			int section = Section(r);
			if (a.Star < TalentInitStars) throw new Fail(403);
			a.Star -= TalentInitStars;
			a.Talents.RemoveAll(t => t.Section == section);
			return Json.Obj("current_star", a.Star, "use_star", TalentInitStars);
		}

		// One more talent point for stars ("talent.NNNN", the next point's number), at the talent_max_price constant while no
		// shop lists the points; 403 past TalentBonusMax or when the stars are short.
		JsonData TalentPointBuy(Account a, JsonData r)
		{
			if (Json.Str(r, "product_code") != "talent." + (a.TalentBonusPoint + 1).ToString("0000")) throw new ParamError("product_code");
			int price = Constant("talent_max_price");
			if (a.TalentBonusPoint >= TalentBonusMax || a.Star < price) throw new Fail(403);
			a.Star -= price;
			a.TalentBonusPoint++;
			return Json.Obj("talent_bonus_point", a.TalentBonusPoint, "star", a.Star);
		}

		// The talent section a party fights with; 404 for a party the account doesn't have.
		JsonData SetPartyTalent(Account a, JsonData r)
		{
			int sort = Json.Int(r, "sort_no"), section = Json.Int(r, "talent_section");
			if (section < 0 || section > 2) throw new ParamError("talent_section");
			if (!a.Parties.Any(p => p.SortNo == sort)) throw new Fail(404);
			a.PartyTalents[sort] = section;
			return Json.Obj();
		}

		// HeroSlotStep more hero slots for HeroSlotStars; 403 at HeroSlotMax or when the stars are short.
		JsonData BuyHeroSlots(Account a, JsonData r)
		{
			if (a.HeroSlots >= HeroSlotMax || a.Star < HeroSlotStars) throw new Fail(403);
			a.Star -= HeroSlotStars;
			a.HeroSlots = Math.Min(HeroSlotMax, a.HeroSlots + HeroSlotStep);
			return Json.Obj("slot_cnt", a.HeroSlots, "mercenary_add_cnt_for_vip", 0, "star", a.Star);
		}

		#region lord commands

		// command_info rows (26 columns), by number.
		Dictionary<int, string[]> CommandRows()
		{
			return Rows("command_info").Where(f => f.Length == 26).ToDictionary(f => Int(f[0]));
		}

		// A command the lord has: a free one (money type 0) of its level, or one bought.
		static bool HasCommand(Account a, string[] row)
		{
			return Int(row[18]) == 0 ? a.LordLevel >= Int(row[4]) : a.PaidCommands.Contains(Int(row[0]));
		}

		// A set's attack, defence and utility command; 404 an unknown command, 403 one of another kind or one the lord hasn't.
		JsonData SetCommandList(Account a, JsonData r)
		{
			int set = Json.Int(r, "set_no");
			int[] commands = IntList(r, "command_list");
			if (set < 0 || set >= CommandSets) throw new ParamError("set_no");
			if (commands.Length != 3) throw new ParamError("command_list");
			Dictionary<int, string[]> rows = CommandRows();
			for (int type = 0; type < 3; type++)
			{
				string[] row;
				if (!rows.TryGetValue(commands[type], out row)) throw new Fail(404);
				if (Int(row[5]) != type || !HasCommand(a, row)) throw new Fail(403);
			}
			a.CommandSets[set] = commands;
			return Json.Obj();
		}

		// A command bought at its prime cost (money type 2 stars, 3 gold); 404 an unknown command, 403 a free or owned one, one
		// above the lord's level, one for honour (the account keeps none) or money short.
		JsonData BuyCommand(Account a, JsonData r)
		{
			string[] row;
			if (!CommandRows().TryGetValue(Json.Int(r, "command_info_no"), out row)) throw new Fail(404);
			int type = Int(row[18]), price = Int(row[19]);
			if (type == 0 || HasCommand(a, row) || a.LordLevel < Int(row[4])) throw new Fail(403);
			if (type == 2 && a.Star >= price) a.Star -= price;
			else if (type == 3 && a.Gold >= price) a.Gold -= price;
			else throw new Fail(403);
			a.PaidCommands.Add(Int(row[0]));
			return Json.Obj("money_type", type, "currentGoods", type == 2 ? a.Star : a.Gold);
		}

		#endregion
	}
}

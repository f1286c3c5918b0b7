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
		// price in stars and the most slots (the client shows the same while no shop lists the slots).
		const int TalentBonusMax = 30, TalentInitStars = 100, HeroSlotStep = 10, HeroSlotStars = 200, HeroSlotMax = 500;

		partial void AddHeroes()
		{
			On(ServerCmd.GET_MERS, (a, r) => Json.Obj("list", Json.Arr(a.Heroes, h => HeroJson(h))));
			On(ServerCmd.MER_FIRE, SellHeroes);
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

		// A hero as the client reads it (LocalDefine.SyncHero).
		static JsonData HeroJson(Account.Hero h)
		{
			JsonData data = Json.Obj("mercenary_no", h.No, "mercenary_info_no", h.InfoNo, "exp", h.Exp, "limit_break_cnt", h.LimitBreak,
				"strengthen", h.Strengthen, "strengthen_exp", h.StrengthenExp, "status", "A");
			for (int i = 0; i < Account.SkillSlots; i++)
			{
				data["skill_" + (i + 1) + "_level"] = h.SkillLevel[i];
				data["skill_" + (i + 1) + "_exp"] = h.SkillExp[i];
			}
			return data;
		}

		// The hero_info row of a hero kind (70 columns, eHeroInfoDBType).
		string[] HeroRow(int info)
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
			string[] row = HeroRow(h.InfoNo);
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
				int discharge = HeroValue(HeroRow(h.InfoNo), eHeroInfoDBType.DISCHARGE_GOLD);
				gold += (int)Math.Floor(discharge + discharge * (HeroLevel(h) - 1) * 0.02f + discharge * h.Strengthen * 0.2f);
				a.Heroes.Remove(h);
			}
			a.Gold += gold;
			return Json.Obj("current_gold", a.Gold, "add_gold", gold);
		}

		#endregion

		// The constant table's value of a name (constant.txt: name|value).
		int Constant(string name)
		{
			string[] row = Rows("constant").FirstOrDefault(f => f[0] == name);
			if (row == null) throw new InvalidOperationException("no constant " + name);
			return Int(row[1]);
		}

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
	}
}

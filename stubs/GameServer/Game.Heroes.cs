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
			On(ServerCmd.TALENT_LIST, (a, r) => Json.Obj("talent_max_point", a.TalentMaxPoint + a.TalentBonusPoint, "talent_bonus_point", a.TalentBonusPoint,
				"max_talent_bonus_point", TalentBonusMax, "talent_section", Json.Arr(a.Talents, t => Json.Obj("talent_section", t.Section, "talent_info_no", t.InfoNo, "cnt", t.Count))));
			On(ServerCmd.TALENT_APPLY, TalentApply);
			On(ServerCmd.TALENT_INIT, TalentInit);
			On(ServerCmd.TALENT_POINT_BUY, TalentPointBuy);
			On(ServerCmd.SET_PARTY_TALENT, SetPartyTalent);
			On(ServerCmd.MER_SLOT_EXTEND, BuyHeroSlots);
		}

		static int Int(string s) { return int.Parse(s); }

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

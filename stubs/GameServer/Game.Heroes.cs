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
		// A hero's strengthen levels before a limit break, and with all of them (cHeroUpgradeLevel, cHeroLevel); the exp of a
		// hero exp potion (cUIHeroDetailInfo_New); the plain success of a strengthening (no table gives the greater ones' odds).
		const int MaxStrengthen = 5, MaxStrengthenAll = 9, HeroPotionExp = 300, UpgradeNormal = 0;
		// The grade fusion takes and gives (cUIHeroDetailHeroFusion); a costume's most enchants and the costume enchant's kind of
		// socket_info row (cUICostumeEnchantNew, DataSocketInfo.EEnchantType.Costume_Enchant).
		const int FusionGrade = 6, MaxCostumeEnchant = 5, CostumeEnchantType = 2;

		partial void AddHeroes()
		{
			On(ServerCmd.GET_MERS, (a, r) => Json.Obj("list", Json.Arr(a.Heroes, h => HeroJson(a, h))));
			On(ServerCmd.MER_FIRE, SellHeroes);
			On(ServerCmd.HERO_LEVEL_UP_BY_MATERIAL_HERO, LevelUpByHeroes);
			On(ServerCmd.USE_HERO_LEVEL_POTION, UseLevelPotion);
			On(ServerCmd.MER_UPGRADE_BY_ITEM, UpgradeByItems);
			On(ServerCmd.MER_BREAK_LIMIT, BreakLimit);
			On(ServerCmd.MER_EVO, Evolve);
			On(ServerCmd.USE_HERO_SKILL_POTION, UseSkillPotions);
			On(ServerCmd.MER_MERGE, MergeHeroes);
			On(ServerCmd.MER_MERGE_AGAIN, (a, r) => Again(a, r, Json.Int(r, "result_mercenary_no"), Constant("again_hero_merge_cost")));
			On(ServerCmd.MER_FUSION_NORMAL, (a, r) => Fuse(a, r, 2, false));
			On(ServerCmd.MER_FUSION_HIGH, (a, r) => Fuse(a, r, 4, true));
			On(ServerCmd.MER_FUSION_NORMAL_AGAIN, (a, r) => Again(a, r, Json.Int(r, "result_mercenary_no"), Constant("hero_fusion_normal_again_star_cost")));
			On(ServerCmd.MER_FUSION_HIGH_AGAIN, (a, r) => Again(a, r, Json.Int(r, "result_mercenary_no"), Constant("hero_fusion_high_again_star_cost")));
			On(ServerCmd.GET_MY_COSTUME_INFO, (a, r) => Json.Obj("costume_list", Json.Arr(a.Costumes, CostumeJson)));
			On(ServerCmd.BUY_COSTUME, BuyCostume);
			On(ServerCmd.BUY_COSTUME_PACKAGE, BuyCostumePackage);
			On(ServerCmd.SET_COSTUME, SetCostume);
			On(ServerCmd.UNSET_COSTUME, UnsetCostume);
			On(ServerCmd.SET_COSTUME_VISIBLE, SetCostumeVisible);
			On(ServerCmd.ENCHANT_COSTUME, EnchantCostume);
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

		// A hero as the client reads it (LocalDefine.SyncHero), with the costume and equipment it wears.
		JsonData HeroJson(Account a, Account.Hero h)
		{
			Account.Costume worn = a.Costumes.FirstOrDefault(c => c.HeroNo == h.No);
			JsonData data = Json.Obj("mercenary_no", h.No, "mercenary_info_no", h.InfoNo, "exp", h.Exp, "limit_break_cnt", h.LimitBreak,
				"strengthen", h.Strengthen, "strengthen_exp", h.StrengthenExp, "status", "A",
				"costume_info_no", worn == null ? 0 : worn.InfoNo, "costume_enchant_cnt", worn == null ? 0 : worn.EnchantCount,
				"equips", EquipsJson(a.EquipsOf(h.No)));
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

		// exp_per_level_info: a level's cumulative exp.
		Dictionary<int, int> LevelExp()
		{
			return Rows("exp_per_level_info").Where(f => f.Length == 2).ToDictionary(f => Int(f[0]), f => Int(f[1]));
		}

		// The exp a hero of the kind has at a level (LocalDefine.GetHeroExpWithRate).
		int HeroExpAt(string[] row, int level)
		{
			int exp;
			return level <= 1 || !LevelExp().TryGetValue(level - 1, out exp) ? 0 : (int)Math.Floor(exp * (HeroValue(row, eHeroInfoDBType.LV_UP_EXP) * 0.01f));
		}

		// Adds exp up to the hero's max level (its kind's, two more a limit break).
		void AddHeroExp(Account.Hero h, int exp)
		{
			string[] row = HeroKind(h.InfoNo);
			h.Exp = Math.Min(h.Exp + exp, HeroExpAt(row, HeroValue(row, eHeroInfoDBType.MAXLV) + h.LimitBreak * 2));
		}

		// Heroes given up for another's growth: the account's, none the target itself or in a party (403), each once.
		List<Account.Hero> Materials(Account a, Account.Hero target, IEnumerable<int> nos)
		{
			List<int> list = nos.Where(n => n != 0).ToList();
			if (list.Count != list.Distinct().Count()) throw new ParamError("material_list");
			List<Account.Hero> heroes = list.Select(n => FindHero(a, n)).ToList();
			if (heroes.Any(m => m == target || a.Parties.Any(p => p.HeroNo == m.No))) throw new Fail(403);
			return heroes;
		}

		void RemoveHeroes(Account a, IEnumerable<Account.Hero> heroes)
		{
			foreach (Account.Hero h in heroes.ToList())
			{
				a.RemoveHero(h);
				foreach (Account.Costume c in a.Costumes.Where(c => c.HeroNo == h.No)) c.HeroNo = 0;
			}
		}

		// Up to 12 heroes fed to one: each gives its kind's MERCENARY_EXP and a thirtieth of it a level above the first, for its
		// grade times 1000 gold (cHeroLevelUpController, cHeroInfo.GetHeroLevelUpCost); 403 when the gold is short.
		JsonData LevelUpByHeroes(Account a, JsonData r)
		{
			Account.Hero h = FindHero(a, Json.Int(r, "mercenary_no"));
			List<Account.Hero> materials = Materials(a, h, IntList(r, "material_list"));
			if (materials.Count == 0 || materials.Count > 12) throw new ParamError("material_list");
			int exp = 0, gold = 0;
			foreach (Account.Hero m in materials)
			{
				string[] row = HeroKind(m.InfoNo);
				int merc = HeroValue(row, eHeroInfoDBType.MERCENARY_EXP);
				exp += merc + merc * (HeroLevel(m) - 1) / 30;
				gold += HeroValue(row, eHeroInfoDBType.GRADE) * 1000;
			}
			if (a.Gold < gold) throw new Fail(403);
			a.Gold -= gold;
			RemoveHeroes(a, materials);
			AddHeroExp(h, exp);
			return Json.Obj("mercenary_no", h.No, "exp", h.Exp, "gold", a.Gold);
		}

		// The account's item of a number; 404 none.
		static Account.Item FindItem(Account a, int no)
		{
			Account.Item i = a.Items.FirstOrDefault(x => x.No == no);
			if (i == null) throw new Fail(404);
			return i;
		}

		// item_info rows (36 columns, eItemType) by number.
		Dictionary<int, string[]> ItemRows()
		{
			Dictionary<int, string[]> rows = new Dictionary<int, string[]>();
			foreach (string[] f in Rows("item_info").Where(f => f.Length == 36))
				rows[Int(f[(int)eItemType.ITEM_INFO_NO])] = f;
			return rows;
		}

		static int ItemValue(string[] row, eItemType column) { return Int(row[(int)column]); }

		// The account's items of a kind (an item_info ITEM_TYPE), the first of which a hero's potion is taken from.
		Account.Item ItemOfType(Account a, cItemInfo.EItemType type)
		{
			Dictionary<int, string[]> rows = ItemRows();
			return a.Items.FirstOrDefault(i => i.Count > 0 && rows.ContainsKey(i.InfoNo) && ItemValue(rows[i.InfoNo], eItemType.ITEM_TYPE) == (int)type);
		}

		// Hero exp potions (item type 51), HeroPotionExp exp each, up to the hero's max level; 403 more than the account has.
		JsonData UseLevelPotion(Account a, JsonData r)
		{
			Account.Hero h = FindHero(a, Json.Int(r, "mercenary_no"));
			int count = Json.Int(r, "potion_cnt");
			Account.Item potion = ItemOfType(a, cItemInfo.EItemType.HERO_EXP_POINT);
			if (count <= 0) throw new ParamError("potion_cnt");
			if (potion == null || potion.Count < count) throw new Fail(403);
			potion.Count -= count;
			AddHeroExp(h, count * HeroPotionExp);
			return Json.Obj("level", HeroLevel(h), "exp", h.Exp, "used_potion_item_cnt", count, "current_potion_item_cnt", potion.Count);
		}

		// The exp to leave a strengthen level (DataLevelUpExp.GetStrenthenExp).
		int StrengthenExp(string[] row, int level)
		{
			int exp;
			LevelExp().TryGetValue(level + 1, out exp);
			return (int)Math.Floor(exp * HeroValue(row, eHeroInfoDBType.STRENGTHEN_EXP_RATE) * 0.01f * HeroValue(row, eHeroInfoDBType.GRADE));
		}

		// Strengthen stones (item type 65) for a hero: each gives its EXP, twice for a stone of the hero's battle type; the
		// strengthen level rises while the exp passes its mark, to 5 and one more a limit break. Gold: (level + 1) times the
		// grade's hero_upgrade_const_grade, and (grade² × 1000 + 1000) a slot each stone kind fills (cHeroInfo.GetStrengthenCost,
		// cHeroUpgradeController.GetSlotCount). 403 a stone of another kind, more than the account has, a hero at its most or
		// gold short.
		JsonData UpgradeByItems(Account a, JsonData r)
		{
			Account.Hero h = FindHero(a, Json.Int(r, "mercenary_no"));
			if (!Json.Has(r, "item_list") || !r["item_list"].IsArray) throw new ParamError("item_list");
			string[] hero = HeroKind(h.InfoNo);
			Dictionary<int, string[]> rows = ItemRows();
			int max = MaxStrengthen + h.LimitBreak, exp = 0;
			float gold = (h.Strengthen + 1) * Constant("hero_upgrade_const_grade" + HeroValue(hero, eHeroInfoDBType.GRADE));
			List<KeyValuePair<Account.Item, int>> used = new List<KeyValuePair<Account.Item, int>>();
			foreach (JsonData pair in r["item_list"])
			{
				if (!pair.IsArray || pair.Count != 2 || !pair[0].IsInt || !pair[1].IsInt || (int)pair[1] < 0) throw new ParamError("item_list");
				Account.Item item = FindItem(a, (int)pair[0]);
				int count = (int)pair[1];
				string[] row = rows.ContainsKey(item.InfoNo) ? rows[item.InfoNo] : null;
				if (row == null || ItemValue(row, eItemType.ITEM_TYPE) != (int)cItemInfo.EItemType.STRENGTHEN_STONE || item.Count < count) throw new Fail(403);
				int battle = ItemValue(row, eItemType.BATTLE_TYPE), grade = ItemValue(row, eItemType.GRADE);
				bool match = battle == HeroValue(hero, eHeroInfoDBType.BATTLE_TYPE)
					|| battle == (int)cBattleType.EBattleType.Special && HeroValue(hero, eHeroInfoDBType.BATTLE_TYPE) == (int)cBattleType.EBattleType.Light;
				exp += count * ItemValue(row, eItemType.EXP) * (match ? 2 : 1);
				int per = grade <= 1 ? 10 : grade == 2 ? 5 : grade == 3 ? 2 : 1;
				gold += (float)Math.Floor(grade * grade * 1000f + 1000f) * (count <= 0 ? 0 : (count - 1) / per + 1);
				used.Add(new KeyValuePair<Account.Item, int>(item, count));
			}
			if (exp <= 0) throw new ParamError("item_list");
			if (h.Strengthen >= max || a.Gold < (int)gold) throw new Fail(403);
			a.Gold -= (int)gold;
			foreach (KeyValuePair<Account.Item, int> u in used) u.Key.Count -= u.Value;
			h.StrengthenExp = Math.Max(h.StrengthenExp, h.Strengthen <= 0 ? 0 : StrengthenExp(hero, h.Strengthen - 1)) + exp;
			while (h.Strengthen < max && h.StrengthenExp >= StrengthenExp(hero, h.Strengthen)) h.Strengthen++;
			return Json.Obj("mercenary_no", h.No, "current_gold", a.Gold, "result", UpgradeNormal, "strengthen", h.Strengthen, "strengthen_exp", h.StrengthenExp,
				"used_item_list", Json.Arr(used.Select(u => u.Key).Distinct(), i => Json.Obj("item_no", i.No, "item_cnt", i.Count)));
		}

		// A hero strengthened to its most breaks its limit with a copy of its kind, for (breaks + 1) × grade ×
		// hero_limit_break_const gold (cHeroInfo.getLimitBreakCost); up to MaxStrengthenAll. 403 another kind, a hero not at its
		// most, or gold short.
		JsonData BreakLimit(Account a, JsonData r)
		{
			Account.Hero h = FindHero(a, Json.Int(r, "mercenary_no"));
			Account.Hero m = Materials(a, h, new[] { Json.Int(r, "material_mercenary_no") }).Single();
			int gold = (h.LimitBreak + 1) * HeroValue(HeroKind(h.InfoNo), eHeroInfoDBType.GRADE) * Constant("hero_limit_break_const");
			if (m.InfoNo != h.InfoNo || h.Strengthen < MaxStrengthen + h.LimitBreak || h.Strengthen >= MaxStrengthenAll || a.Gold < gold) throw new Fail(403);
			a.Gold -= gold;
			RemoveHeroes(a, new[] { m });
			h.LimitBreak++;
			return Json.Obj("gold", a.Gold, "mercenary_no1", m.No,
				"result", Json.Obj("success", 1, "mercenary_no", h.No, "limit_break_count", h.LimitBreak, "limit_break_exp", 0));
		}

		// Evolution by the hero's hero_info_evo row (12 columns): at its level and strengthened to 5, out of the parties, it becomes
		// a new hero of the evolved kind at that row's level, taking the one or two heroes of the kinds and levels it names, and
		// its gold. 404 a kind that doesn't evolve, 403 otherwise, materials of other kinds or levels, or gold short.
		JsonData Evolve(Account a, JsonData r)
		{
			Account.Hero h = FindHero(a, Json.Int(r, "mercenary_no"));
			int[] nos = IntList(r, "material_list");
			string[] evo = Rows("hero_info_evo").FirstOrDefault(f => f.Length == 12 && Int(f[0]) == h.InfoNo);
			if (evo == null) throw new Fail(404);
			List<Account.Hero> materials = Materials(a, h, nos);
			List<int[]> needs = new[] { new[] { Int(evo[4]), Int(evo[5]) }, new[] { Int(evo[6]), Int(evo[7]) } }.Where(n => n[0] != 0).ToList();
			bool fits = materials.Count == needs.Count && needs.All(n => materials.Count(m => m.InfoNo == n[0] && HeroLevel(m) >= n[1]) >= needs.Count(o => o[0] == n[0]));
			int gold = Int(evo[8]);
			if (HeroLevel(h) < Int(evo[1]) || h.Strengthen < MaxStrengthen || a.Parties.Any(p => p.HeroNo == h.No) || !fits || a.Gold < gold) throw new Fail(403);
			a.Gold -= gold;
			Account.Hero evolved = new Account.Hero { No = a.NextHeroNo(), InfoNo = Int(evo[2]) };
			evolved.Exp = HeroExpAt(HeroKind(evolved.InfoNo), Int(evo[3]));
			RemoveHeroes(a, materials.Concat(new[] { h }));
			a.Heroes.Add(evolved);
			return Json.Obj("mercenary_no", h.No, "mercenary_no1", nos.Length > 0 ? nos[0] : 0, "mercenary_no2", nos.Length > 1 ? nos[1] : 0,
				"mercenary", HeroJson(a, evolved), "gold", a.Gold);
		}

		// Skill potions (item type 52), one skill exp each, shared by the hero's four skill slots (HeroSkill: kind, slot, skill);
		// a skill's level rises while its exp passes skill_up's need_point of the level, up to the exp of its last level. 403 a
		// slot with no skill, more potions than the account has.
		JsonData UseSkillPotions(Account a, JsonData r)
		{
			Account.Hero h = FindHero(a, Json.Int(r, "mercenary_no"));
			int[] counts = IntList(r, "skill_potion_cnt");
			if (counts.Length != Account.SkillSlots || counts.Any(c => c < 0) || counts.Sum() <= 0) throw new ParamError("skill_potion_cnt");
			Account.Item potion = ItemOfType(a, cItemInfo.EItemType.SKILL_EXP_POINT);
			if (potion == null || potion.Count < counts.Sum()) throw new Fail(403);
			List<string[]> ups = Rows("skill_up").Where(f => f.Length == 18 && f[17] != "D").ToList();
			int used = 0;
			for (int slot = 0; slot < Account.SkillSlots; slot++)
			{
				if (counts[slot] == 0) continue;
				string[] skill = Rows("HeroSkill").FirstOrDefault(f => f.Length == 3 && Int(f[0]) == h.InfoNo && Int(f[1]) == slot + 1);
				if (skill == null) throw new Fail(403);
				Dictionary<int, int> need = ups.Where(f => f[0] == skill[2]).ToDictionary(f => Int(f[1]), f => Int(f[2]));
				int top = need.Count == 0 ? 1 : need.Keys.Max(), most = top <= 1 ? 0 : need[top - 1];
				int add = Math.Min(counts[slot], Math.Max(0, most - h.SkillExp[slot]));
				h.SkillExp[slot] += add;
				used += add;
				while (h.SkillLevel[slot] < top && need.ContainsKey(h.SkillLevel[slot]) && h.SkillExp[slot] >= need[h.SkillLevel[slot]]) h.SkillLevel[slot]++;
			}
			potion.Count -= used;
			JsonData data = Json.Obj("used_potion_item_cnt", used, "current_potion_item_cnt", potion.Count);
			for (int i = 0; i < Account.SkillSlots; i++)
			{
				data["skill_" + (i + 1) + "_level"] = h.SkillLevel[i];
				data["skill_" + (i + 1) + "_exp"] = h.SkillExp[i];
			}
			return data;
		}

		// A new hero of a kind drawn from the hero kinds of a grade (hero_info: no boss, below 10000, of no only-type); 404 none.
		Account.Hero DrawNewHero(Account a, int grade)
		{
			List<int> kinds = Rows("hero_info").Where(f => f.Length == 70 && f[0] == "A" && HeroValue(f, eHeroInfoDBType.GRADE) == grade
				&& HeroValue(f, eHeroInfoDBType.BOSS_TYPE) == 0 && HeroValue(f, eHeroInfoDBType.ONLY_TYPE) == 0 && HeroValue(f, eHeroInfoDBType.HERO_INFO_NO) < 10000)
				.Select(f => HeroValue(f, eHeroInfoDBType.HERO_INFO_NO)).ToList();
			if (kinds.Count == 0) throw new Fail(404);
			Account.Hero h = new Account.Hero { No = a.NextHeroNo(), InfoNo = kinds[mRandom.Next(kinds.Count)] };
			a.Heroes.Add(h);
			return h;
		}

		// The skill exp of heroes given up comes back as skill potions (item type 52, the account's or a new one of the first kind).
		JsonData RefundSkillPotions(Account a, IEnumerable<Account.Hero> heroes, JsonData data)
		{
			int refund = heroes.Sum(h => h.SkillExp.Sum());
			Account.Item potion = ItemOfType(a, cItemInfo.EItemType.SKILL_EXP_POINT);
			if (potion == null && refund > 0)
			{
				int info = ItemRows().Where(p => ItemValue(p.Value, eItemType.ITEM_TYPE) == (int)cItemInfo.EItemType.SKILL_EXP_POINT).Select(p => p.Key).First();
				potion = a.Items.FirstOrDefault(i => i.InfoNo == info);
				if (potion == null) a.Items.Add(potion = new Account.Item { No = a.Items.Count == 0 ? 1 : a.Items.Max(i => i.No) + 1, InfoNo = info });
			}
			if (potion != null) potion.Count += refund;
			data["refund_red_ball_cnt"] = refund;
			data["current_red_ball_cnt"] = potion == null ? 0 : potion.Count;
			data["red_ball_no"] = potion == null ? 0 : potion.No;
			return data;
		}

		// Two heroes of a grade, both at their basic max level and strengthened to 5, become a hero drawn from the next grade,
		// for the grade's hero_merge_cost_grade gold (cHeroInfo.getMergeCost); 403 otherwise or gold short.
		JsonData MergeHeroes(Account a, JsonData r)
		{
			Account.Hero h = FindHero(a, Json.Int(r, "mercenary_no"));
			Account.Hero m = Materials(a, h, new[] { Json.Int(r, "material_mercenary_no") }).Single();
			int grade = HeroValue(HeroKind(h.InfoNo), eHeroInfoDBType.GRADE), gold = Constant("hero_merge_cost_grade" + grade);
			foreach (Account.Hero x in new[] { h, m })
			{
				string[] row = HeroKind(x.InfoNo);
				if (HeroValue(row, eHeroInfoDBType.GRADE) != grade || x.Strengthen < MaxStrengthen || HeroLevel(x) < HeroValue(row, eHeroInfoDBType.MAXLV)) throw new Fail(403);
			}
			if (a.Gold < gold) throw new Fail(403);
			a.Gold -= gold;
			RemoveHeroes(a, new[] { h, m });
			Account.Hero merged = DrawNewHero(a, grade + 1);
			return RefundSkillPotions(a, new[] { h, m }, Json.Obj("mercenary_no", merged.No, "mercenary_info_no", merged.InfoNo, "current_gold", a.Gold));
		}

		// Two (normal, for hero_fusion_normal_gold_cost gold) or four (high, for hero_fusion_high_star_cost stars) grade 6
		// heroes become one drawn from grade 6; 403 another grade, or money short.
		JsonData Fuse(Account a, JsonData r, int count, bool high)
		{
			int[] nos = IntList(r, "mercenary_no_list");
			if (nos.Length != count) throw new ParamError("mercenary_no_list");
			List<Account.Hero> heroes = Materials(a, null, nos);
			int cost = Constant(high ? "hero_fusion_high_star_cost" : "hero_fusion_normal_gold_cost");
			if (heroes.Any(h => HeroValue(HeroKind(h.InfoNo), eHeroInfoDBType.GRADE) != FusionGrade) || (high ? a.Star : a.Gold) < cost) throw new Fail(403);
			if (high) a.Star -= cost; else a.Gold -= cost;
			RemoveHeroes(a, heroes);
			Account.Hero fused = DrawNewHero(a, FusionGrade);
			JsonData data = Json.Obj("mercenary_no", fused.No, "mercenary_info_no", fused.InfoNo, "current_gold", a.Gold, "current_star", a.Star);
			return RefundSkillPotions(a, heroes, data);
		}

		// The last merge's or fusion's hero drawn again for stars; 404 a result the account no longer has, 403 stars short.
		JsonData Again(Account a, JsonData r, int result, int stars)
		{
			Account.Hero last = FindHero(a, result);
			int grade = HeroValue(HeroKind(last.InfoNo), eHeroInfoDBType.GRADE);
			if (a.Star < stars) throw new Fail(403);
			a.Star -= stars;
			RemoveHeroes(a, new[] { last });
			Account.Hero again = DrawNewHero(a, grade);
			return Json.Obj("mercenary_no", again.No, "mercenary_info_no", again.InfoNo, "current_star", a.Star);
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
			}
			RemoveHeroes(a, sold);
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
				case CostGold: return a.Gold;
				case CostStar: return a.Star;
				case CostDragonOrb: return a.DragonOrb;
			}
			return 0;
		}

		static void Pay(Account a, int type, int cost)
		{
			switch (type)
			{
				case CostGold: a.Gold -= cost; break;
				case CostStar: a.Star -= cost; break;
				case CostDragonOrb: a.DragonOrb -= cost; break;
			}
		}

		// Pays each money slot's cost at once, or none (403 when one is short or of a kind the costumes aren't sold for).
		static void PayAll(Account a, int[] types, int[] costs)
		{
			for (int i = 0; i < types.Length; i++)
				if (costs[i] > 0 && (types[i] != CostGold && types[i] != CostStar && types[i] != CostDragonOrb || Money(a, types[i]) < costs[i])) throw new Fail(403);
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
			return Json.Obj("mercenary_no", h.No, "costume_no", c.No);
		}

		// A costume enchanted with a strengthen stone piece (equip_info type 65, used up either way) at its socket_rate (in
		// hundredths of a percent), for the costume enchant's gold (socket_info: enchant type 2, sort 1); up to MaxCostumeEnchant.
		// 404 no such costume or piece, 403 a piece of another kind or worn, a costume at its most, or gold short.
		JsonData EnchantCostume(Account a, JsonData r)
		{
			Account.Costume c = FindCostume(a, Json.Int(r, "costume_no"));
			Account.Equip stone = a.FindEquip(Json.Int(r, "material_equip_no"));
			if (stone == null) throw new Fail(404);
			string[] row = EquipRow(stone.InfoNo);
			string[] cost = Rows("socket_info").FirstOrDefault(f => f.Length == 11 && f[10] == "A" && Int(f[1]) == CostumeEnchantType && Int(f[2]) == 1);
			int gold = cost == null ? 0 : Int(cost[8]);
			if (Int(row[2]) != (int)cItemInfo.EItemType.STRENGTHEN_STONE || stone.HeroNo != 0 || c.EnchantCount >= MaxCostumeEnchant || a.Gold < gold) throw new Fail(403);
			a.Gold -= gold;
			a.Equips.Remove(stone);
			bool success = mRandom.Next(10000) < Int(row[15]);
			if (success) c.EnchantCount++;
			return WithMoney(a, Json.Obj("result", success ? 1 : 0, "costume_info", CostumeJson(c)));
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

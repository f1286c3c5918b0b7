// The game server's stand-in: the host's commands (the push key, the parties every team screen saves).
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		partial void AddHost()
		{
			// The client registers its push key as soon as it has a user number: right after register, before it logs in (the
			// account is the user number with its sns id), and after each login (its session; kakao_id is set only at register).
			mOpen[ServerCmd.PUSH_KEY_REGIST] = r =>
			{
				Account a = FindSession(r);
				if (a == null && (!mByUser.TryGetValue(Json.Int(r, "user_no"), out a) || a.SnsUid != Json.Str(r, "kakao_id"))) throw new Fail(404);
				a.PushKey = Json.Str(r, "push_key");
				return Json.Obj();
			};
			On(ServerCmd.GET_PARTY_ALL, (a, r) => Json.Obj(
				"party_list", Json.Arr(a.Parties, p => Json.Obj("sort_no", p.SortNo, "slot_no", p.SlotNo, "mercenary_no", p.HeroNo, "is_leader", p.IsLeader)),
				"party_talent_list", Json.Arr(a.PartyTalents, t => Json.Obj("sort_no", t.Key, "talent_section", t.Value))));
			On(ServerCmd.SET_PARTY_ALL_NEW2, SetPartyAll);
		}

		// The teams by sort number (1 social, 2-5 missions, 6 and 7 the infinite towers: mission_party_list[sort_no - 1], five
		// slots each), their leaders' slots and talent sections; the practice hero stays where the client placed it. 401 when
		// a team names a hero or a land that is not the account's (the client then reloads its lands and saves again without
		// the lands it lost).
		JsonData SetPartyAll(Account a, JsonData r)
		{
			JsonData teams = List(r, "mission_party_list"), leaders = List(r, "mission_leader_index"), talents = List(r, "mission_talent_section");
			if (leaders.Count != teams.Count || talents.Count != teams.Count) throw new ParamError("mission_leader_index");
			List<Account.PartySlot> parties = new List<Account.PartySlot>();
			for (int t = 0; t < teams.Count; t++)
				for (int slot = 0; slot < teams[t].Count; slot++)
				{
					int hero = (int)teams[t][slot];
					if (hero <= 0 && hero != Account.PracticeHero) continue;	// an empty slot (-1)
					if (hero != Account.PracticeHero && !a.Heroes.Any(h => h.No == hero)) throw new Fail(401);
					parties.Add(new Account.PartySlot { SortNo = t + 1, SlotNo = slot, HeroNo = hero, IsLeader = (int)leaders[t] == slot ? 1 : 0 });
				}
			PostLandTeams(a, r);
			a.Parties = parties;
			for (int t = 0; t < talents.Count; t++) a.PartyTalents[t + 1] = (int)talents[t];
			return Json.Obj();
		}

		static JsonData List(JsonData r, string key)
		{
			if (!Json.Has(r, key) || !r[key].IsArray) throw new ParamError(key);
			return r[key];
		}
	}
}

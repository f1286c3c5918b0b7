// The guild mercenaries registered for hire in the guild struggle.
using System.Collections.Generic;
using LitJson;

public class tStruggleRegisteredHireSoldier
{
	public class tSoldierInfo
	{
		public int			hire_soldier_seq;
		public cHeroInfo	hero;
	}

	public List<tSoldierInfo> registered_soldier_list = new List<tSoldierInfo>();

	/// <summary>
	/// Each entry carries the hero detail as a JSON string ("mercenary_info"); entries whose hero
	/// cannot be built are left out.
	/// </summary>
	public void Build(JsonData data)
	{
		registered_soldier_list.Clear();
		if (!data.ContainKey("registered_soldier_list"))
			return;

		JsonData list = data["registered_soldier_list"];
		for (int i = 0; i < list.Count; i++)
		{
			JsonData row = list[i];
			cHeroInfo hero = LocalDefine.AddDetailHero(JsonMapper.ToObject((string)row["mercenary_info"]), false);
			if (hero == null)
				continue;

			tSoldierInfo soldier = new tSoldierInfo();
			soldier.hire_soldier_seq = (int)row["hire_soldier_seq"];
			soldier.hero = hero;
			registered_soldier_list.Add(soldier);
		}
	}

	// 내 방어 공간 중 하나에 이미 고용해 둔 용병인가
	public bool IsMyHireSoldier(int hire_soldier_seq)
	{
		List<tGuildStruggleMyInfo.tSpacePartyData> list = cGuildStruggleManager.Instance.MyInfo.space_party_list;
		for (int i = 0; i < list.Count; i++)
		{
			JsonData hire_soldier = list[i].hire_soldier;
			if (hire_soldier.ContainKey("hire_soldier_seq") && (int)hire_soldier["hire_soldier_seq"] == hire_soldier_seq)
				return true;
		}
		return false;
	}
}

// An opponent offered in event PVP: rank, level, protection and its party; enemy_json_data is the whole entry handed to the battle.
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Build keeps the whole JSON entry and copies the top-level fields only when they are present. A
/// reused object therefore keeps older values for absent keys. The hero list, by contrast, is
/// cleared and rebuilt each time. The leader getters search that list for is_leader == 1.
/// </summary>
public class tEventPVPEnemyData
{
	public class tEventPVPEnemyHeroListData
	{
		public int mercenary_no;
		public int mercenary_info_no;
		public int level;
		public int strengthen;
		public int costume_info_no;
		public int is_leader;
		public int slot_no;
	}

	public int		user_no;
	public string	nickname;
	public int		level;
	public int		rank;
	public int		is_protected;
	public List<tEventPVPEnemyHeroListData> mercenary_list = new List<tEventPVPEnemyHeroListData>();
	public JsonData	enemy_json_data;

	public void Build(JsonData data)
	{
		enemy_json_data = data;
		if (data.ContainKey("user_no"))			user_no = (int)data["user_no"];
		if (data.ContainKey("nickname"))		nickname = (string)data["nickname"];
		if (data.ContainKey("level"))			level = (int)data["level"];
		if (data.ContainKey("rank"))			rank = (int)data["rank"];
		if (data.ContainKey("is_protected"))	is_protected = (int)data["is_protected"];

		mercenary_list.Clear();
		if (!data.ContainKey("mercenary_list"))
			return;

		JsonData list = data["mercenary_list"];
		for (int i = 0; i < list.Count; i++)
		{
			JsonData row = list[i];
			tEventPVPEnemyHeroListData hero = new tEventPVPEnemyHeroListData();
			hero.mercenary_no		= row.ContainKey("mercenary_no") ? (int)row["mercenary_no"] : 0;
			// mercenary_info_no has no default, so every row must carry it.
			hero.mercenary_info_no	= (int)row["mercenary_info_no"];
			// Level defaults to 1, and the other numbers default to 0.
			hero.level				= row.ContainKey("level") ? (int)row["level"] : 1;
			hero.strengthen			= row.ContainKey("strengthen") ? (int)row["strengthen"] : 0;
			hero.costume_info_no	= row.ContainKey("costume_info_no") ? (int)row["costume_info_no"] : 0;
			hero.is_leader			= row.ContainKey("is_leader") ? (int)row["is_leader"] : 0;
			// Without slot_no, a hero takes its array index, so the first row gets slot 0.
			hero.slot_no			= row.ContainKey("slot_no") ? (int)row["slot_no"] : i;
			mercenary_list.Add(hero);
		}
	}

	private tEventPVPEnemyHeroListData GetLeader()
	{
		// Only the first match counts; if several rows are flagged, the earlier one wins.
		return mercenary_list.Find(obj => obj.is_leader == 1);
	}

	// 리더가 없으면 -1
	public int GetLeaderHeroInfoNo()
	{
		tEventPVPEnemyHeroListData leader = GetLeader();
		return leader == null ? -1 : leader.mercenary_info_no;
	}

	public int GetLeaderCostumeInfoNo()
	{
		tEventPVPEnemyHeroListData leader = GetLeader();
		// No leader yields costume 0, unlike the -1 returned for the hero number.
		return leader == null ? 0 : leader.costume_info_no;
	}
}

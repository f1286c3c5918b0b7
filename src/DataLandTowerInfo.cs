// Land tower (영지 타워) buff table: cost and strengthen amount per tower type and level.
using System.Collections.Generic;

public class DataLandTowerInfo
{
	// land_tower_type; also the buff type sent to the server (1 공격, 2 방어, 3 체력)
	public enum EType
	{
		Attack = 1,
		Defense = 2,
		HP = 3,
	}

	// 한 타워 종류의 레벨별 행
	public class LevelList
	{
		public Dictionary<int, DataFormLandTowerInfo> levels = new Dictionary<int, DataFormLandTowerInfo>();
		public int MAX_LEVEL;
	}

	private Dictionary<EType, LevelList> list = new Dictionary<EType, LevelList>();

	public bool Add(DataFormLandTowerInfo form)
	{
		EType type = (EType)form.land_tower_type;
		LevelList group;
		if (list.TryGetValue(type, out group) == false)
		{
			group = new LevelList();
			list.Add(type, group);
		}
		if (group.levels.ContainsKey(form.land_tower_level))
		{
			return false;
		}
		group.levels.Add(form.land_tower_level, form);
		if (form.land_tower_level > group.MAX_LEVEL)
		{
			group.MAX_LEVEL = form.land_tower_level;
		}
		return true;
	}

	public LevelList Get(EType type)
	{
		LevelList group;
		list.TryGetValue(type, out group);
		return group;
	}

	public DataFormLandTowerInfo Get(EType type, int level)
	{
		LevelList group = Get(type);
		if (group == null)
		{
			return null;
		}
		DataFormLandTowerInfo form;
		group.levels.TryGetValue(level, out form);
		return form;
	}
}

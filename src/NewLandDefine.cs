// New-land (plunder/occupy) defines: resource and grade kinds, balance values from the constant table, grade label/colour, saved occupy marks.
using UnityEngine;

public static class NewLandDefine
{
	// 자원 종류 (1부터, none 이 마지막)
	public enum LandResourceType { water = 1, fire, wood, none }

	// 땅 등급 = land_type
	public enum LandGrade { LANDMARK = 2, RARE = 3, SPECIAL_LANDMARK = 4 }

	// 빈 영지 탭의 탈렌트 구역 (tHeroManagementGroupData 기본값과 같은 세 번째 구역)
	public const int TALENT_UNLOCK = (int)cTalentSectionManager.ESectionType.Three;

	// 밸런스 값은 상수 테이블에서 읽는다
	public static int BUFF_COST { get { return cDataUtil.GetConstant("newland_buff_cost"); } }
	public static float NEW_LAND_BUFF_RATE { get { return cDataUtil.GetConstant("newland_buff_rate") * 0.01f; } }
	public static int OCCUPY_STAR_COST { get { return cDataUtil.GetConstant("newland_occupy_star_cost"); } }
	public static int MAX_SOLDIER_COUNT { get { return cDataUtil.GetConstant("newland_max_soldier_count"); } }
	public static int MAX_EVENT_PLUNDER_COUNT { get { return cDataUtil.GetConstant("newland_max_event_plunder_count"); } }
	public static int LIMIT_LORD_LEVEL { get { return cDataUtil.GetConstant("newland_event_limit_lord_level"); } }
	public static int[] NEW_LAND_PROTECT_TIME { get { return GetConstants("newland_protect_time_"); } }
	public static int[] NEW_LAND_PROTECT_COST { get { return GetConstants("newland_protect_cost_"); } }

	static int[] GetConstants(string prefix)
	{
		int[] values = new int[3];
		for (int i = 0; i < values.Length; i++)
			values[i] = cDataUtil.GetConstant(LocalDefine.GetConcatString(prefix, i + 1));
		return values;
	}

	// 채굴하는 보석(불, 물, 나무)의 속성.
	public static LandResourceType GetLandResourceType(int item_info_no)
	{
		switch (item_info_no)
		{
			case MetaData.STRENGTHEN_STONE_PIECE_FIRE: return LandResourceType.fire;
			case MetaData.STRENGTHEN_STONE_PIECE_WATER: return LandResourceType.water;
			case MetaData.STRENGTHEN_STONE_PIECE_EARTH: return LandResourceType.wood;
		}
		return LandResourceType.none;
	}

	public static LandGrade GetLandGrade(int land_type)
	{
		return (LandGrade)land_type;
	}

	public static void SetLandGradeLabel(UILabel label, int land_type)
	{
		label.text = DataString.Get(LocalDefine.GetConcatString("UI_TEXT_LAND_GRADE_", land_type));
		label.color = GetLandColor(land_type);
	}

	public static void SetLandGradeLabel(UILabel label, tNewLandInfo land)
	{
		SetLandGradeLabel(label, land.land_type);
	}

	public static Color GetLandColor(int land_type)
	{
		switch (GetLandGrade(land_type))
		{
		case LandGrade.LANDMARK:			return new Color(1f, 0.92f, 0.016f, 1f);
		case LandGrade.RARE:				return new Color(1f, 0f, 1f, 1f);
		case LandGrade.SPECIAL_LANDMARK:	return Color.red;
		}
		return Color.white;
	}

	// 약탈 성공 시 얻는 양 = 상대 저장량 * 약탈 비율%
	public static int GetPlunderGetValue(int storage_amount)
	{
		return Mathf.FloorToInt(storage_amount * cDataUtil.GetConstant("newland_plunder_rate") * 0.01f);
	}

	/// <summary>
	/// 본거지 레벨로 열린 영지 칸이 남아 있어야 점령할 수 있다. 없으면 안내를 띄운다.
	/// </summary>
	public static bool IsOccupyPossibleLevel()
	{
		int land_count = GameData.Instance.mHomeLandInfo.GetLandCount(cNewLandManager.Instance.MyHomeLandInfo.home_land_level);
		if (cNewLandManager.Instance.GetMyLandList().Count < land_count)
			return true;

		Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_OCCUPY_LEVEL_LIMIT"));
		return false;
	}

	// 점령한 영지 칸을 기억해 두었다가, 빼앗겼을 때 한 번 알린다
	static string GetOccupyKey(int land_position)
	{
		return LocalDefine.GetConcatString("NewLandOccupy_", land_position);
	}

	public static void SaveOccupyData(int land_position)
	{
		cCustomPrefs.SetInt(GetOccupyKey(land_position), 1, true);
	}

	public static bool HasOccupyData(int land_position)
	{
		return cCustomPrefs.HasKey(GetOccupyKey(land_position));
	}

	public static void RemoveOccupyData(int land_position)
	{
		cCustomPrefs.DeleteKey(GetOccupyKey(land_position));
	}
}

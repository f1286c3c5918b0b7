// Static shortcuts to the loaded tables of GameData.Instance.
public static class cDataUtil
{
	// 상수 테이블 값. 없는 이름은 0.
	public static int GetConstant(string name)
	{
		// Every shortcut reads GameData.Instance on each call and caches nothing, so the tables
		// must be loaded before any of them is used.
		return GameData.Instance.mConstant.GetData(name);
	}

	public static DataFormHero GetDataFormHero(int hero_info_no)
	{
		return GameData.Instance.mHeros.GetHero(hero_info_no);
	}

	public static DataFormTalent GetTalent(int talent_info_no)
	{
		return GameData.Instance.mTalent.Get(talent_info_no);
	}

	public static DataFormSkill GetSkill(int skill_no)
	{
		return GameData.Instance.mSkills.Get(skill_no);
	}

	public static DataFormCommand GetCommand(int command_info_no)
	{
		return GameData.Instance.mCommand.Get(command_info_no);
	}

	public static DataFormComboSkill GetComboSkill(int skill_no)
	{
		return GameData.Instance.mComboSkill.Get(skill_no);
	}

	public static DataFormLevelUpPattern GetLvUpPattern(int pattern_no)
	{
		// The table field is mLevelUpParttern.
		return GameData.Instance.mLevelUpParttern.Get(pattern_no);
	}

	public static DataFormAdditive GetAdditive(int additive_no)
	{
		return GameData.Instance.mAdditives.Get(additive_no);
	}

	// 없는 번호는 null.
	public static DataFormAchieve GetAchieve(int info_no)
	{
		DataFormAchieve form;
		// Reads the achieve list directly with TryGetValue, unlike the other shortcuts, which go
		// through a Get method.
		GameData.Instance.mAchieve.list.TryGetValue(info_no, out form);
		return form;
	}

	// 그룹의 해당 단계 업적. 없으면 null.
	public static DataFormAchieve GetGroupNoCountAchieve(int group_no, int achieve_level)
	{
		// The lookup itself is the achieve table's GetNextAchieve, keyed by group number and
		// level.
		return GameData.Instance.mAchieve.GetNextAchieve(group_no, achieve_level);
	}
}

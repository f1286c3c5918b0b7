// The skills one hero holds (from the hero_skill table), sorted by kind; answers which skill to use.
using System.Collections.Generic;

public class cHeroSkillManager
{
	private cHeroInfo mHero;

	private List<cHeroSkill> mActiveSkills = new List<cHeroSkill>();
	private List<cHeroSkill> mPassiveSkills = new List<cHeroSkill>();
	private List<cHeroSkill> mLeaderSkills = new List<cHeroSkill>();

	public cHeroSkillManager(cHeroInfo hero)
	{
		mHero = hero;
	}

	public int ActiveSkillCount
	{
		get { return mActiveSkills.Count; }
	}

	/// <summary>
	/// 전투 시작 전 호출: 영웅의 현재 스킬 레벨을 다시 읽는다.
	/// </summary>
	public void Init()
	{
		List<cHeroSkill> all = GetSkills();
		for (int i = 0; i < all.Count; i++)
		{
			all[i].Level = GetLevel(all[i].SlotNo);
			all[i].Exp = GetExp(all[i].SlotNo);
		}
	}

	/// <summary>
	/// 영웅의 스킬 목록을 테이블 행으로 다시 만든다. 종류는 skill 테이블의 type(1 액티브, 2 패시브, 3 리더)로 나눈다.
	/// </summary>
	public void SetSkill(List<DataFormHeroSkill> list)
	{
		mActiveSkills.Clear();
		mPassiveSkills.Clear();
		mLeaderSkills.Clear();

		for (int i = 0; i < list.Count; i++)
		{
			cHeroSkill skill = MakeSkill(list[i]);
			if (skill == null)
				continue;

			switch (skill.SkillType)
			{
			case cHeroSkill.EType.ActiveSkill: mActiveSkills.Add(skill); break;
			case cHeroSkill.EType.PassiveSkill: mPassiveSkills.Add(skill); break;
			case cHeroSkill.EType.LeaderSkill: mLeaderSkills.Add(skill); break;
			}
		}

		mActiveSkills.Sort(CompareSlot);
		mPassiveSkills.Sort(CompareSlot);
	}

	/// <summary>
	/// 액티브와 패시브 스킬 (리더 스킬은 GetLeaderSkills).
	/// </summary>
	public List<cHeroSkill> GetSkills()
	{
		List<cHeroSkill> list = new List<cHeroSkill>(mActiveSkills);
		list.AddRange(mPassiveSkills);
		return list;
	}

	public List<cHeroSkill> GetPassiveSkills()
	{
		return new List<cHeroSkill>(mPassiveSkills);
	}

	public List<cHeroSkill> GetLeaderSkills()
	{
		return new List<cHeroSkill>(mLeaderSkills);
	}

	/// <summary>
	/// slot 1 = SP 스킬, slot 2 = BP 스킬. 없으면 null.
	/// </summary>
	public cHeroSkill GetActiveSkill(int slot_no)
	{
		for (int i = 0; i < mActiveSkills.Count; i++)
		{
			if (mActiveSkills[i].SlotNo == slot_no)
				return mActiveSkills[i];
		}
		return null;
	}

	/// <summary>
	/// 도감용: SetSkill 없이 테이블에서 바로 액티브 스킬을 만든다.
	/// </summary>
	public List<cHeroSkill> GetActiveSkillsForMonBook()
	{
		List<cHeroSkill> list = new List<cHeroSkill>();
		List<DataFormHeroSkill> forms = GameData.Instance.mHeroSkills.Gets(mHero.hero_info_no);
		for (int i = 0; i < forms.Count; i++)
		{
			cHeroSkill skill = MakeSkill(forms[i]);
			if (skill != null && skill.SkillType == cHeroSkill.EType.ActiveSkill)
				list.Add(skill);
		}
		list.Sort(CompareSlot);
		return list;
	}

	/// <summary>
	/// 게이지가 찬 스킬: SP가 차 있으면 1번, 아니면 BP가 차 있을 때 2번. 둘 다 아니면 null.
	/// </summary>
	public cHeroSkill GetAutoSkill()
	{
		if (mHero.status.IsMaxSP && GetActiveSkill(1) != null)
			return GetActiveSkill(1);

		if (mHero.status.IsMaxBP)
			return GetActiveSkill(2);

		return null;
	}

	private cHeroSkill MakeSkill(DataFormHeroSkill form)
	{
		DataFormSkill skill_form = GameData.Instance.mSkills.Get(form.skillInfoNo);
		if (skill_form == null)
			return null;

		return new cHeroSkill(form.skillInfoNo, form.slotNo, GetLevel(form.slotNo), GetExp(form.slotNo), (cHeroSkill.EType)skill_form.type);
	}

	// 슬롯 1~4의 레벨은 mSkillLevel[slot-1], 그 밖(리더)은 1.
	private int GetLevel(int slot_no)
	{
		if (slot_no >= 1 && slot_no <= mHero.mSkillLevel.Length)
			return mHero.mSkillLevel[slot_no - 1];
		return 1;
	}

	private int GetExp(int slot_no)
	{
		if (slot_no >= 1 && slot_no <= mHero.mSkillExp.Length)
			return mHero.mSkillExp[slot_no - 1];
		return 0;
	}

	private static int CompareSlot(cHeroSkill a, cHeroSkill b)
	{
		return a.SlotNo.CompareTo(b.SlotNo);
	}
}

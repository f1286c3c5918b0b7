// A hero's strengthen (upgrade) level and exp, with the preview of the exp that the chosen materials would add.
using UnityEngine;

public class cHeroUpgradeLevel
{
	private cHeroInfo mHeroInfo;

	public int mCurrStrengthenLevel;
	public int mMaxStrengthenLevel = 5;		// 기본 최대 강화 레벨 (제한돌파 전)
	public int mCurrStrengthenExp;			// 누적 강화 경험치
	public int mPreStrengthenExp;			// 현재 강화 레벨이 시작하는 누적 경험치
	public int mNextStrengthenExp;			// 다음 강화 레벨이 되는 누적 경험치

	// 재료로 더해질 예정인 경험치
	private int mPreAddExp;

	public cHeroUpgradeLevel(cHeroInfo hero_info)
	{
		mHeroInfo = hero_info;
	}

	// 제한돌파까지 포함한 최대 강화 레벨
	public int MaxStrengthenLevel { get { return mHeroInfo.LevelInfo.maxStrengthenLevel; } }

	public bool IsPossibleLevelUp { get { return mCurrStrengthenLevel < MaxStrengthenLevel; } }

	#region 사전 경험치 (재료 미리보기)
	public int mPreNextStrengthenExp { get { return mCurrStrengthenExp + mPreAddExp; } }

	public void SetUpPreNextExp(int exp)
	{
		mPreAddExp += exp;
	}

	public void SetUpPreNextExpRestore(int exp)
	{
		mPreAddExp = Mathf.Max(0, mPreAddExp - exp);
	}

	public void doBackPreNextExp()
	{
		mPreAddExp = 0;
	}

	public int GetPreNextStrengthenExpByAbs()		{ return mPreNextStrengthenExp; }
	public int GetPreNextStrengthenExpByRelative()	{ return mPreAddExp; }

	/// <summary>
	/// The strengthen level the preview exp reaches, at most MaxStrengthenLevel.
	/// </summary>
	public int GetPreNextStrengthenLevel()
	{
		int level = mCurrStrengthenLevel;
		int exp = mPreNextStrengthenExp;
		while (level < MaxStrengthenLevel
			&& exp >= GameData.Instance.mLevelUpExp.GetStrenthenExp(level, mHeroInfo.hero_data.strengthen_exp_rate, mHeroInfo.hero_data.grade))
		{
			level++;
		}
		return level;
	}

	// 미리보기로 오르는 강화 레벨 수
	public int PreUpCnt { get { return GetPreNextStrengthenLevel() - mCurrStrengthenLevel; } }

	// 미리보기가 아직 최대 강화 레벨에 닿지 않았으면 재료를 더 넣을 수 있다.
	public bool IsInsertMaterialHero()
	{
		return GetPreNextStrengthenLevel() < MaxStrengthenLevel;
	}
	#endregion
}

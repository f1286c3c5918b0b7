using UnityEngine;

/// <summary>
/// 영웅 레벨 관련 정보
public class cHeroLevel
{
    private const int MAX_STRENGTHEN_LEVEL = 9;

    private cHeroInfo mHeroInfo;
    
    private int mLevel;
    private int mExp;
    private int mLimitBreakCount;
    private int mLimitBreakExp;

    // 강화 횟수
    private int mEnchantCount;

    // 기본 최대 강화 레벨 ( = 5 레벨 )
    private int mDefaultMaxStrengthenLevel = 5;

    public cHeroLevel( cHeroInfo heroInfo )
    {
        mHeroInfo = heroInfo;
    }

    /// <summary>
    /// 영웅 레벨
    /// </summary>
    public int Level
    {
        get 
        {
            // Level is always derived from Exp, so setting Exp moves Level; only hero_info_no
            // below 10000 is clamped to MaxLevel.
            int level = LocalDefine.GetHeroLevel(Exp, mHeroInfo.hero_data.levelUpExpRate);

            // 제한돌파는 레벨 제한값 까지만 올라가도록 처리
            if (mHeroInfo.hero_info_no < 10000 && level > MaxLevel)
            {
                level = MaxLevel;
            }

            return level;
        }
        set 
        {
            // Stores the experience needed for the given level, so reading Level back can return
            // less than value when the clamp applies.
            Exp = LocalDefine.GetHeroExpWithRate(value, mHeroInfo.hero_data.levelUpExpRate);
        }
    }

    /// <summary>
    /// 해당 영웅의 최대 레벨(제한돌파 포함 최대 레벨)
    /// </summary>
    public int MaxLevel
    {
        get
        {
            // 영웅이 가질 수 있는 최대 레벨 = 기본 최대 레벨 + ( 제한돌파횟수 * 2)
            return LocalDefine.GetHeroMaxLevel(mHeroInfo) + (mHeroInfo.LevelInfo.LimitBreakCount * 2);
        }
    }

    /// <summary>
    /// 영웅 경험치
    /// </summary>
    public int Exp
    {
        get { return mExp; }
        set { mExp = value; }
    }

    /// <summary>
    /// 레벨업 가능 여부
    /// </summary>
    public bool IsPossibleLevelUp
    {
        get { return Level < MaxLevel; }
    }

    /// <summary>
    /// 기본 최대 레벨
    /// </summary>
    public int MaxBasicLevel
    {
        get { return LocalDefine.GetHeroMaxLevel(mHeroInfo); }
    }

    /// <summary>
    /// 제한돌파 횟수
    /// </summary>
    public int LimitBreakCount
    {
        get { return mLimitBreakCount; }
        set { mLimitBreakCount = value; }
    }

    /// <summary>
    /// 기본 최대 강화 레벨 (! 서버에 존재 하지 않는 값이다. 하지만 현재 기획상 보드 최대 강화 레벨은 5다. )
    /// </summary>
    public int DefaultMaxStrengthenLevel
    {
        get { return mDefaultMaxStrengthenLevel; }
    }
    
    /// <summary>
    /// 제한돌파가 성공한 회수
    /// </summary>
    public int LimitBreakExp
    {
        get { return mLimitBreakExp; }
        set { mLimitBreakExp = value; }
    }

    /// <summary>
    /// 현재 강화 레벨
    /// </summary>
    public int currStrengthenLevel
    {
        get { return mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel; }
    }

    /// <summary>
    /// 강화할 수 있는 최대 레벨
    /// </summary>
    public int maxStrengthenLevel
    {
        get { return mHeroInfo.UpgradeLevelInfo.mMaxStrengthenLevel + mLimitBreakCount; }
    }

    /// <summary>
    /// 제한 돌파 가능 여부
    /// </summary>
    public bool IsPossibleLimitBreak
    {
        // Limit break requires strengthening to have reached the current cap, which rises by one
        // per limit break, while staying below the hard cap of 9.
        get { return currStrengthenLevel >= maxStrengthenLevel && currStrengthenLevel < MAX_STRENGTHEN_LEVEL; }
    }

    /// <summary>
    /// 강화 가능 여부
    /// </summary>
    public bool IsPossibleUpgrade
    {
        get { return currStrengthenLevel < MAX_STRENGTHEN_LEVEL; }
    }

    /// <summary>
    /// 강화 횟수
    /// </summary>
    public int EnchantCount
    {
        get { return mEnchantCount; }
        set { mEnchantCount = value; }
    }

    /// <summary>
    /// 제한돌파로 올라가는 레벨
    /// </summary>
    public int GetLimitBreakLevel()
    {
        return LimitBreakCount * cDataUtil.GetConstant( "limit_break_level_up" );
    }

    /// <summary>
    /// 제한 돌파 경험치 보너스 배율
    /// </summary>
    public int GetLimitBreakBonusRate()
    {
        // Integer division does not occur because of 2f: grade 3 gives ceil(7/2)=4, times
        // LimitBreakExp 5 gives 20; the /100f*100f pair leaves the product unchanged apart from
        // float rounding.
        return (int)( Mathf.CeilToInt( ( mHeroInfo.hero_data.grade + 4 ) / 2f ) * LimitBreakExp / 100f * 100f );
    }

    /// <summary>
    /// 해당 레벨에서의 경험치
    /// </summary>
    public int GetCurrentLevelExp( int level )
    {
        int levelExp = Mathf.FloorToInt( GameData.Instance.mLevelUpExp.Get( level - 1 ) * mHeroInfo.hero_data.levelUpExpRate * 0.01f );
        // Clamped at 0 so that experience below the table value for level - 1 never yields a
        // negative amount.
        return Mathf.Max( 0 , Exp - levelExp );
    }

    /// <summary>
    /// 해당 레벨에서의 경험치 최대 치
    /// </summary>
    public int GetCurrentLevelMaxExp( int level )
    {
        int prevLevelExp = Mathf.FloorToInt( GameData.Instance.mLevelUpExp.Get( level - 1 ) * mHeroInfo.hero_data.levelUpExpRate * 0.01f );
        int nextLevelExp = Mathf.FloorToInt( GameData.Instance.mLevelUpExp.Get( level ) * mHeroInfo.hero_data.levelUpExpRate * 0.01f );
        // A zero entry for the next level is treated as the end of the table, so the cumulative
        // value for level - 1 is returned instead of a difference.
        if ( nextLevelExp == 0 )
        {
            return prevLevelExp;
        }
        else
        {
            return nextLevelExp - prevLevelExp;
        }
    }
}

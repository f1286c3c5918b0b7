/*
 * Holds a unit's level, experience and per-stat bonus values on top of a DataFormStat record, and
 * derives each stat from them. Each base stat grows linearly with level from the form's base
 * value, scaled by the level-up pattern's rate and the form's weight. Each total stat is that base
 * plus its matching bonus. The level-up pattern is looked up once in the constructor from the
 * form's levelUpPattern key.
 */
using UnityEngine;

public class BaseStat{

    private DataFormLevelUpPattern	_lvPattern;

    protected DataFormStat			_mForm;
    private int			_mLevel;
    private int _mExp;

    private int _mHp;
    private int _mSp;
    private int _mStr;
    private int _mDef;
    private int _mInt;
    private int _mDex;
    private int _mSpd;
    private int _mAddCount;

    protected BaseStat(DataFormStat data)
    {

        // _mForm is assigned before the lookup, so it is kept if the lookup throws; the exception
        // is swallowed and _lvPattern is then left null.
        try
        {
            _mForm = data;
            _lvPattern = GameData.Instance.mLevelUpParttern.Get(data.levelUpPattern);
        }
        catch (System.Exception)
        {

        }
    }

    public DataFormStat mForm {get{return _mForm;}}

    public int mLevel
    {
        get { return _mLevel; }
        set { _mLevel = value; }
    }

    public int mExp
    {
        get { return _mExp; }
        set { _mExp = value; }
    }

    /// <summary>
    /// The mAdd properties hold flat bonuses that are stored here and added unchanged in the totals
    /// below.
    /// </summary>
    public int mAddHp
    {
        get { return _mHp; }
        set { _mHp = value; }
    }

    public int mAddSp
    {
        get { return _mSp; }
        set { _mSp = value; }
    }

    public int mAddStr
    {
        get { return _mStr; }
        set { _mStr = value; }
    }

    public int mAddDef
    {
        get { return _mDef; }
        set { _mDef = value; }
    }

    public int mAddInt
    {
        get { return _mInt; }
        set { _mInt = value; }
    }

    public int mAddDex
    {
        get { return _mDex; }
        set { _mDex = value; }
    }

    public int mAddSpd
    {
        get { return _mSpd; }
        set { _mSpd = value; }
    }

    public int mAddCount
    {
        get { return _mAddCount; }
        set { _mAddCount = value; }
    }

    public int mBaseHp
    {
        // Base plus rate × 0.1 per level above 1, times the weight as a percent, floored: baseHp
        // 100, hp 50 and baseHpW 100 at level 11 give 100 + 50 × 0.1 × 10 × 1 = 150, and level 1
        // gives just baseHp.
        get { return Mathf.FloorToInt( _mForm.baseHp + _lvPattern.hp * 0.1f * (this.mLevel - 1) * _mForm.baseHpW * 0.01f); }
    }


    public int mBaseSp
    {
        get { return Mathf.FloorToInt(_mForm.baseSp + _lvPattern.sp * 0.1f * (this.mLevel - 1) * _mForm.baseSpW * 0.01f); }
    }

    public int mBaseStr
    {
        get { return Mathf.FloorToInt(_mForm.baseStr + _lvPattern.str * 0.1f * (this.mLevel - 1) * _mForm.baseStrW * 0.01f); }
    }


    public int mBaseDef
    {
        get { return Mathf.FloorToInt( _mForm.baseDef + _lvPattern.def * 0.1f * (this.mLevel - 1) * _mForm.baseDefW * 0.01f); }
    }

    public int mBaseInt
    {
        get { return Mathf.FloorToInt( _mForm.baseInt + _lvPattern.intel * 0.1f * (this.mLevel - 1) * _mForm.baseIntW * 0.01f); }
    }

    public int mBaseDex
    {
        get { return Mathf.FloorToInt( _mForm.baseDex + _lvPattern.dex * 0.1f * (this.mLevel - 1) * _mForm.baseDexW * 0.01f); }
    }

    public int mBaseSpd
    {
        get { return Mathf.FloorToInt(_mForm.baseSpd + _lvPattern.spd * 0.1f * (this.mLevel - 1) * _mForm.baseSpdW * 0.01f); }
    }

    public int mBaseCount
    {
        // Unlike the other base values, the count does not scale with level.
        get { return _mForm.baseCount; }
    }

    public int mHp
    {
        get { return mBaseHp + mAddHp; }

    }

    public int mSp
    {
        get { return mBaseSp + mAddSp;  }
    }

    public int mStr
    {
        get { return mBaseStr + mAddStr;  }
    }


    public int mDef
    {
        get { return mBaseDef + mAddDef; }
    }

    public int mInt
    {
        get { return mBaseInt + mAddInt; }
    }

    public int mDex
    {
        get { return mBaseDex + mAddDex; }
    }

    public int mSpd
    {
        get { return mBaseSpd +mAddSpd;  }
    }

    public int mCount
    {
        get { return mBaseCount + mAddCount;  }
    }



}

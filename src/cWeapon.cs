
/// <summary>
/// Wraps one cEquipInfo and runs the enchant ("reforge") roll on it, writing the enchant level and
/// bonus points straight into that object. The constructor resets both to 0, so wrapping an
/// existing item clears its enchant state. doReforge refuses once enchant reaches form.mMaxEnchant.
/// Otherwise it rolls 0–99 against getEnchantSuccessRate for the material grade: success raises
/// enchant by one and clears bonus points, and failure adds bonus points. mRandValue and mRandRate
/// keep the last roll.
/// </summary>
public class cWeapon
{
    private cEquipInfo mEquipInfo;
	public int mRandValue;
	public int mRandRate;

	public cWeapon(cEquipInfo equip_info)
	{
		mEquipInfo = equip_info;
		init();
	}
	
	public void init()
	{
        mEquipInfo.mEnchant = 0;
        mEquipInfo.mBonusEnchantPoint = 0;
	}
	
	public void initQPoint()
	{
        mEquipInfo.mBonusEnchantPoint = 0;
	}

    public void initEnchant()
    {
        mEquipInfo.mEnchant = 0;
    }
	
	public bool isWeapon()
	{
        return mEquipInfo.isWeapon();
	}
	
	public bool isArmor()
	{
        return mEquipInfo.isArmor();
    }

    public int getStr()
    {
        return mEquipInfo.STR;
    }

    public int getDef()
    {
        return mEquipInfo.DEF;
    }

    public bool canReforge()
    {
        return mEquipInfo.mEnchant < mEquipInfo.form.mMaxEnchant;
    }

	public bool doReforge(cWeapon mat)
	{
		// Only the material's form grade matters; its enchant state is not read.
		return doReforge(mat.mEquipInfo.form.mGrade);
	}
	
	public bool doReforge(int mat_grade)
	{
        if (!canReforge())
			return false;
			
		if (!canReforgeRandRate(mat_grade))
		{
			addEnchantPoint(mat_grade);
			return false;
		}	
		clearEnchantPoint();
        mEquipInfo.mEnchant++;
		
		return true;
	}
	
	private bool canReforgeRandRate(int mat_grade)
	{
		int randVale = global::UnityEngine.Random.Range(0, 100);
		mRandValue = randVale;
        mRandRate = mEquipInfo.getEnchantSuccessRate(mat_grade);
		// Success needs the roll to be strictly below the rate, so a rate of 30 wins on 30 of the
		// 100 values. A rate of 0 never succeeds, and 100 or more always does.
		return mRandValue < mRandRate;
	}
	
	private void addEnchantPoint(int mat_grade)
	{
		int point = 0;
        int equipGrade = mEquipInfo.form.mGrade;
		int gap = equipGrade - mat_grade;
        int[] arrEnchantPoint = new int[5] {2, 4, 8, 15, 30};
        
		// gap is item grade minus material grade: 1→2, 2→4, 3→8, 4→15, and 5 or more→30 points,
		// while 0 or negative adds nothing. A grade-5 item with a grade-3 material has gap 2 and
		// gains 4 points.
		if (gap >= 5)
			point = arrEnchantPoint[4];
		else if (gap == 4)
            point = arrEnchantPoint[3];
		else if (gap == 3)
            point = arrEnchantPoint[2];
		else if (gap == 2)
            point = arrEnchantPoint[1];
		else if (gap == 1)
            point = arrEnchantPoint[0];
        mEquipInfo.mBonusEnchantPoint += point;
	}

	private void clearEnchantPoint()
	{
        mEquipInfo.mBonusEnchantPoint = 0;
    }
}

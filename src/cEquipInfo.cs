// One owned piece of equipment: server equip number, table form, enchant, sockets and extra options.
using System.Collections.Generic;
using System.Linq;

public class cEquipInfo
{
	// form.mType 값
	public enum EType
	{
		Weapon		= 0,
		Armor		= 1,
		Accessory	= 2,
	}

	public enum ESortType
	{
		Grade = 0,
		EquipNo,
		Enchant,
		Rare,
		STR,
		DEF,
		Name,
	}

	// 일반 보석 소켓 2개, 황제 보석 소켓 1개, 추가 옵션 2개
	public static readonly int[] INIT_SOCKET_ITEMS			= new int[2];
	public static readonly int[] INIT_EMPEROR_SOCKET_ITEMS	= new int[1];
	public static readonly int[] INIT_EXTRA_ADDITIVE		= new int[2];

	/// <summary>
	/// Server equip number; the auto sell manager uses it in its lock list and sell list.
	/// </summary>
	public int				mEquipNo;
	public DataFormEquip	form;
	/// <summary>
	/// Enchant count; each point adds 10% to the stats below and also raises the sell price.
	/// </summary>
	public int				mEnchant;
	/// <summary>
	/// Bonus points from failed enchants, which addRandRate turns into extra success rate.
	/// </summary>
	public int				mBonusEnchantPoint;
	public int				mSocketAddedCount;
	public int				mSocketItemCnt;
	public int[]			mSocketItemInfoNo;
	public int				nEmperorSocketAddeddCount;
	public int				nEmperorSocketCnt;
	public int[]			nEmperorSocketItemInfoNo;
	public int[]			ExtraAddtiveInfoNo;

	private bool			mIsNew;

	/// <summary>
	/// Equipment with no enchant, bonus, sockets or extra options, marked as new; its arrays come
	/// out zero-filled at their minimum lengths.
	/// </summary>
	public cEquipInfo(int equip_no, DataFormEquip form)
		: this(equip_no, form, 0, 0, 0, 0, null, 0, 0, null, null, true)
	{
	}

	/// <summary>
	/// The socket and extra option arrays are copied (null gives empty ones), so filling a socket
	/// never writes into the caller's array or the shared INIT_ arrays.
	/// </summary>
	public cEquipInfo(int equip_no, DataFormEquip form, int enchant_cnt, int bonus_point, int socket_add_cnt, int socket_cnt, int[] socket_item_info_no,
		int emperor_socket_add_cnt, int emperor_socket_cnt, int[] emperor_socket_item_info_no, int[] extra_additive_info_no, bool is_new = true)
	{
		mEquipNo					= equip_no;
		this.form					= form;
		mEnchant					= enchant_cnt;
		mBonusEnchantPoint			= bonus_point;
		mSocketAddedCount			= socket_add_cnt;
		mSocketItemCnt				= socket_cnt;
		mSocketItemInfoNo			= CopyOf(socket_item_info_no, INIT_SOCKET_ITEMS.Length);
		nEmperorSocketAddeddCount	= emperor_socket_add_cnt;
		nEmperorSocketCnt			= emperor_socket_cnt;
		nEmperorSocketItemInfoNo	= CopyOf(emperor_socket_item_info_no, INIT_EMPEROR_SOCKET_ITEMS.Length);
		ExtraAddtiveInfoNo			= CopyOf(extra_additive_info_no, INIT_EXTRA_ADDITIVE.Length);
		SetIsNew(is_new);
	}

	private static int[] CopyOf(int[] src, int min_length)
	{
		// Example: a null socket array gives a new int[2] of zeros, and a 3-item array gives a
		// 3-long copy, since the length is never below min_length or shorter than the source.
		int[] dst = new int[src == null ? min_length : System.Math.Max(src.Length, min_length)];
		if (src != null)
			src.CopyTo(dst, 0);
		return dst;
	}

	public bool isNew()					{ return mIsNew; }
	public void SetIsNew(bool is_new)	{ mIsNew = is_new; }

	public bool isWeapon()		{ return form.mType == (int)EType.Weapon; }
	public bool isArmor()		{ return form.mType == (int)EType.Armor; }
	public bool IsAccessory()	{ return form.mType == (int)EType.Accessory; }

	#region 능력치 (강화 1회당 성능 10% 증가)
	public float getCapacityPercent()
	{
		// Example: enchant 3 gives (100 + 30) / 100 = 1.3.
		return (100 + mEnchant * 10) / 100.0f;
	}

	private int Capacity(int value)
	{
		// Integer math truncates: a form value of 15 at enchant 3 gives 15 * 130 / 100 = 19.
		return value * (100 + mEnchant * 10) / 100;
	}

	public int STR	{ get { return Capacity(form.mStr); } }
	public int DEF	{ get { return Capacity(form.mDef); } }
	public int HP	{ get { return Capacity(form.mHP); } }
	public int DEX	{ get { return Capacity(form.mDex); } }
	public int INT	{ get { return Capacity(form.mInt); } }
	#endregion

	#region 강화
	public int getEnchant()
	{
		return mEnchant;
	}

	public string getEnchantString()
	{
		return mEnchant > 0 ? LocalDefine.GetConcatString("+", mEnchant) : string.Empty;
	}

	// 실패로 쌓인 보너스 포인트 10 마다 성공 확률 3% (강화 결과 화면이 보여주는 값).
	public int addRandRate()
	{
		// Integer division drops partial tens: 19 points give 3 * 1 = 3, and 20 points give 6.
		return 3 * (mBonusEnchantPoint / 10);
	}

	/// <summary>
	/// Success rate in percent for a material of mat_grade: 100 when the material's grade is at
	/// least this equip's, halved for each grade below (gap 1 = 50, gap 2 = 25 ...), plus the
	/// bonus points; at most 100.
	/// </summary>
	public int getEnchantSuccessRate(int mat_grade)
	{
		int gap = System.Math.Max(0, form.mGrade - mat_grade);
		// The shift halves the rate for each grade of gap, and from gap 7 on the rate is 0.
		// Example: a grade 5 equip with a grade 3 material has gap 2, so 100 >> 2 = 25, and 20
		// bonus points add 6 for 31.
		int rate = gap >= 7 ? 0 : (100 >> gap);
		return System.Math.Min(100, rate + addRandRate());
	}
	#endregion

	#region 비용
	public int GetSellCost()
	{
		// Example: a grade 4 item at enchant 2 sells for 4 * 100 * 3 = 1200.
		return form.mGrade * 100 * (mEnchant + 1);
	}

	public int getMergeCost()
	{
		return LocalDefine.GetHeroGradeMergeCost(form.mGrade);
	}
	#endregion

	#region 보석
	public void insertJewel(int slot, cItemInfo jewel)
	{
		// slot must be inside the array, which has two entries unless a longer array was passed
		// in. Only the jewel's item info number is stored, and 0 marks an empty socket.
		mSocketItemInfoNo[slot] = jewel.mItemInfoNo;
	}

	public void dischargeJewel(int slot)
	{
		mSocketItemInfoNo[slot] = 0;
	}

	public void InsertEmperorJewel(int slot, cItemInfo jewel)
	{
		// Works the same way for the emperor socket array, which has at least one entry.
		nEmperorSocketItemInfoNo[slot] = jewel.mItemInfoNo;
	}

	public void DischargeEmperorJewel(int slot)
	{
		nEmperorSocketItemInfoNo[slot] = 0;
	}
	#endregion

	#region 부가 옵션
	public DataFormAdditiveInfo GetAdditiveByIndex(int index)
	{
		// Out-of-range indexes give null instead of throwing; hasAdditiveByIndex and
		// GetAdditiveText rely on this.
		if (index < 0 || index >= form.additive_info_no.Length)
			return null;
		return GameData.Instance.mAdditiveInfo.Get(form.additive_info_no[index]);
	}

	public bool hasAdditiveByIndex(int index)
	{
		return GetAdditiveByIndex(index) != null;
	}

	public bool hasAdditive()
	{
		// Returns true as soon as any index of the form's additive list resolves to a row.
		for (int i = 0; i < form.additive_info_no.Length; i++)
		{
			if (hasAdditiveByIndex(i))
				return true;
		}
		return false;
	}

	public string GetAdditiveText(int index)
	{
		return GetAdditiveInfoText(GetAdditiveByIndex(index));
	}

	public string GetExtraAdditiveText(int index)
	{
		// Reads this equip's own extra option by index with no range check, so index must lie
		// within ExtraAddtiveInfoNo.
		return GetAdditiveInfoText(GameData.Instance.mAdditiveInfo.Get(ExtraAddtiveInfoNo[index]));
	}

	// 이 장비에 붙을 수 있는 추가 옵션 (테이블의 후보)
	public string GetPossibleExtraAdditiveText(int index)
	{
		// Reads the form's candidate list, not the options this equip already has; an out-of-range
		// index gives an empty string.
		if (index < 0 || index >= form.extra_additive_info_no.Length)
			return string.Empty;
		return GetAdditiveInfoText(GameData.Instance.mAdditiveInfo.Get(form.extra_additive_info_no[index]));
	}

	private static string GetAdditiveInfoText(DataFormAdditiveInfo info)
	{
		// A null row gives an empty string, so missing options print nothing.
		if (info == null)
			return string.Empty;
		return GameData.Instance.mAdditives.GetAdditiveDesc(info.additive_no, info.value, info.turn, info.rate);
	}
	#endregion

	#region UI
	public string getUIName()		{ return form.mName; }
	public string getIcon()			{ return form.mIcon; }
	public string getSimpleDesc()	{ return form.mDesc; }

	public string GetSpecialTypeString()
	{
		return LocalDefine.GetEquipSpecialTypeString(form.mSpecial);
	}

	public static string GetIconGrade(int grade)
	{
		return cHeroInfo.GetIconGrade(grade);
	}

	public string getIconGrade()	{ return GetIconGrade(form.mGrade); }
	public string getIconGrade2()	{ return GetIconGrade(form.mGrade); }
	public string getIconGrade3()	{ return GetIconGrade(form.mGrade); }
	public string getIconGrade4()	{ return GetIconGrade(form.mGrade); }
	public string getIconGrade5()	{ return GetIconGrade(form.mGrade); }
	public string getIconGrade6()	{ return GetIconGrade(form.mGrade); }
	public string GetIconGrade7()	{ return GetIconGrade(form.mGrade); }
	#endregion

	/// <summary>
	/// Returns a new list; source keeps its order. Ascending reverses the descending result.
	/// </summary>
	public static List<cEquipInfo> Sort(List<cEquipInfo> source, ESortType sortType, cUISortMenu.EAlign sortOrder)
	{
		IOrderedEnumerable<cEquipInfo> orderedData;

		switch (sortType)
		{
			// Every case sorts descending; OrderByDescending keeps source order among equal keys.
			case ESortType.EquipNo:	orderedData = source.OrderByDescending(a => a.mEquipNo);		break;
			case ESortType.Enchant:	orderedData = source.OrderByDescending(a => a.mEnchant);		break;
			case ESortType.Rare:	orderedData = source.OrderByDescending(a => a.form.mSpecial);	break;
			case ESortType.STR:		orderedData = source.OrderByDescending(a => a.STR);			break;
			case ESortType.DEF:		orderedData = source.OrderByDescending(a => a.DEF);			break;
			case ESortType.Name:	orderedData = source.OrderByDescending(a => a.form.mName);		break;
			case ESortType.Grade:
			default:				orderedData = source.OrderByDescending(a => a.form.mGrade);	break;
		}

		// Ascending is the descending list reversed, so equal keys also come out in reverse source
		// order. For example, two grade 3 items A then B come out A, B when descending and B, A
		// when ascending.
		return sortOrder == cUISortMenu.EAlign.Descending ? new List<cEquipInfo>(orderedData) : new List<cEquipInfo>(orderedData.Reverse());
	}
}

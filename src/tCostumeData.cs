// One costume the player owns: enchant level and exp, who wears it, visibility, and the stats it gives.
using UnityEngine;
using LitJson;

public class tCostumeData
{
	public enum eStatus
	{
		Active	= 0,	// 보유 (착용 안 함)
		Equip	= 1,	// 착용 중
	}

	const int MAX_ENCHANT_CNT = 5;

	public int		costume_no;
	public int		costume_info_no;
	public int		enchant_cnt;
	public int		enchant_exp;			// 누적 강화 경험치
	public bool		is_visible = true;
	public int		use_mercenary_no;		// 입은 영웅 (0 = 없음)
	public eStatus	status = eStatus.Active;

	private tEnchantData mEnchantData;

	public tCostumeData()
	{
		mEnchantData = new tEnchantData(this);
	}

	public void Build(JsonData data)
	{
		if (data.ContainKey("costume_no"))			costume_no = (int)data["costume_no"];
		if (data.ContainKey("costume_info_no"))		costume_info_no = (int)data["costume_info_no"];
		if (data.ContainKey("enchant_cnt"))			enchant_cnt = (int)data["enchant_cnt"];
		if (data.ContainKey("enchant_exp"))			enchant_exp = (int)data["enchant_exp"];
		if (data.ContainKey("is_visible"))			is_visible = (int)data["is_visible"] == 1;
		if (data.ContainKey("use_mercenary_no"))	use_mercenary_no = (int)data["use_mercenary_no"];
		status = use_mercenary_no > 0 ? eStatus.Equip : eStatus.Active;
	}

	// 보유 여부와 상관없이 능력치만 계산할 때 쓰는 임시 데이터
	public void TempCostumeData(int info_no, int enchant)
	{
		costume_info_no = info_no;
		enchant_cnt = enchant;
	}

	public void UpdateUseHeroData(int hero_no)
	{
		use_mercenary_no = hero_no;
	}

	public void UpdateStatus(eStatus costume_status)
	{
		status = costume_status;
	}

	public DataFormCostume Form { get { return GameData.Instance.mCostume.Get(costume_info_no); } }

	#region 능력치 (강화 1회당 10% 증가)
	private int Capacity(int value)
	{
		return value * (100 + enchant_cnt * 10) / 100;
	}

	public int STR	{ get { DataFormCostume form = Form; return form == null ? 0 : Capacity(form._str); } }
	public int DEF	{ get { DataFormCostume form = Form; return form == null ? 0 : Capacity(form._def); } }
	public int HP	{ get { DataFormCostume form = Form; return form == null ? 0 : Capacity(form._hp); } }
	public int DEX	{ get { DataFormCostume form = Form; return form == null ? 0 : Capacity(form._dex); } }
	public int INT	{ get { DataFormCostume form = Form; return form == null ? 0 : Capacity(form._int); } }
	#endregion

	public tEnchantData CostumeEnchantData { get { return mEnchantData; } }

	/// <summary>
	/// Enchant exp of the costume, with the preview of the exp the chosen materials would add.
	/// Thresholds come from the level-up exp table with the costume's enchant_exp_rate and grade.
	/// </summary>
	public class tEnchantData
	{
		private tCostumeData mCostume;
		private int mPreAddExp;

		public tEnchantData(tCostumeData costume)
		{
			mCostume = costume;
		}

		// 해당 강화 레벨이 끝나는 누적 경험치
		private int LevelExp(int level)
		{
			DataFormCostume form = mCostume.Form;
			return GameData.Instance.mLevelUpExp.GetStrenthenExp(level, form.enchant_exp_rate, form.grade);
		}

		// level 구간 안에서 exp 의 비율
		private float Ratio(int level, float exp)
		{
			float base_exp = level > 0 ? LevelExp(level - 1) : 0;
			return (exp - base_exp) / (LevelExp(level) - base_exp);
		}

		public int GetPreNextEnchantExpByAbs()		{ return mCostume.enchant_exp + mPreAddExp; }
		public int GetPreNextEnchantExpByRelative()	{ return mPreAddExp; }

		public void SetUpPreNextExp(int exp)			{ mPreAddExp += exp; }
		public void SetUpPreNextExpRestore(int exp)		{ mPreAddExp = Mathf.Max(0, mPreAddExp - exp); }
		public void doBackPreNextExp()					{ mPreAddExp = 0; }

		public int GetPreNextEnchantLevel()
		{
			int level = mCostume.enchant_cnt;
			int exp = GetPreNextEnchantExpByAbs();
			while (level < MAX_ENCHANT_CNT && exp >= LevelExp(level))
				level++;
			return level;
		}

		public int PreUpCnt { get { return GetPreNextEnchantLevel() - mCostume.enchant_cnt; } }

		public bool IsInsertMaterialHero()
		{
			return GetPreNextEnchantLevel() < MAX_ENCHANT_CNT;
		}

		// 현재 레벨 구간의 진행도 (최대 강화면 0)
		public float GetEnchantExpValue()
		{
			if (mCostume.enchant_cnt >= MAX_ENCHANT_CNT)
				return 0;
			return Ratio(mCostume.enchant_cnt, mCostume.enchant_exp);
		}

		// 미리보기 경험치의 현재 레벨 구간 진행도
		public float GetPreEnchantExpValue()
		{
			if (mCostume.enchant_cnt >= MAX_ENCHANT_CNT)
				return 0;
			return Ratio(mCostume.enchant_cnt, GetPreNextEnchantExpByAbs());
		}

		// 미리보기로 오른 레벨의 구간 진행도: 오르지 않으면 0, 최대 강화에 닿으면 1
		public float GetPreEnchantExpValueByLevUp()
		{
			if (PreUpCnt <= 0)
				return 0;
			int level = GetPreNextEnchantLevel();
			if (level >= MAX_ENCHANT_CNT)
				return 1;
			return Ratio(level, GetPreNextEnchantExpByAbs());
		}

		public float GetSuccessEnchantExpValue(int level, int exp)
		{
			return Ratio(level, exp);
		}

		/// <summary>
		/// Gold for the enchant: (enchant + 1) times the grade's upgrade constant, plus
		/// (grade² × 1000 + 1000) for each slot each material fills; then the event discount.
		/// </summary>
		public int GetEnchantCost(int[][] material_list)
		{
			float cost = (mCostume.enchant_cnt + 1) * LocalDefine.GetHeroGradeUpgradeConst(mCostume.Form.grade);
			if (material_list != null)
			{
				for (int i = 0; i < material_list.Length; i++)
				{
					cItemInfo item_info = GlobalData.Instance.UserInfo.GetItem(material_list[i][0]);
					int grade = item_info.mForm.grade;
					int slot_count = cCostumeManager.Instance.CostumeEnchant.GetSlotCount(grade, material_list[i][1]);
					cost += (grade * grade * 1000 + 1000) * slot_count;
				}
			}
			return GlobalData.Instance.mEventManager.GetGold_DC(10, (int)cost);
		}
	}
}

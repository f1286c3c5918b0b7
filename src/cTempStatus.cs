// A hero's status for the current action only: stat bonuses set by additives during the action, action flags,
// and what each attacker's hit on this hero will do (damage, reduction, evade, critical, kind).
// cHeroStatus adds the stat fields into the hero's totals; Init clears everything at the start of an action.
using System.Collections.Generic;

public class cTempStatus : cStatus
{
	private class cDamageData
	{
		public long Damage;
		public float Reduction;
		public bool IsEva;
		public bool IsCri;
		public cDamageInfo.EType Type = cDamageInfo.EType.Common;
	}

	// 공격자별 이번 공격의 데미지 정보
	private Dictionary<cHeroInfo, cDamageData> mDamageList = new Dictionary<cHeroInfo, cDamageData>();
	// 공격자 없는 데미지 (부가효과 등)
	private cDamageData mNoAttackerData;
	// 공격이 끝날 때 붙일 부가효과
	private List<cAdditiveBase> mAdditiveList = new List<cAdditiveBase>();

	public float STR_RATE { get; set; }
	public float DEF_RATE { get; set; }
	public float INT_RATE { get; set; }
	public float DEX_RATE { get; set; }
	public float SPD_RATE { get; set; }
	public float AP_SPEED_RATE { get; set; }
	public float SP_SPEED_RATE { get; set; }
	public float BP_SPEED_RATE { get; set; }
	public float PHYSICS_ATTACK_RATE { get; set; }
	public int PHYSICS_ATTACK { get; set; }
	public float SKILL_ATTACK_RATE { get; set; }
	public int SKILL_ATTACK { get; set; }
	public float PHYSICS_DEF_RATE { get; set; }
	public float MAGIC_DEF_RATE { get; set; }
	public int PHYSICS_DEF { get; set; }
	public int MAGIC_DEF { get; set; }
	public float HEAL_POWER_RATE { get; set; }
	public int HEAL_POWER { get; set; }
	public float HIT_RATE { get; set; }
	public float EVA_RATE { get; set; }
	public float CRI_RATE { get; set; }
	public float CAST_RATE { get; set; }

	// 이번 행동의 공격 범위 변경 (NONE이면 스킬의 범위)
	public cBattleSkill.ESkillRange RANGE = cBattleSkill.ESkillRange.NONE;
	public bool IgnoreDEF;
	public bool IgnoreDebuff;
	public bool IgnoreHeal;
	public bool ForceCri;
	public bool ForceEva;
	// 받을 데미지로 죽을 예정 (WillDeadCheck)
	public bool WillDead;

	// 이번 공격에서 맞은 횟수, 맞은 비율의 합, 분노 오브젝트 생성 여부
	public int DamageCount;
	public float mRatioSum;
	public bool bMakeFuryObject;

	public override void Init()
	{
		base.Init();

		STR_RATE = DEF_RATE = INT_RATE = DEX_RATE = SPD_RATE = 0f;
		AP_SPEED_RATE = SP_SPEED_RATE = BP_SPEED_RATE = 0f;
		PHYSICS_ATTACK_RATE = SKILL_ATTACK_RATE = PHYSICS_DEF_RATE = MAGIC_DEF_RATE = HEAL_POWER_RATE = 0f;
		PHYSICS_ATTACK = SKILL_ATTACK = PHYSICS_DEF = MAGIC_DEF = HEAL_POWER = 0;
		HIT_RATE = EVA_RATE = CRI_RATE = CAST_RATE = 0f;

		RANGE = cBattleSkill.ESkillRange.NONE;
		IgnoreDEF = IgnoreDebuff = IgnoreHeal = ForceCri = ForceEva = WillDead = false;

		mAdditiveList.Clear();
		InitDamage();
	}

	/// <summary>
	/// Start of a new attack on this hero: forgets every attacker's damage and the hit counters.
	/// </summary>
	public void InitDamage()
	{
		mDamageList.Clear();
		mNoAttackerData = null;
		DamageCount = 0;
		mRatioSum = 0f;
		bMakeFuryObject = false;
	}

	/// <summary>
	/// The damage first worked out for the attacker's hit.
	/// </summary>
	public void SetBaseDamage(cHeroInfo attacker, long damage)
	{
		SetDamage(attacker, damage);
	}

	/// <summary>
	/// Replaces the attacker's damage with a final value (any reduction set so far is taken as already in it).
	/// </summary>
	public void SetDamage(cHeroInfo attacker, long damage)
	{
		cDamageData data = GetData(attacker);
		data.Damage = damage;
		data.Reduction = 0f;
	}

	public void AddDamage(cHeroInfo attacker, long damage)
	{
		SetDamage(attacker, GetDamage(attacker, true) + damage);
	}

	/// <summary>
	/// The attacker's damage is cut by this rate (0.3 = 30% less).
	/// </summary>
	public void SetDamageReduction(cHeroInfo attacker, float rate)
	{
		GetData(attacker).Reduction = rate;
	}

	/// <summary>
	/// The attacker's damage; with is_reduction the reduction is applied (1000 with 0.3 gives 700).
	/// </summary>
	public long GetDamage(cHeroInfo attacker, bool is_reduction = true)
	{
		cDamageData data = Find(attacker);
		if (data == null)
			return 0;

		return is_reduction ? Reduce(data) : data.Damage;
	}

	/// <summary>
	/// What every attacker's pending hit takes off: evaded and fake hits count 0, criticals the critical rate more.
	/// </summary>
	public long GetTotalDamage()
	{
		long total = PendingDamage(mNoAttackerData);
		foreach (cDamageData data in mDamageList.Values)
			total += PendingDamage(data);
		return total;
	}

	private static long PendingDamage(cDamageData data)
	{
		if (data == null || data.IsEva || data.Type == cDamageInfo.EType.Fake)
			return 0;

		long damage = Reduce(data);
		if (data.IsCri)
			damage = (long)(damage * cDataUtil.GetConstant("cri_multi_value") * 0.01f);
		return damage;
	}

	private static long Reduce(cDamageData data)
	{
		return (long)(data.Damage * (1f - data.Reduction));
	}

	public void SetEva(cHeroInfo attacker, bool is_eva)
	{
		GetData(attacker).IsEva = is_eva;
	}

	public bool IsEva(cHeroInfo attacker)
	{
		cDamageData data = Find(attacker);
		return data != null && data.IsEva;
	}

	public void SetCri(cHeroInfo attacker, bool is_cri)
	{
		GetData(attacker).IsCri = is_cri;
	}

	public bool IsCri(cHeroInfo attacker)
	{
		cDamageData data = Find(attacker);
		return data != null && data.IsCri;
	}

	public void SetDamageType(cHeroInfo attacker, cDamageInfo.EType type)
	{
		GetData(attacker).Type = type;
	}

	public cDamageInfo.EType GetDamageType(cHeroInfo attacker)
	{
		cDamageData data = Find(attacker);
		return data == null ? cDamageInfo.EType.Common : data.Type;
	}

	/// <summary>
	/// An additive to put on this hero when the attack ends (GetAdditiveList).
	/// </summary>
	public void AddAdditive(cAdditiveBase additive)
	{
		if (additive != null)
			mAdditiveList.Add(additive);
	}

	public List<cAdditiveBase> GetAdditiveList()
	{
		return mAdditiveList;
	}

	private cDamageData Find(cHeroInfo attacker)
	{
		cDamageData data = null;
		if (attacker == null)
			return mNoAttackerData;
		mDamageList.TryGetValue(attacker, out data);
		return data;
	}

	private cDamageData GetData(cHeroInfo attacker)
	{
		cDamageData data = Find(attacker);
		if (data != null)
			return data;

		data = new cDamageData();
		if (attacker == null)
			mNoAttackerData = data;
		else
			mDamageList.Add(attacker, data);
		return data;
	}
}

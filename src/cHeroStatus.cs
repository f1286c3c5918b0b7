/// <summary>
/// Holds one hero's battle resources (HP, AP, SP, BP) and derives its combat stats. Most stats sum
/// a flat value over the seven status layers (base, custom, equip, additive, temp, formation,
/// costume), scale it by one plus a sum of rate bonuses from some of those layers, then floor or
/// clamp the result. Each resource setter clamps its value and passes a reused change object to the
/// owning hero's Notify. Init applies mode-dependent HP and heal multipliers, refills HP and resets
/// counters and layers. Update or UpdateHeroStatusForSimulate then charges AP, SP and BP each tick,
/// and ChangeHPWithAttacker applies damage or healing, records overkill and damage totals, and
/// spawns pooled HUD popups.
/// </summary>
public class cHeroStatus
{
	/// <summary>
	/// Lower and upper bounds used by COUNTER; the lower one gives way to a base counter that is
	/// already below it.
	/// </summary>
	public const int MIN_VALUE = 5;
	public const int MAX_VALUE = 90;

	private cHeroInfo mHero = null;
	private cBaseStatus m_BaseStatus = null;
	private cCustomStatus m_CustomStatus = null;
	private cEquipStatus m_EquipStatus = null;
	private cAdditiveStatus m_AdditiveStatus = null;
	private cTempStatus m_TempStatus = null;
	private cFormationStatus m_FormationStatus = null;
	private cCostumeStatus m_CostumeStatus = null;

	/// <summary>
	/// Current HP, kept inside [0, MAX_HP] by the HP setter.
	/// </summary>
	private long hp = 0;
	/// <summary>
	/// Stored maximum used only when HP_LIMIT is false; the constructor and Init reset it to 0.
	/// </summary>
	private long max_hp = 0;
	private float ap = 0.0f;
	private float sp = 0.0f;
	private float bp = 0.0f;

	private int all_attack_grow_point = 0;
	private int physics_attack_grow_point = 0;
	private int magic_attack_grow_point = 0;
	private int all_attack_rage_point = 0;
	private int all_defence_rage_point = 0;
	private int poison_count = 0;
	private int curse_count = 0;
	private int bleed_count = 0;
	private int fire_count = 0;

	/// <summary>
	/// HP and heal multipliers applied in MAX_HP and HEAL_POWER; they stay at the neutral 1.0 until
	/// Init picks values for the current battle mode.
	/// </summary>
	private float m_fSimulateHpValue = 1.0f;
	private float m_fSimulateHealPower = 1.0f;

	private float m_fInfiniteChallengeHpValue = 1.0f;
	private float m_fInfiniteChallengeHealPower = 1.0f;

	/// <summary>
	/// When true, MAX_HP is computed from the status layers; when false, MAX_HP returns the stored
	/// max_hp and only then accepts a set.
	/// </summary>
	public bool HP_LIMIT = true;

	/// <summary>
	/// A value of -1 is read back by InfiniteChallengeHP as 10000.
	/// </summary>
	public int mInfiniteChallengeHP = 10000;

	public static readonly int MAX_GROW_POINT = 5;
	public static readonly int MAX_RAGE_POINT = 5;

	/// <summary>
	/// One change object per resource is allocated here and reused for every notification rather
	/// than built per change.
	/// </summary>
	private cHeroHPChange mHeroHPChange = new cHeroHPChange();

	private cHeroAPChange mHeroAPChange = new cHeroAPChange();
	/// <summary>
	/// Static, so a single AP cap is shared by every hero status, unlike the per-instance SP and BP
	/// caps below.
	/// </summary>
	private static int gMAX_AP = 50;

	private int gMAX_SP = 100;
	private cHeroSPChange mHeroSPChange = new cHeroSPChange();

	private int gMAX_BP = 100;
	private cHeroBPChange mHeroBPChange = new cHeroBPChange();
	
	public cHeroStatus(cHeroInfo hero) {
		mHero = hero;
		// The base layer receives this status object; every layer must exist before HP = MAX_HP
		// below, because MAX_HP reads them.
		m_BaseStatus = new cBaseStatus(this);
		m_CustomStatus = new cCustomStatus();
		m_AdditiveStatus = new cAdditiveStatus();
		m_EquipStatus = new cEquipStatus();
		m_CostumeStatus = new cCostumeStatus();
		m_TempStatus = new cTempStatus();
		m_TempStatus.Init();
		m_FormationStatus = new cFormationStatus();

		max_hp = 0;
		// At construction the simulate and challenge multipliers are still 1.0, so this fills HP
		// to the unscaled layer maximum.
		HP = MAX_HP;
		AP = 0;
		SP = 0;
		BP = 0;
	}

	public cHeroInfo HeroInfo {
		get {
			return mHero;
		}
	}

	public int HeroInfoNo {
		get {
			return mHero.hero_info_no;
		}
	}

	public cBaseStatus BaseStatus {
		get {
			return m_BaseStatus;
		}
	}

	public cCustomStatus CustomStatus {
		get {
			return m_CustomStatus;
		}
	}

	public cEquipStatus EquipStatus {
		get {
			return m_EquipStatus;
		}
	}

	/// <summary>
	/// The only layer that can be swapped after construction; stats read the new layer from the
	/// next access on.
	/// </summary>
	public cAdditiveStatus AdditiveStatus {
		get {
			return m_AdditiveStatus;
		}
		set {
			m_AdditiveStatus = value;
		}
	}

	public cTempStatus TempStatus {
		get {
			return m_TempStatus;
		}
	}

	public cFormationStatus FormationStatus {
		get {
			return m_FormationStatus;
		}
	}

	public cCostumeStatus CostumeStatus {
		get {
			return m_CostumeStatus;
		}
	}

	public int InfiniteChallengeHP {
		get {
			if (mInfiniteChallengeHP == -1) {
				return 10000;
			} else {
				return mInfiniteChallengeHP;
			}
		}
		set {
			mInfiniteChallengeHP = value;
		}
	}

	public long HP {
		get {
			return hp;
		}
		set {
			// MAX_HP is evaluated once so the clamp and the notification use the same limit; for
			// example with MAX_HP 1000, setting 1200 stores 1000 and setting -50 stores 0.
			long max = MAX_HP;
			hp = LocalDefine.LongClamp(value, 0, max);
			this.HeroInfo.Notify(this.mHeroHPChange.Set(this.HP, max));
		}
	}

	public long MAX_HP {
		get {
			// Example: flat sum 1000, rate sum 0.2, simulate multiplier 5.0 and challenge
			// multiplier 1.0 give 1000 × 1.2 × 5.0 = 6000. The temp layer adds neither flat HP nor
			// a rate here, and the flat sum is floored at 0 before scaling.
			if (HP_LIMIT) {
				return (long)(UnityEngine.Mathf.Max(0,
					(m_BaseStatus.HP + m_CustomStatus.HP + m_EquipStatus.HP + m_AdditiveStatus.HP + m_FormationStatus.HP + m_CostumeStatus.HP)) *
				(1.0f + m_CustomStatus.HP_RATE + m_EquipStatus.HP_RATE + m_AdditiveStatus.HP_RATE + m_FormationStatus.HP_RATE + m_CostumeStatus.HP_RATE) *
				m_fSimulateHpValue * m_fInfiniteChallengeHpValue);

			} else {
				return max_hp;
			}
		}
		set {
			// Writes are ignored while HP_LIMIT is true, since the getter then computes the value
			// itself.
			if (HP_LIMIT == false) {
				max_hp = value;
			}
		}
	}

	public float HP_PERCENT {
		get {
			// With MAX_HP of 0 the float division gives NaN rather than throwing.
			return (HP * 100.0f / MAX_HP);
		}
	}
	public bool IsMaxHP {
		get {
			// HP is only clamped when it is set, so if MAX_HP later drops below the stored HP this
			// reports false until HP is written again.
			return HP == MAX_HP;
		}
	}

	public static int MAX_AP {
		get {
			return gMAX_AP;
		}
		set {
			gMAX_AP = value;
		}
	}

	public float AP {
		get {
			return ap;
		}
		set {
			int max = MAX_AP;
			// The int cap is widened to float for the clamp, so AP stays within [0, MAX_AP].
			ap = UnityEngine.Mathf.Clamp(value, 0, max);
			this.HeroInfo.Notify(this.mHeroAPChange.Set(this.AP, max));
		}
	}

	public float AP_PERCENT {
		get {
			return this.AP * 100.0f / MAX_AP;
		}
	}
	public bool IsMaxAP {
		get {
			return AP >= MAX_AP;
		}
	}

	public int MAX_SP {
		get {
			return gMAX_SP;
		}
		set {
			gMAX_SP = value;
		}
	}

	public float SP {
		get {
			return sp;
		}
		set {
			int max = MAX_SP;
			sp = UnityEngine.Mathf.Clamp(value, 0, max);
			this.HeroInfo.Notify(this.mHeroSPChange.Set(this.SP, max));
		}
	}

	public bool IsMaxSP {
		get {
			return SP >= MAX_SP;
		}
	}

	public int MAX_BP {
		get {
			return gMAX_BP;
		}
		set {
			gMAX_BP = value;
		}
	}

	public float BP {
		get {
			return bp;
		}
		set {
			int max = MAX_BP;
			bp = UnityEngine.Mathf.Clamp(value, 0, max);
			// The property setter always passes true as the third argument; SetBP below lets the
			// caller choose it.
			this.HeroInfo.Notify(this.mHeroBPChange.Set(this.BP, max, true));
		}
	}

	public void SetBP(float in_bp, bool include_sound = true)
	{
		int max = MAX_BP;
		bp = UnityEngine.Mathf.Clamp(in_bp, 0, max);
		this.HeroInfo.Notify(this.mHeroBPChange.Set(this.BP, max, include_sound));
	}

    public bool IsMaxBP
    {
		get {
			return BP >= MAX_BP;
		}
	}

	public int STR {
		get {
			// The equip and costume layers add flat points but no rate. Example: flat sum 100 with
			// rate sum 0.15 gives (int)115 = 115, and a rate sum of -1.5 makes the product
			// negative, which is floored to 0. DEF, INT, DEX and SPD below follow the same shape.
			return UnityEngine.Mathf.Max(0, (int)((m_BaseStatus.STR + m_CustomStatus.STR + m_EquipStatus.STR + m_AdditiveStatus.STR + m_TempStatus.STR + m_FormationStatus.STR + m_CostumeStatus.STR) *
				(1.0f + m_CustomStatus.STR_RATE + m_AdditiveStatus.STR_RATE + m_TempStatus.STR_RATE + m_FormationStatus.STR_RATE)));
		}
	}

	public int DEF {
		get {
			return UnityEngine.Mathf.Max(0, (int)((m_BaseStatus.DEF + m_CustomStatus.DEF + m_EquipStatus.DEF + m_AdditiveStatus.DEF + m_TempStatus.DEF + m_FormationStatus.DEF + m_CostumeStatus.DEF) *
				(1.0f + m_CustomStatus.DEF_RATE + m_AdditiveStatus.DEF_RATE + m_TempStatus.DEF_RATE + m_FormationStatus.DEF_RATE)));
		}
	}

	public int INT {
		get {
			return UnityEngine.Mathf.Max(0, (int)((m_BaseStatus.INT + m_CustomStatus.INT + m_EquipStatus.INT + m_AdditiveStatus.INT + m_TempStatus.INT + m_FormationStatus.INT + m_CostumeStatus.INT) *
				(1.0f + m_CustomStatus.INT_RATE + m_AdditiveStatus.INT_RATE + m_TempStatus.INT_RATE + m_FormationStatus.INT_RATE)));
		}
	}

	public int DEX {
		get {
			return UnityEngine.Mathf.Max(0, (int)((m_BaseStatus.DEX + m_CustomStatus.DEX + m_EquipStatus.DEX + m_AdditiveStatus.DEX + m_TempStatus.DEX + m_FormationStatus.DEX + m_CostumeStatus.DEX) *
				(1.0f + m_CustomStatus.DEX_RATE + m_AdditiveStatus.DEX_RATE + m_TempStatus.DEX_RATE + m_FormationStatus.DEX_RATE)));
		}
	}

	public int SPD {
		get {
			return UnityEngine.Mathf.Max(0, (int)((m_BaseStatus.SPD + m_CustomStatus.SPD + m_EquipStatus.SPD + m_AdditiveStatus.SPD + m_TempStatus.SPD + m_FormationStatus.SPD + m_CostumeStatus.SPD) *
				(1.0f + m_CustomStatus.SPD_RATE + m_AdditiveStatus.SPD_RATE + m_TempStatus.SPD_RATE + m_FormationStatus.SPD_RATE)));
		}
	}

	public int AP_SPEED {//25~400 --> 1sec 최소 4초~최대 0.25초
		get {
			// The rate is floored at 0.25, so for SPD 100 a rate sum of -0.9 still yields 100 ×
			// 0.25 = 25.
			float fRate = 1.0f + m_CustomStatus.AP_SPEED_RATE + m_AdditiveStatus.AP_SPEED_RATE + m_TempStatus.AP_SPEED_RATE + m_FormationStatus.AP_SPEED_RATE;
			if (fRate < 0.25f) {
				fRate = 0.25f;
			}
			return (int)(SPD * fRate);
		}
	}

	public int SP_SPEED {//기본 3~20 ---> 1sec 최소 10초 ~ 최대 3초
		get {
			float fRate = 1.0f + m_CustomStatus.SP_SPEED_RATE + m_AdditiveStatus.SP_SPEED_RATE + m_TempStatus.SP_SPEED_RATE + m_FormationStatus.SP_SPEED_RATE;
			if (fRate < 0.25f) {
				fRate = 0.25f;
			}
			// Charges from the layers' SP points, not from SPD, using the same 0.25 rate floor as
			// AP_SPEED.
			return (int)((m_BaseStatus.SP + m_CustomStatus.SP + m_EquipStatus.SP + m_AdditiveStatus.SP + m_TempStatus.SP + m_FormationStatus.SP + m_CostumeStatus.SP) * fRate);
		}
	}

	public int BP_SPEED {
		get {
			// A plain 100 scaled by the rate bonuses, with no floor, so a rate sum below -1 gives
			// a negative value.
			return (int)(100.0f * (1.0f + m_CustomStatus.BP_SPEED_RATE + m_AdditiveStatus.BP_SPEED_RATE + m_TempStatus.BP_SPEED_RATE + m_FormationStatus.BP_SPEED_RATE));
		}
	}

	public int COUNTER {
		get {
			// A base counter already under MIN_VALUE becomes the lower bound instead. For example,
			// base 0 with bonuses of -2 clamps to 0, and base 10 with bonuses of -8 gives 2,
			// clamped up to 5.
			int base_counter = m_BaseStatus.COUNTER;
			if (base_counter >= MIN_VALUE) {
				return UnityEngine.Mathf.Clamp(m_BaseStatus.COUNTER + m_CustomStatus.COUNTER + m_EquipStatus.COUNTER + m_AdditiveStatus.COUNTER + m_TempStatus.COUNTER + m_FormationStatus.COUNTER + m_CostumeStatus.COUNTER, MIN_VALUE, MAX_VALUE);
			} else {
				return UnityEngine.Mathf.Clamp(m_BaseStatus.COUNTER + m_CustomStatus.COUNTER + m_EquipStatus.COUNTER + m_AdditiveStatus.COUNTER + m_TempStatus.COUNTER + m_FormationStatus.COUNTER + m_CostumeStatus.COUNTER, base_counter, MAX_VALUE);
			}
		}
	}

	public float SP_RATE {
		get {
			return m_BaseStatus.SP_RATE + m_CustomStatus.SP_RATE + m_EquipStatus.SP_RATE + m_AdditiveStatus.SP_RATE + m_TempStatus.SP_RATE + m_FormationStatus.SP_RATE + m_CostumeStatus.SP_RATE;
		}
	}

	//물리공격력 : 근거리 STR:70% INT:30%  원거리 STR:30% INT:70%
	public int PHYSICS_ATTACK {
		get {
			int attack = 0;
			// Physics damage type takes the STR-heavy split. For example STR 100 and INT 50 give
			// 70 + 15 = 85, to which flat and rate bonuses are applied, with a floor of 1.
			if (LocalDefine.GetDamageType(mHero) == EDamageType.Physics) {
				attack = (int)(STR * 0.7f + INT * 0.3f);
			} else {
				attack = (int)(STR * 0.3f + INT * 0.7f);
			}

			return UnityEngine.Mathf.Max(1, (int)((attack + m_CustomStatus.PHYSICS_ATTACK + m_AdditiveStatus.PHYSICS_ATTACK + m_TempStatus.PHYSICS_ATTACK + m_FormationStatus.PHYSICS_ATTACK) *
				(1.0f + m_CustomStatus.PHYSICS_ATTACK_RATE + m_AdditiveStatus.PHYSICS_ATTACK_RATE + m_TempStatus.PHYSICS_ATTACK_RATE + m_FormationStatus.PHYSICS_ATTACK_RATE)));
		}
	}


	//스킬공격력 : 스킬은 무조건 근접 STR:80% INT:20%,  원거리 STR:20% INT:80%
	public int SKILL_ATTACK {
		get {
			int attack = 0;
			// Same structure as PHYSICS_ATTACK with an 80/20 split; for example STR 100 and INT 50
			// give 80 + 10 = 90 for the physics type.
			if (LocalDefine.GetDamageType(mHero) == EDamageType.Physics) {
				attack = (int)(STR * 0.8f + INT * 0.2f);
			} else {
				attack = (int)(STR * 0.2f + INT * 0.8f);
			}

			return UnityEngine.Mathf.Max(1, (int)((attack + m_CustomStatus.SKILL_ATTACK + m_AdditiveStatus.SKILL_ATTACK + m_TempStatus.SKILL_ATTACK + m_FormationStatus.SKILL_ATTACK) *
				(1.0f + m_CustomStatus.SKILL_ATTACK_RATE + m_AdditiveStatus.SKILL_ATTACK_RATE + m_TempStatus.SKILL_ATTACK_RATE + m_FormationStatus.SKILL_ATTACK_RATE)));
		}
	}

	//물리방어력 : 방어력 DEF:80%  DEX:20%
	public int PHYSICS_DEF {
		get {
			// Example: DEF 100 and DEX 50 give 80 + 10 = 90 before the flat and rate bonuses; the
			// result is floored at 1.
			int defence = (int)(DEF * 0.8f + DEX * 0.2f);

			return UnityEngine.Mathf.Max(1, (int)((defence + m_CustomStatus.PHYSICS_DEF + m_AdditiveStatus.PHYSICS_DEF + m_TempStatus.PHYSICS_DEF + m_FormationStatus.PHYSICS_DEF) *
				(1.0f + m_CustomStatus.PHYSICS_DEF_RATE + m_AdditiveStatus.PHYSICS_DEF_RATE + m_TempStatus.PHYSICS_DEF_RATE + m_FormationStatus.PHYSICS_DEF_RATE)));
		}
	}

	//마법방어력 : 마력 INT:50%  DEX:20%
	public int MAGIC_DEF {
		get {
			// The weights add up to 0.7 rather than 1, so INT 100 and DEX 50 give 50 + 10 = 60.
			int defence = (int)(INT * 0.5f + DEX * 0.2f);

			return UnityEngine.Mathf.Max(1, (int)((defence + m_CustomStatus.MAGIC_DEF + m_AdditiveStatus.MAGIC_DEF + m_TempStatus.MAGIC_DEF + m_FormationStatus.MAGIC_DEF) *
				(1.0f + m_CustomStatus.MAGIC_DEF_RATE + m_AdditiveStatus.MAGIC_DEF_RATE + m_TempStatus.MAGIC_DEF_RATE + m_FormationStatus.MAGIC_DEF_RATE)));
		}
	}

	public int HEAL_POWER {
		get {
			// Example: INT 100 and DEX 40 give (40 + 4) × 1.2 = 52.8, truncated to 52, before the
			// bonuses and the mode multipliers set by Init.
			int heal = (int)((INT * 0.4f + DEX * 0.1f) * 1.2f);//회복력 증가

			return UnityEngine.Mathf.Max(1, (int)((heal + m_CustomStatus.HEAL_POWER + m_AdditiveStatus.HEAL_POWER + m_TempStatus.HEAL_POWER + m_FormationStatus.HEAL_POWER) *
				(1.0f + m_CustomStatus.HEAL_POWER_RATE + m_AdditiveStatus.HEAL_POWER_RATE + m_TempStatus.HEAL_POWER_RATE + m_FormationStatus.HEAL_POWER_RATE) * m_fSimulateHealPower * m_fInfiniteChallengeHealPower));
		}
	}

	public float HIT_VALUE {
		get {
			// Opposes EVA_VALUE in an opponent's GetEvaRate; DEX carries most of the weight.
			return (STR * 0.01f + DEF * 0.1f + DEX * 0.6f);
		}
	}

    public float EVA_VALUE
    {
        get
        {
			return (INT * 0.01f + DEX * 0.3f + SPD * 0.1f);
		}
	}

    public float HIT_ADD_VALUE
    {
		get {
			// Only the custom, additive, temp and formation layers contribute to this and the EVA
			// and CRI sums below.
			return (m_CustomStatus.HIT_RATE + m_AdditiveStatus.HIT_RATE + m_TempStatus.HIT_RATE + m_FormationStatus.HIT_RATE);

		}
	}

	public float EVA_ADD_VALUE
	{
		get {
			return (m_CustomStatus.EVA_RATE + m_AdditiveStatus.EVA_RATE + m_TempStatus.EVA_RATE + m_FormationStatus.EVA_RATE);
		}
	}

	public float CRI_ADD_VALUE {
		get {
			return (m_CustomStatus.CRI_RATE + m_AdditiveStatus.CRI_RATE + m_TempStatus.CRI_RATE + m_FormationStatus.CRI_RATE);
		}
	}

	private float DOUBLE_ATK_ADD_VALUE {
		get {
			// Unlike the HIT, EVA and CRI sums, this one takes all seven layers.
			return (m_BaseStatus.DOUBLE_ATK_RATE + m_CustomStatus.DOUBLE_ATK_RATE + m_EquipStatus.DOUBLE_ATK_RATE + m_AdditiveStatus.DOUBLE_ATK_RATE + m_TempStatus.DOUBLE_ATK_RATE + m_FormationStatus.DOUBLE_ATK_RATE + m_CostumeStatus.DOUBLE_ATK_RATE);
		}
	}

	public float GetDoubleAttackRate(cHeroInfo opponentInfo) {
		float myVal = (INT * 0.01f + DEX * 0.5f + SPD * 0.1f);
		float oppVal = (opponentInfo.status.STR * 0.01f + opponentInfo.status.DEF * 0.4f);
		// The contest share is divided by 4.2, so the base part never exceeds about 0.24. Equal
		// values give 0.5 / 4.2 × 100 = 11.9, rounded to 12 and scaled to 0.12. If both sides are
		// zero the division gives NaN. The layer bonus is then added with no clamp.
		float rate = myVal / ((myVal + oppVal) * 4.2f) * 100.0f;
		float round_rate = UnityEngine.Mathf.Round(rate) * 0.01f;

		return round_rate + DOUBLE_ATK_ADD_VALUE;
	}

	public float GetEvaRate(cHeroInfo opponentInfo, cBattleSkill skill) {
		// Equal EVA and opponent HIT give 1/10 × 100 = 10, which becomes 0.10; the base part tops
		// out near 0.20.
		float val = EVA_VALUE / ((EVA_VALUE + opponentInfo.status.HIT_VALUE) * 5.0f) * 100.0f;

		float rate = UnityEngine.Mathf.Round(val) * 0.01f;
		float skill_add_rate = 0.0f;

		// Non-normal skills lower evasion by a penalty chosen from their range; ranges not listed
		// here keep a penalty of 0.
		if (skill.IsNormalAttack) {
			skill_add_rate = 0.0f;
		} else {
			switch (skill.SkillRange) {
				case cBattleSkill.ESkillRange.Single:
					skill_add_rate = 0.40f;
					break;
				case cBattleSkill.ESkillRange.Horizontal:
				case cBattleSkill.ESkillRange.Vertical:
					skill_add_rate = 0.35f;
					break;
				case cBattleSkill.ESkillRange.All:
					skill_add_rate = 0.25f;
					break;
				case cBattleSkill.ESkillRange.HighSTR3:
					skill_add_rate = 0.30f;
					break;
			}
		}

		// Example: base 0.10 against a single-target skill with no other bonuses gives 0.10 -
		// 0.40, clamped to 0. The upper bound is 0.85.
		return UnityEngine.Mathf.Clamp(rate + EVA_ADD_VALUE - opponentInfo.status.HIT_ADD_VALUE - skill_add_rate, 0.0f, 0.85f);
	}

	public float GetCriRate(cHeroInfo opponentInfo) {

		float myVal = (STR * 0.01f + DEX * 0.5f);
		float oppVal = (opponentInfo.status.INT * 0.01f + opponentInfo.status.DEF * 0.5f);
		// Same contest pattern with a divisor of 4.5, so the base part reaches at most about 0.22;
		// the sum with CRI_ADD_VALUE is not clamped.
		float rate = myVal / ((myVal + oppVal) * 4.50f) * 100.0f;
		float round_rate = UnityEngine.Mathf.Round(rate) * 0.01f;

		return round_rate + CRI_ADD_VALUE;
	}

	public float CAST_RATE {
		get {
			// The bonuses reduce a factor that starts at 1; for example a bonus sum of 0.3 gives
			// 0.7, and any sum of 1 or more gives 0.
			return UnityEngine.Mathf.Max(0.0f, 1.0f - (m_CustomStatus.CAST_RATE + m_AdditiveStatus.CAST_RATE + m_TempStatus.CAST_RATE + m_FormationStatus.CAST_RATE));
		}
	}

	public int GetAggro(int x, int y) {
		// Sums six layers, without the base layer, at the same cell; the valid x and y ranges are
		// set by those layers' AGGRO arrays.
		return m_CustomStatus.AGGRO[x, y] + m_EquipStatus.AGGRO[x, y] + m_AdditiveStatus.AGGRO[x, y] + m_TempStatus.AGGRO[x, y] + m_FormationStatus.AGGRO[x, y] + m_CostumeStatus.AGGRO[x, y];
	}

	public int AllAttackGrowPoint {
		get {
			return all_attack_grow_point;
		}
		set {
			// This and the setters below floor negative writes at 0, so decrementing past zero is
			// harmless.
			all_attack_grow_point = UnityEngine.Mathf.Max(0, value);
		}
	}

	public int PhysicsAttackGrowPoint {
		get {
			return physics_attack_grow_point;
		}
		set {
			physics_attack_grow_point = UnityEngine.Mathf.Max(0, value);
		}
	}

	public int MagicAttackGrowPoint {
		get {
			return magic_attack_grow_point;
		}
		set {
			magic_attack_grow_point = UnityEngine.Mathf.Max(0, value);
		}
	}

	public int AllAttackRagePoint {
		get {
			return all_attack_rage_point;
		}
		set {
			all_attack_rage_point = UnityEngine.Mathf.Max(0, value);
		}
	}

	public int AllDefenceRagePoint {
		get {
			return all_defence_rage_point;
		}
		set {
			all_defence_rage_point = UnityEngine.Mathf.Max(0, value);
		}
	}

	public int PoisonCount {
		get {
			return poison_count;
		}
		set {
			poison_count = UnityEngine.Mathf.Max(0, value);
		}
	}

	public int CurseCount {
		get {
			return curse_count;
		}
		set {
			curse_count = UnityEngine.Mathf.Max(0, value);
		}
	}

	public int BleedCount {
		get {
			return bleed_count;
		}
		set {
			bleed_count = UnityEngine.Mathf.Max(0, value);
		}
	}

	public int FireCount {
		get {
			return fire_count;
		}
		set {
			fire_count = UnityEngine.Mathf.Max(0, value);
		}
	}

	public EHeroAttackType AttackType {
		get {
			return (EHeroAttackType)HeroInfo.hero_data.attackType;
		}
	}

	public void Init() {
		// Simulate games and friend matches scale HP and healing by constants stored in tenths:
		// the defaults 50 and 10 give ×5.0 HP and ×1.0 heal, and the infinite challenge defaults
		// 25 and 15 give ×2.5 and ×1.5.
		if ((GlobalData.Instance.IsSimulateCore() && GlobalData.Instance.BattleSimulateDataManager.IsSimulateGame()) || GlobalData.Instance.CoreType == ECoreType.FriendMatch) {
			m_fSimulateHpValue = GameData.Instance.mConstant.GetData("simulate_battle_hp_rate", 50) * 0.1f;
			m_fSimulateHealPower = GameData.Instance.mConstant.GetData("simulate_battle_heal_rate", 10) * 0.1f;

			m_fInfiniteChallengeHpValue = 1.0f;
			m_fInfiniteChallengeHealPower = 1.0f;
		} else if (GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge) {
			m_fSimulateHealPower = 1.0f;
			m_fSimulateHpValue = 1.0f;
			m_fInfiniteChallengeHpValue = GameData.Instance.mConstant.GetData("challenge_battle_hp_rate", 25) * 0.1f;
			m_fInfiniteChallengeHealPower = GameData.Instance.mConstant.GetData("challenge_battle_heal_rate", 15) * 0.1f;
		} else {
			m_fSimulateHealPower = 1.0f;
			m_fSimulateHpValue = 1.0f;
			m_fInfiniteChallengeHpValue = 1.0f;
			m_fInfiniteChallengeHealPower = 1.0f;
		}

		// The multipliers must be set before this refill so that HP = MAX_HP starts at the scaled
		// maximum.
		max_hp = 0;
		HP = MAX_HP;
		AP = 0;
		SP = 0;
		BP = 0;
		// Poison and bleed counts and the three grow points are cleared, while curse and fire
		// counts and the rage points keep their values.
		poison_count = 0;
		bleed_count = 0;

		all_attack_grow_point = 0;
		physics_attack_grow_point = 0;
		magic_attack_grow_point = 0;

		m_AdditiveStatus.Init();
		m_TempStatus.Init();
		m_FormationStatus.Init();
		m_CustomStatus.Init();
		m_BaseStatus.InitTeamBuff();
	}

	public void Update() {
		// Each charge reads cBattleTimer.deltaTime because no delta is passed.
		UpdateAP();
		UpdateSP();
		UpdateBP();
	}

	/// <summary>
	/// The first delta drives AP and SP and the second drives BP; a zero delta falls back to
	/// cBattleTimer.deltaTime inside each update.
	/// </summary>
	public void UpdateHeroStatusForSimulate(float fDeltaValue, float fDeltaValue2) {
		UpdateAP(fDeltaValue);
		UpdateSP(fDeltaValue);
		UpdateBP(fDeltaValue2);
	}


	public void UpdateAP(float fDeltaValue = 0.0f) {
		//일부 상황에서 SPD를 변경시켜서 땜빵을 처리하기 때문에 Update에다 넣어놔서 까먹지 않게 한다.
		if (mHero.TribeType == cBattleType.ETribeType.Object || mHero.IsImpossibleAction) {
			// Writing through the setter also sends a notification every tick while the hero
			// cannot act.
			AP = 0;
			return;
		}
				
		float fRate = 1.0f;
		if (mHero.Core != null) {
			// The loader hook runs before the state check, so it is called even when the hero is
			// casting or inactive.
			mHero.Core.BattleController.BCLoader.UpdateHeroAP(mHero);
		}

		if (!IsAPUpdateValidState()) return;

		if (fDeltaValue == 0.0f) {
			fDeltaValue = cBattleTimer.deltaTime;
		}
		// AP_SPEED 100 adds 100 × 0.01 = 1 AP per second, so the default MAX_AP of 50 fills in 50
		// seconds.
		AP += AP_SPEED * 0.01f * fDeltaValue * fRate;
	}

	private bool IsAPUpdateValidState() {
		if (mHero.State == cHeroInfo.EHeroState.Cast) {
			return false;
		}

		if (!mHero.Active) {
			return false;
		}

		return true;
	}

	//SP 충전 속도 게이지 시간의 약 6%
	private void UpdateSP(float fDeltaValue = 0.0f) {
		//일부 상황에서 SPD를 변경시켜서 땜빵을 처리하기 때문에 Update에다 넣어놔서 까먹지 않게 한다.
		if (mHero.TribeType == cBattleType.ETribeType.Object || mHero.IsImpossibleAction) {
			SP = 0;
			return;
		}

		// Enemy NPCs never build SP.
		if (mHero.IsEnemy && mHero.HeroType == cHeroInfo.EHeroType.NPC)
		{
			SP = 0;
			return;
		}

		if (mHero.Core != null) {
			mHero.Core.BattleController.BCLoader.UpdateHeroSP(mHero);
		}

		if (!IsSPUpdateValidState()) return;

		if (fDeltaValue == 0.0f) {
			fDeltaValue = cBattleTimer.deltaTime;
		}

		// SP_SPEED 20 adds 20 × 0.01 × 0.66 = 0.132 SP per second in a normal battle and 0.08 in a
		// simulate battle.
		if (!GlobalData.Instance.IsSimulateBattle) {
			SP += SP_SPEED * 0.01f * 0.66f * fDeltaValue;
		} else {
			SP += SP_SPEED * 0.01f * 0.4f * fDeltaValue;
		}		
	}

	private void UpdateBP(float fDeltaValue = 0.0f) {
		//일부 상황에서 SPD를 변경시켜서 땜빵을 처리하기 때문에 Update에다 넣어놔서 까먹지 않게 한다.
		if (mHero.TribeType == cBattleType.ETribeType.Object || mHero.IsImpossibleAction) {
			BP = 0;
			return;
		}

		if (mHero.IsEnemy && mHero.HeroType == cHeroInfo.EHeroType.NPC)
		{
			SP = 0;
			return;
		}

		if (mHero.Core != null) {
			mHero.Core.BattleController.BCLoader.UpdateHeroBP(mHero);
		}

		if (!IsBPUpdateValidState()) return;

		if (fDeltaValue == 0.0f) {
			fDeltaValue = cBattleTimer.deltaTime;
		}
		// BP is charged from SP_SPEED with the 0.66 factor in every mode; BP_SPEED is not read
		// here.
		BP += SP_SPEED * 0.01f * 0.66f * fDeltaValue;

	}

	private bool IsSPUpdateValidState() {
		if (mHero.IsBlockSkill) {
			return false;
		}

		return true;
	}

	private bool IsBPUpdateValidState() {
		if (mHero.IsBlockSkill) {
			return false;
		}

		return true;
	}

	public void SetHP(long val, bool makeHud = true) {
		// Turns an absolute value into a delta: with HP 300, SetHP(100) calls ChangeHP(-200,
		// makeHud, false).
		ChangeHP(val - HP, makeHud, false);
	}

	public void ChangeHPWithAttacker(cHeroInfo attacker, long val, bool makeHud, bool isCri = false, bool is_my_damage = true, int dead_index = 0) {
		// Only healing is blocked; damage still applies while heal is ignored.
		if (val > 0) {
			if (TempStatus.IgnoreHeal || mHero.IsCanNotHeal) {
				val = 0;
			}
		}

		if (attacker != null && LocalDefine.IsDamageMeterBattle() == true)
			if (val < 0) {
				// The meter records the requested damage before clamping, so overkill is included.
				attacker.DamageMeter.AddDamage(-val, 0);
			}

		long applyVal = 0;
		long overkill_damage = 0;
		if (attacker == null) {
			long old_hp = HP;
			HP += val;
			// applyVal is positive for HP actually lost and negative for healing. Example: old HP
			// 100 and val -150 leave HP 0, applyVal 100 and overkill 50.
			applyVal = old_hp - HP;//실제 적용된 값
			overkill_damage = LocalDefine.LongMax(0, -(old_hp + val));
		} else {
			// For a fake damage type HP is left untouched and applyVal and overkill stay 0, but
			// the HUD below still shows val.
			if (TempStatus.GetDamageType(attacker) != cDamageInfo.EType.Fake) {//가짜 데미지는 0으로 계산.
				long old_hp = HP;
				HP += val;
				applyVal = old_hp - HP;//실제 적용된 값
				overkill_damage = LocalDefine.LongMax(0, -(old_hp + val));
			}
		}

		if (overkill_damage > 0 && attacker != null && attacker.Team != null)
			attacker.Team.OverkillDamage += overkill_damage;

		if (applyVal > 0) {
			// Only HP actually lost is passed on; healing and clamped-off damage are not.
			mHero.ExtraTimeManager.AddDamage(applyVal);
		}

		if (GameInfo.isBattleScene) {
			// In a battle scene mHero.Core is dereferenced directly here, so it must be set there.
			mHero.Core.AdditiveManager.Run(cAdditiveManager.ECondition.HpChange, new object[] { mHero });
			mHero.Core.BattleController.NotifyHeroDead(mHero);

			if (GlobalData.Instance.DamageInfo.IsDamageInfoUse() == true && is_my_damage == true && mHero.IsEnemy == true) {

				// Guild battles record only damage, while other modes also add negative applyVal
				// from healing.
				if (GlobalData.Instance.CoreType == ECoreType.GuildBattle) {					
					if (applyVal >0)
                        GlobalData.Instance.DamageInfo.AddDamage(applyVal);
                }
                else
                {
					GlobalData.Instance.DamageInfo.AddDamage(applyVal);
				}				

				cBattleView view = cBattleView.ViewInstance;
				if (view != null)
					view.BattleUI.UpdateDamage();
			}
		}

		// Simulate battles skip all HUD and actor UI work.
		if (GlobalData.Instance.IsSimulateBattle) return;

		if (makeHud && val != 0 && GlobalData.Instance.CoreType != ECoreType.BalaceTest) {
			if (attacker == null) {
				// The long value is narrowed to int before reaching the HUD.
				MakeHud((int)val, isCri);
			} else {
				MakeHudWithAttacker(attacker, (int)val, isCri, (int)overkill_damage, dead_index);
				// The critical text popup only appears on the attacker path.
				MakeHudForCritical(isCri, dead_index);
			}
		}

		if (GameInfo.isBattleScene) {
			if (mHero.IsDead) {
				// The actor's UI is hidden once HP has reached the dead state.
				cActor actor = cActorManager.Instance.GetActor(mHero);
				if (actor != null) actor.ShowUI(false);
			}
		}
	}

	public void ChangeHP(long val, bool makeHud = true, bool isCri = false, bool is_my_damage = true) {
		ChangeHPWithAttacker(null, val, makeHud, isCri, is_my_damage, 0);
	}

	private bool IsShowOverKill() {
		cBattleView view = cBattleView.ViewInstance;
		if (view == null || view.BattleController == null) { return false; }

		DataFormMission.EMissionType missio_type = view.BattleController.GetMissionType();
		// Overkill numbers are shown only in missions of the Overkill type.
		return missio_type == DataFormMission.EMissionType.Overkill;
	}

	public void MakeHud(long val, bool isCri = false) {
		cActor actor = mHero.ActorManager.GetActor(mHero);
		// No popup is made when the actor is missing or its GameObject is inactive in the
		// hierarchy.
		if (actor == null || (actor.gameObject != null && !actor.gameObject.activeInHierarchy)) {
			return;
		}

		// The pooled object is activated before it is positioned at the actor's FreezeSpine and
		// filled with data.
		UnityEngine.GameObject obj = cObjectPoolManager.Instance.Get("NewHUDRoot");
		obj.SetActive(true);

		cUINewHudUI agent = obj.GetComponent<cUINewHudUI>();
		agent.SetPosition(actor.FreezeSpine.position);

		cUINewHudUI.EHudType hud_type = cUINewHudUI.EHudType.Normal;
		if (isCri == true)
			hud_type = cUINewHudUI.EHudType.Critical;
		agent.SetData(null, null, hud_type, val, 0);
	}

	public void MakeHudWithAttacker(cHeroInfo attacker, int val, bool isCri, int overkill_damage, int dead_index = 0) {
		if (IsShowOverKill() == false) {
			// Zeroing here means the extra overkill popup below is skipped outside overkill
			// missions.
			overkill_damage = 0;
		}

		cActor actor = mHero.ActorManager.GetActor(mHero);
		if (actor == null || (actor.gameObject != null && !actor.gameObject.activeInHierarchy)) { return; }

		UnityEngine.GameObject obj = cObjectPoolManager.Instance.Get("NewHUDRoot");
		obj.SetActive(true);

		cUINewHudUI agent = obj.GetComponent<cUINewHudUI>();
		agent.SetPosition(actor.FreezeSpine.position);

		cUINewHudUI.EHudType hud_type = cUINewHudUI.EHudType.Normal;
		if (isCri == true)
			hud_type = cUINewHudUI.EHudType.Critical;
		agent.SetData(attacker, HeroInfo, hud_type, val, dead_index);

		if (overkill_damage != 0) {
			// A second pooled object is taken for the overkill number in addition to the damage
			// popup.
			obj = cObjectPoolManager.Instance.Get("Over_Kill");

			cUIOverKillUI overkill_agent = obj.GetComponent<cUIOverKillUI>();

			obj.SetActive(true);
			overkill_agent.SetData(overkill_damage);
		}
	}

	public void MakeHudForEvade(bool isEvade) {
		// Returning on false lets callers pass the evade result straight in.
		if (isEvade == false) {
			return;
		}

		cActor actor = mHero.ActorManager.GetActor(mHero);
		if (actor == null || (actor.gameObject != null && !actor.gameObject.activeInHierarchy)) {
			return;
		}

		UnityEngine.GameObject obj = cObjectPoolManager.Instance.Get("NewHUDRoot");
		obj.SetActive(true);

		cUINewHudUI agent = obj.GetComponent<cUINewHudUI>();

		agent.SetPosition(actor.FreezeSpine.position);

		agent.SetData(null, null, cUINewHudUI.EHudType.Text_Evade, 0, 0);
	}

	public void MakeHudForCounter(bool isCounter) {
		// Same early return as the evade popup, so the counter result can be passed straight in.
		if (isCounter == false) {
			return;
		}

		cActor actor = mHero.ActorManager.GetActor(mHero);

		if (actor == null || (actor.gameObject != null && !actor.gameObject.activeInHierarchy)) {
			return;
		}

		UnityEngine.GameObject obj = cObjectPoolManager.Instance.Get("NewHUDRoot");
		obj.SetActive(true);

		cUINewHudUI agent = obj.GetComponent<cUINewHudUI>();
		agent.SetPosition(actor.FreezeSpine.position);

		agent.SetData(null, null, cUINewHudUI.EHudType.Text_Counter, 0, 0);
	}

	//파쇄표창 / 영웅 발화 함용
	public void MakeHudForCritical(bool isCri, int dead_index = 0) {
		// Also called from ChangeHPWithAttacker after the damage popup when the hit was critical.
		if (isCri == false) {
			return;
		}

		cActor actor = mHero.ActorManager.GetActor(mHero);

		if (actor == null || (actor.gameObject != null && !actor.gameObject.activeInHierarchy)) {
			return;
		}

		UnityEngine.GameObject obj = cObjectPoolManager.Instance.Get("NewHUDRoot");
		obj.SetActive(true);

		cUINewHudUI agent = obj.GetComponent<cUINewHudUI>();
		agent.SetPosition(actor.FreezeSpine.position);

		agent.SetData(null, null, cUINewHudUI.EHudType.Text_Critical, 0, dead_index);
	}

    public int Level {
        get {
            // Floors the level at 1 even if the level info holds 0 or less.
            return UnityEngine.Mathf.Max(1, mHero.LevelInfo.Level);
        }
    }
}

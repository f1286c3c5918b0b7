/*
 * Holds a unit's extra stat bonuses as rates and flat values, which Init zeroes after calling
 * base.Init. Most properties return the stored field unchanged. AP_SPEED_RATE,
 * PHYSICS_ATTACK_RATE, SKILL_ATTACK_RATE, PHYSICS_DEF_RATE and MAGIC_DEF_RATE also add a formation
 * rate, which counts only while its ENABLE flag is true. Their setters write only the raw field,
 * so a value read and then written back carries the formation part into storage. For example, with
 * attack rate 0.1 and an enabled formation attack rate of 0.05, PHYSICS_ATTACK_RATE reads 0.15;
 * with the flag off it reads 0.1.
 */
using UnityEngine;

public class cAdditiveStatus : cStatus
{
    private float _STR_RATE;
    private float _DEF_RATE;
    private float _INT_RATE;
    private float _DEX_RATE;
    private float _SPD_RATE;

    private float _AP_SPEED_RATE;
    private float _SP_SPEED_RATE;
    private float _BP_SPEED_RATE;

    private float _PHYSICS_ATTACK_RATE;
    private int _PHYSICS_ATTACK;
    private float _SKILL_ATTACK_RATE;
    private int _SKILL_ATTACK;
    private float _PHYSICS_DEF_RATE;
    private float _MAGIC_DEF_RATE;
    private int _PHYSICS_DEF;
    private int _MAGIC_DEF;

    private float _HEAL_POWER_RATE;
    private int _HEAL_POWER;

    private float _HIT_RATE;
    private float _EVA_RATE;
    private float _CRI_RATE;

    private float _CAST_RATE;

    //포메이션 추가 능력치 (예: 공격포메이션일때 전 능력치를 추가 상승)
    public bool FORMATION_ATK_ENABLE = false;    //공격 포메이션 적용? 
    /// <summary>
    /// Stored whether or not FORMATION_ATK_ENABLE is set, so a rate written while the flag is off
    /// takes effect as soon as the flag turns on; it is added to both physical and skill attack
    /// rates.
    /// </summary>
    private float _FORMATION_ATK_RATE = 0f;
    public bool FORMATION_DEF_ENABLE = false;    //방어 포메이션 적용?
    /// <summary>
    /// Added to both PHYSICS_DEF_RATE and MAGIC_DEF_RATE when FORMATION_DEF_ENABLE is true.
    /// </summary>
    private float _FORMATION_DEF_RATE = 0f;
    public bool FORMATION_FOCUS_ENABLE = false;  //집중 포메이션 적용?
    /// <summary>
    /// Added only to AP_SPEED_RATE when FORMATION_FOCUS_ENABLE is true; no other getter reads it.
    /// </summary>
    private float _FORMATION_FOCUS_RATE = 0f;

    // 악세사리 공명 (공격이랑 방어에 대한 계수)
    private float _PARALYZE_DEFENCE_RATE;
    private float _SIGHT_DEFENCE_RATE;
    private float _SILENCE_DEFENCE_RATE;

    public cAdditiveStatus()
        : base()
    {
    }
    /// <summary>
    /// Runs base.Init first, then clears every rate, flat value and formation flag, so a reused
    /// instance starts with no formation bonus until the flags are set again.
    /// </summary>
    public override void Init()
    {
        base.Init();
        _STR_RATE = 0f;
        _DEF_RATE = 0f;
        _INT_RATE = 0f;
        _DEX_RATE = 0f;
        _SPD_RATE = 0f;

        _AP_SPEED_RATE = 0f;
        _SP_SPEED_RATE = 0f;
        _BP_SPEED_RATE = 0f;

        _PHYSICS_ATTACK_RATE = 0f;
        _PHYSICS_ATTACK = 0;
        _SKILL_ATTACK_RATE = 0f;
        _SKILL_ATTACK = 0;
        _PHYSICS_DEF_RATE = 0f;
        _MAGIC_DEF_RATE = 0f;
        _PHYSICS_DEF = 0;
        _MAGIC_DEF = 0;
        _HEAL_POWER_RATE = 0f;
        _HEAL_POWER = 0;

        _HIT_RATE = 0f;
        _EVA_RATE = 0f;
        _CRI_RATE = 0f;

        _CAST_RATE = 0f;

        _PARALYZE_DEFENCE_RATE = 0f;
        _SIGHT_DEFENCE_RATE = 0f;
        _SILENCE_DEFENCE_RATE = 0f;

        FORMATION_ATK_ENABLE = false;   
        _FORMATION_ATK_RATE = 0f;
        FORMATION_DEF_ENABLE = false;  
        _FORMATION_DEF_RATE = 0f;
        FORMATION_FOCUS_ENABLE = false;
        _FORMATION_FOCUS_RATE = 0f;
    }

    public float STR_RATE
    {
        get { return _STR_RATE; }
        set { _STR_RATE = value; }
    }

    public float DEF_RATE
    {
        get { return _DEF_RATE; }
        set { _DEF_RATE = value; }
    }

    public float INT_RATE
    {
        get { return _INT_RATE; }
        set { _INT_RATE = value; }
    }

    public float DEX_RATE
    {
        get { return _DEX_RATE; }
        set { _DEX_RATE = value; }
    }

    public float SPD_RATE
    {
        get { return _SPD_RATE; }
        set { _SPD_RATE = value; }
    }

    public float AP_SPEED_RATE
    {
        // The read value includes the focus formation bonus but the setter stores the raw value:
        // after setting 0.2 with focus 0.1 enabled, the getter returns 0.3.
        get { return _AP_SPEED_RATE + FORMATION_FOCUS_RATE; }
        set { _AP_SPEED_RATE = value; }
    }

    public float SP_SPEED_RATE
    {
        get { return _SP_SPEED_RATE; }
        set { _SP_SPEED_RATE = value; }
    }

    public float BP_SPEED_RATE
    {
        get { return _BP_SPEED_RATE; }
        set { _BP_SPEED_RATE = value; }
    }

    public float PHYSICS_ATTACK_RATE
    {
        // Adds the gated formation attack rate; the setter stores only the raw part.
        get { return _PHYSICS_ATTACK_RATE + FORMATION_ATK_RATE; }
        set { _PHYSICS_ATTACK_RATE = value; }
    }

    /// <summary>
    /// Flat attack is returned as stored, because formation bonuses touch only the rate properties.
    /// </summary>
    public int PHYSICS_ATTACK
    {
        get { return _PHYSICS_ATTACK; }
        set { _PHYSICS_ATTACK = value; }
    }

    public float SKILL_ATTACK_RATE
    {
        // Uses the same formation attack rate as PHYSICS_ATTACK_RATE, so one formation value
        // raises both attack kinds equally.
        get { return _SKILL_ATTACK_RATE + FORMATION_ATK_RATE; }
        set { _SKILL_ATTACK_RATE = value; }
    }

    public int SKILL_ATTACK
    {
        get { return _SKILL_ATTACK; }
        set { _SKILL_ATTACK = value; }
    }

    public float PHYSICS_DEF_RATE
    {
        // Adds the gated formation defence rate, as MAGIC_DEF_RATE does below.
        get { return _PHYSICS_DEF_RATE + FORMATION_DEF_RATE; }
        set { _PHYSICS_DEF_RATE = value; }
    }

    public float MAGIC_DEF_RATE
    {
        get { return _MAGIC_DEF_RATE + FORMATION_DEF_RATE; }
        set { _MAGIC_DEF_RATE = value; }
    }

    public int PHYSICS_DEF
    {
        get { return _PHYSICS_DEF; }
        set { _PHYSICS_DEF = value; }
    }

    public int MAGIC_DEF
    {
        get { return _MAGIC_DEF; }
        set { _MAGIC_DEF = value; }
    }

    public float HEAL_POWER_RATE
    {
        get { return _HEAL_POWER_RATE; }
        set { _HEAL_POWER_RATE = value; }
    }

    public int HEAL_POWER
    {
        get { return _HEAL_POWER; }
        set { _HEAL_POWER = value; }
    }

    public float HIT_RATE
    {
        get { return _HIT_RATE; }
        set { _HIT_RATE = value; }
    }

    public float EVA_RATE
    {
        get { return _EVA_RATE; }
        set { _EVA_RATE = value; }
    }

    public float CRI_RATE
    {
        get { return _CRI_RATE; }
        set { _CRI_RATE = value; }
    }

    public float CAST_RATE
    {
        get { return _CAST_RATE; }
        set { _CAST_RATE = value; }
    }

    public float FORMATION_ATK_RATE
    {
        // Returns 0 while the flag is off, so the rate getters that add it fall back to their raw
        // fields.
        get { return FORMATION_ATK_ENABLE ? _FORMATION_ATK_RATE : 0f; }
        set { _FORMATION_ATK_RATE = value; }
    }

    public float FORMATION_DEF_RATE
    {
        get { return FORMATION_DEF_ENABLE ? _FORMATION_DEF_RATE : 0f; }
        set { _FORMATION_DEF_RATE = value; }
    }

    public float FORMATION_FOCUS_RATE
    {
        get { return FORMATION_FOCUS_ENABLE ? _FORMATION_FOCUS_RATE : 0f; }
        set { _FORMATION_FOCUS_RATE = value; }
    }

    /// <summary>
    /// Unlike the attack and defence rates above, these three defence rates get no formation bonus
    /// and read back exactly what was set.
    /// </summary>
    public float PARALYZE_DEFENCE_RATE
    {
        get { return _PARALYZE_DEFENCE_RATE; }
        set { _PARALYZE_DEFENCE_RATE = value; }
    }

    public float SIGHT_DEFENCE_RATE
    {
        get { return _SIGHT_DEFENCE_RATE; }
        set { _SIGHT_DEFENCE_RATE = value; }
    }

    public float SILENCE_DEFENCE_RATE
    {
        get { return _SILENCE_DEFENCE_RATE; }
        set { _SILENCE_DEFENCE_RATE = value; }
    }
}

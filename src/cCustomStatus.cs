/*
 * Extends the base stat block with modifier fields. There are float rates for the five core stats,
 * the three gauge speeds, attack, defence, heal, hit, evasion, critical, cast and three ailment
 * defences, plus flat attack, defence and heal values. Every field starts at 0, and Init clears
 * both the inherited stats and these fields. The flat values are stored as SecInt and exposed as
 * int through casts, while the rates are plain floats with no range check.
 */
using UnityEngine;

public class cCustomStatus : cStatus
{        
    // 各能力値に対するレート
    private float _STR_RATE = 0;
    private float _DEF_RATE = 0;
    private float _INT_RATE = 0;
    private float _DEX_RATE = 0;
    private float _SPD_RATE = 0;

    private float _AP_SPEED_RATE = 0;
    private float _SP_SPEED_RATE = 0;
    private float _BP_SPEED_RATE = 0;

    private float _PHYSICS_ATTACK_RATE = 0;
    /// <summary>
    /// Flat values are kept in SecInt form, and the properties below cast to and from int, so
    /// callers only ever handle int.
    /// </summary>
    private SecInt _PHYSICS_ATTACK = (SecInt)0;
    private float _SKILL_ATTACK_RATE = 0;
    private SecInt _SKILL_ATTACK = (SecInt)0;
    private float _PHYSICS_DEF_RATE = 0;
    private float _MAGIC_DEF_RATE = 0;
    private SecInt _PHYSICS_DEF = (SecInt)0;
    private SecInt _MAGIC_DEF = (SecInt)0;
    private float _HEAL_POWER_RATE = 0;
    private SecInt _HEAL_POWER = (SecInt)0;

    private float _HIT_RATE = 0;

    private float _EVA_RATE = 0;
    private float _CRI_RATE = 0;
    private float _CAST_RATE = 0;

    private float _PARALYZE_DEFENCE_RATE = 0;
    private float _SIGHT_DEFENCE_RATE = 0;
    private float _SILENCE_DEFENCE_RATE = 0;

    /// <summary>
    /// StatusClearAction処理の中で呼んでいるので気をつけて使うこと
    /// </summary>
    public override void Init()
    {
        // base.Init resets the inherited stats and allocates a fresh AGGRO array. The lines after
        // it clear only this class's fields, so any field added here needs its own reset line or
        // it keeps its value across Init.
        base.Init();

        _STR_RATE = 0;
        _DEF_RATE = 0;
        _INT_RATE = 0;
        _DEX_RATE = 0;
        _SPD_RATE = 0;

        _AP_SPEED_RATE = 0;
        _SP_SPEED_RATE = 0;
        _BP_SPEED_RATE = 0;

        _PHYSICS_ATTACK_RATE = 0;
        _PHYSICS_ATTACK = (SecInt)0;
        _SKILL_ATTACK_RATE = 0;
        _SKILL_ATTACK = (SecInt)0;
        _PHYSICS_DEF_RATE = 0;
        _MAGIC_DEF_RATE = 0;
        _PHYSICS_DEF = (SecInt)0;
        _MAGIC_DEF = (SecInt)0;
        _HEAL_POWER_RATE = 0;
        _HEAL_POWER = (SecInt)0;

        _HIT_RATE = 0;

        _EVA_RATE = 0;
        _CRI_RATE = 0;
        _CAST_RATE = 0;

        _PARALYZE_DEFENCE_RATE = 0;
        _SIGHT_DEFENCE_RATE = 0;
        _SILENCE_DEFENCE_RATE = 0;
    }

    // 各能力値に対するレート
    public float STR_RATE
    {
        // Rate setters store any float exactly as given, including negative values.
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
        get { return _AP_SPEED_RATE; }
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
        get { return _PHYSICS_ATTACK_RATE; }
        set { _PHYSICS_ATTACK_RATE = value; }
    }
    /// <summary>
    /// The getter casts the stored SecInt back to int and the setter casts the incoming int, so
    /// every access goes through the SecInt conversion.
    /// </summary>
    public int PHYSICS_ATTACK
    {
        get { return (int)_PHYSICS_ATTACK; }
        set { _PHYSICS_ATTACK = (SecInt)value; }
    }
    public float SKILL_ATTACK_RATE
    {
        get { return _SKILL_ATTACK_RATE; }
        set { _SKILL_ATTACK_RATE = value; }
    }
    public int SKILL_ATTACK
    {
        get { return (int)_SKILL_ATTACK; }
        set { _SKILL_ATTACK = (SecInt)value; }
    } 
	public float PHYSICS_DEF_RATE
    {
        get { return _PHYSICS_DEF_RATE; }
        set { _PHYSICS_DEF_RATE = value; }
    }
	public float MAGIC_DEF_RATE
    {
        get { return _MAGIC_DEF_RATE; }
        set { _MAGIC_DEF_RATE = value; }
    } 
    public int PHYSICS_DEF
    {
        get { return (int)_PHYSICS_DEF; }
        set { _PHYSICS_DEF = (SecInt)value; }
    }
    public int MAGIC_DEF
    {
        get { return (int)_MAGIC_DEF; }
        set { _MAGIC_DEF = (SecInt)value; }
    } 
    public float HEAL_POWER_RATE
    {
        get { return _HEAL_POWER_RATE; }
        set { _HEAL_POWER_RATE = value; }
    }
    public int HEAL_POWER
    {
        get { return (int)_HEAL_POWER; }
        set { _HEAL_POWER = (SecInt)value; }
    }

    /// <summary>
    /// Hit, evasion, critical and cast are rates held as floats, unlike the int flat values above.
    /// </summary>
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

    /// <summary>
    /// The three ailment defence rates; like the others, they default to 0 and are cleared by Init.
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

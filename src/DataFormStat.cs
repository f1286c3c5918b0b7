/*
 * Character stat row. Its base stats and their _w counterparts sit in private fields, exposed
 * through plain get and set properties. The constructor is protected, so only derived classes can
 * create instances, and it sets every field to 0, the value the initializers already give. Each
 * property reads and writes one backing field with no checks or limits, so any int, negative
 * included, is stored as given.
 */
#region using
using UnityEngine;
#endregion

/// <summary>
/// 캐릭터 스탯 테이블
/// </summary>

public class DataFormStat : IDataForm
{
	public string avaid;
	public int battleType;
	public int tribeType;
	public string name;
	public string mNickName;
	public string mRealName;
	public string mDesc;
	public int maxLv;

	private int _hp = 0; //HP
	private int _sp = 0; //정신력
	private int _str = 0; //체력
	private int _def = 0; //방어
	private int _intel = 0;//지력
	private int _dex = 0;  //정확
	private int _spd = 0;//회피
	private int _count = 0;//횟수	

	/// <summary>
	/// A second set of seven values, one per stat except the count, reached through the properties
	/// whose names end in W.
	/// </summary>
	private int hp_w = 0;
	private int sp_w = 0;
	private int str_w = 0;
	private int def_w = 0;
	private int int_w = 0;
	private int dex_w = 0;
	private int spd_w = 0;

	public int attackType;
	public int rangeType;

	public int levelUpPattern;
	public int levelUpExpRate;

	public int immuneType;

    protected DataFormStat()
    {
        _hp = 0; //HP
        _sp = 0; //정신력
        _str = 0; //체력
        _def = 0; //방어
        _intel = 0;//지력
        _dex = 0;  //정확
        _spd = 0;//회피
        _count = 0;//횟수	

        hp_w = 0;
        sp_w = 0;
        str_w = 0;
        def_w = 0;
        int_w = 0;
        dex_w = 0;
        spd_w = 0;
    }
    
    /// <summary>
    /// Each property maps to exactly one field: baseHp to _hp, baseInt to _intel, baseIntW to
    /// int_w. No property reads another property's field.
    /// </summary>
    public int baseHp
    {
        get { return _hp; }
        set { _hp = value; }
    }

	public int baseSp
	{
        get { return _sp; }
        set { _sp = value; }
    }

	public int baseStr
	{
        get { return _str; }
        set { _str = value; }
    }

	public int baseDef
	{
        get { return _def; }
        set { _def = value; }
    }

	public int baseInt
	{
        get { return _intel; }
        set { _intel = value; }
    }

	public int baseDex
	{
        get { return _dex; }
        set { _dex = value; }
    }

	public int baseSpd
	{
        get { return _spd; }
        set { _spd = value; }
    }

	/// <summary>
	/// baseCount has no W counterpart, unlike the seven stats.
	/// </summary>
	public int baseCount
	{
        get { return _count; }
        set { _count = value; }
    }

	public int baseHpW
	{
        get { return hp_w; }
        set { hp_w = value; }
    }

	public int baseSpW
	{
		get { return sp_w; }
        set { sp_w = value; }
    }

	public int baseStrW
	{
		get { return str_w; }
        set { str_w = value; }
    }

	public int baseDefW
	{
		get { return def_w;}
        set { def_w = value; }
    }

	public int baseIntW
	{
		get { return int_w; }
        set { int_w = value; }
    }

	public int baseDexW
	{
		get { return dex_w; }
        set { dex_w = value; }
    }

	public int baseSpdW
	{
		get { return spd_w; }
        set { spd_w = value; }
    }
}

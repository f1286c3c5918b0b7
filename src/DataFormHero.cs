/*
 * Holds one record as plain public fields, adding face, sound, effect, stun, pivot and grade
 * values on top of DataFormStat; it has no methods of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataFormHero : DataFormStat
{
	/// <summary>
	/// Static, so a single atlas reference is shared by every instance instead of being stored per
	/// record.
	/// </summary>
	public static UIAtlas temp_icon_atlas;
	public string status;
    public int heroInfoNo;

    public int ReferenceHeroInfoNo;

    public string face;
	public string main_char_face;
	public int bossType;
	public int size;
	
	public int grade;
	
	// 경험치
	public int huntExp;
	// 경험치 보정
	public int huntExpRate;
	
	public int evo;

	public int mMonBookRotate;

	public string attack_sound;
	public string attack_effect;
	public string hit_effect;
	public string hit_critical_effect;
	// 몬스터북에 등록 되었는지?
	public bool isHave4MonBook;
	public bool isNew;
	public int character_no;
	public int mercenary_exp;
	// 기존 차지에서 이펙트 날라가는 포지션을 위해 돌리던것을 min,max값으로 하기위해 추가해줌.
	public float attack_position_dt;
	public float defence_position_dt;
	// 포인트 버리기시 나오는 골드 
	public int discharge_reward_gold_cnt;
	public string animation_name;
	public int animation_info_no;
	public int monbook_sort_no;
	public int strengthen_exp_rate;
	public int boss_stun_start;
	/// <summary>
	/// Start and end values are kept as separate fields, and nothing here checks that start does
	/// not exceed end.
	/// </summary>
	public int boss_stun_end;
	public float boss_stun_restore_time_start;
	public float boss_stun_restore_time_end;
	public float pivot_x;
	public float pivot_y;
	public float pivot_z;
	public int cast_type;
	public int bp_ratio;
	public int skill2_camera;
	public int skill2_floor;
	/// <summary>
	/// No initializer, so this list stays null until some code assigns it.
	/// </summary>
	public List<int> voice_sound;
	public int custom_clip_info_no;
	public int reward_use_info;
	public float skill_pattern_distance;
	public int monbook_always_new;
	public int only_type;
	public int mercenary_grade;
	public int char_sdk_index;
	
}

/*
 * Wraps a hero and one of its skills and answers questions about it: rates, targeting, range,
 * pattern and effect. Normal attacks get fixed values or values from the hero's data; every other
 * skill looks up its record by SkillNo on each access, with nothing cached. Most properties are
 * virtual, so subclasses can replace these lookups.
 */
using System;
using UnityEngine;

public class cBattleSkill
{
	public cHeroInfo Commander;
	public cHeroSkill Skill;

	public cBattleSkill(cHeroInfo commander, cHeroSkill skill)
	{
		Commander = commander;
		Skill = skill;
	}

	//---------------------------------------------------
	//スキル制御

	//スキルデータ取得
	public DataFormSkill GetSkillData()
	{
		return cDataUtil.GetSkill(Skill.SkillNo);
	}

	//コンボスキルデータ取得
	public DataFormComboSkill GetComboSkillData()
	{
		return cDataUtil.GetComboSkill(Skill.SkillNo);
	}


	//通常攻撃か
	//通常攻撃もスキルとして扱いたいが・・・
	public bool IsNormalAttack { get { return Skill.SkillType == cHeroSkill.EType.Normal; } }

	//回避可能なスキルかどうか
	public bool IsPossibleEvadeSkill { 
		get { 
			// Only normal attacks and active skills can be evaded; GetEvasion returns false for
			// every other type.
			switch (Skill.SkillType)
			{
			case cHeroSkill.EType.Normal:
			case cHeroSkill.EType.ActiveSkill:
				return true;
			default:
				return false;
			}
		}
	}

	//スキルタイプ
	public virtual EType SkillType { get { return IsNormalAttack ? EType.NormalAttack : (EType)GetSkillData().type; } }

	//AI用スキルタイプ
	public virtual EAIType AIType { get { return IsNormalAttack ? EAIType.Attack : (EAIType)GetSkillData().aiType; } }

	//攻撃範囲
	public virtual ESkillRange SkillRange { get { return IsNormalAttack ? (ESkillRange)Commander.hero_data.rangeType : (ESkillRange)GetSkillData().range; } }

	//攻撃対象
	public virtual ETarget Target { get { return IsNormalAttack ? ETarget.Enemy/*Enemy      通常攻撃は必ず敵*/ : (ETarget)GetSkillData().who; } }

	//発動地点、対象
	public virtual ESkillPatternMK2 SkillPatternMK2 { get { return IsNormalAttack ? (Commander.status.AttackType == EHeroAttackType.Closed ? ESkillPatternMK2.CloseMelee : ESkillPatternMK2.HoldRange) : (ESkillPatternMK2)GetSkillData().skill_pattern; } }

	//命中率
	public virtual float HIT_RATE { get { return IsNormalAttack ? 1.0f/*常に発動*/ : GetSkillData().hit * 0.01f; } }

	//物理威力
	public virtual float PHYSICS_RATE 
	{ 
		get 
		{
			if (IsNormalAttack) 
			{
				return 1.0f;
			}
			else
			{
				// A skill-up entry for skillInfoNo at Skill.Level overrides the base p_dmg; both
				// are percentages, so 150 gives 1.5.
				DataFormSkillUp dataSkillUp = GameData.Instance.mSkillUp.Get(GetSkillData().skillInfoNo, Skill.Level);
				if (dataSkillUp == null)
				{
					return GetSkillData().p_dmg * 0.01f;
				}

				return dataSkillUp.p_dmg * 0.01f;
			}
		} 
	}

	//回復威力
	public virtual float HEAL_RATE 
	{ 
		get 
		{
			if (IsNormalAttack) 
			{
				return 1.0f;
			}
			else
			{
				// Same lookup and fallback as PHYSICS_RATE, reading h_dmg.
				DataFormSkillUp dataSkillUp = GameData.Instance.mSkillUp.Get(GetSkillData().skillInfoNo, Skill.Level);
				if (dataSkillUp == null)
				{
					return GetSkillData().h_dmg * 0.01f;
				}

				return dataSkillUp.h_dmg * 0.01f;
			}
		} 
	}

	//---------------------------------------------------
	//データ取得

	//対象が味方かどうか（ダメージを受ける対象でなく、攻撃者か）
	public virtual bool IsTargetAllie { get { return Target != ETarget.Enemy && Target != ETarget.Dead_Enemy; } }

	/// <summary>
	/// Normal attacks use the hero's attack effect, skills their own record's effect.
	/// </summary>
	public string GetAttackEffect()
	{
		string ret = "";
		if (IsNormalAttack)
		{
			ret = Commander.hero_data.attack_effect;
		}
		else
		{
			ret = GetSkillData().skill_effect;
		}
		return ret;
	}

	public bool IsMeleeAttack() 
	{
		// Buff, debuff and None patterns are neither melee nor range; a normal attack's pattern is
		// CloseMelee for closed attack types and HoldRange otherwise.
		switch (SkillPatternMK2)
		{
		case ESkillPatternMK2.HoldMelee:
		case ESkillPatternMK2.FrontMelee:
		case ESkillPatternMK2.CloseMelee:
		case ESkillPatternMK2.EnemyFrontMelee:
		case ESkillPatternMK2.EnemyCenterMelee:
		case ESkillPatternMK2.AllieCenterMelee:
			return true;

		default:
			return false;
		}
	}
	public bool IsRangeAttack() 
	{
		switch (SkillPatternMK2)
		{
		case ESkillPatternMK2.HoldRange:
		case ESkillPatternMK2.FrontRange:
		case ESkillPatternMK2.CloseRange:
		case ESkillPatternMK2.EnemyFrontRange:
		case ESkillPatternMK2.EnemyCenterRange:
		case ESkillPatternMK2.AllieCenterRange:
			return true;
		default:
			return false;
		}
	}

	#region Enum

	//---------------------------------------------------
	//Enum

	//スキルタイプ
	public enum EType
	{
		/// <summary>
		/// Skill data type values are cast straight to this enum, so Active, Passive and Leader
		/// must stay 1 to 3; only normal attacks yield -1.
		/// </summary>
		NormalAttack = -1,	//通常攻撃
		Active = 1,		//発動
		Passive,	//加護
		Leader		//総大将
	}

	public enum ETarget
	{
		/// <summary>
		/// Dead_ values start at 11 and mirror the living ones, so Dead_Ally is 13. IsTargetAllie
		/// counts every value except Enemy and Dead_Enemy as ally-aimed, All and Dead_All included,
		/// which sends them down GetDamage's heal path.
		/// </summary>
		Enemy = 1,	//敵
		Me,			//自分
		Ally,		//味方
		All,		//敵味方全員
		Dead_Enemy = 11,	//敵
		Dead_Me,			//自分
		Dead_Ally,			//味方
		Dead_All,		//敵味方全員
	}

	public enum ESkillRange
	{
		/// <summary>
		/// Normal attacks cast the hero's rangeType to this enum, skills their range value.
		/// </summary>
		NONE = -1,
		Single = 1,		//単体
		Horizontal = 2,	//横
		Vertical = 3,	//縦
		All = 4,		//全体
		HighSTR3 = 5,	//STR高い順３人
	}

	public enum EAIType
	{
		Heal = 1,
		Revive = 2,
		CancelDebuff = 3,
		Buff = 4,
		CancelBuff = 5,
		Attack = 6,
	}

	//発動地点、対象
	public enum ESkillPatternMK2
	{
		/// <summary>
		/// skill_pattern values from skill data are cast directly to this enum.
		/// </summary>
		None = 0,
		HoldMelee = 1,   //自分が中心に物理攻撃
		HoldRange = 2,   //自分が中心に魔法攻撃
		FrontMelee = 3,  //自分が中心に物理攻撃
		FrontRange = 4,  //自分が中心に魔法攻撃
		CloseMelee = 5,  //自分が中心に物理攻撃
		CloseRange = 6,  //自分が中心に魔法攻撃
		EnemyFrontMelee = 7,  //敵前列中心に物理攻撃
		EnemyFrontRange = 8,  //敵前列中心に魔法攻撃
		EnemyCenterMelee = 9, //敵中列中心に物理攻撃
		EnemyCenterRange = 10,//敵中列中心に魔法攻撃
		AllieCenterMelee = 11, //味方中列中心に物理攻撃
		AllieCenterRange = 12, //味方中列中心に魔法攻撃
		HoldBuff = 13,  //自分が中心にBUFF攻撃
		HoldDebuff = 14,  //自分が中心にDEBUFF攻撃
		FrontBuff = 15,  //自分が中心にBUFF攻撃
		FrontDebuff = 16,  //自分が中心にDEBUFF攻撃
		CloseBuff = 17,  //自分が中心にBUFF攻撃
		CloseDebuff = 18,  //自分が中心にDEBUFF攻撃
		EnemyFrontBuff = 19,  //敵前列中心にBUFF攻撃
		EnemyFrontDebuff = 20,  //敵前列中心にDEBUFF攻撃
		EnemyCenterBuff = 21, //敵中列中心にBUFF攻撃
		EnemyCenterDebuff = 22,//敵中列中心にDEBUFF攻撃
		AllieCenterBuff = 23, //味方中列中心にBUFF攻撃
		AllieCenterDebuff = 24, //味方中列中心にDEBUFF攻撃
	}

	//コンボスキル発動条件 (DataFormComboSkill.type)
	public enum ESkillTriggerKind
	{
		/// <summary>
		/// Matches DataFormComboSkill.type.
		/// </summary>
		ComboByUniqueNumber = 1,	//英雄番号
		ComboByBattleType,	//属性
		ComboByTribeType,	//種族
	}
	#endregion
}

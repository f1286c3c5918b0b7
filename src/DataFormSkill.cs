/*
 * Skill table row that renders its description template with level data from
 * GameData.Instance.mSkillUp and classifies its skill_pattern value. GetSkillDesc fills the
 * placeholders with one level's numbers. GetNextSkillDesc fills them with the following level's
 * numbers and marks each one that differs from the current level. The four Is methods cast
 * skill_pattern to cBattleSkill.ESkillPatternMK2 and each checks it against its own six patterns,
 * so a pattern outside all four case lists answers false in all of them.
 */
#region using
using System;
using UnityEngine;
#endregion

public class DataFormSkill : IDataForm
{
	public int skillInfoNo;
	public string name;
	public string icon;
	public string desc;
	public int type;
	public int aiType;
	public int p_dmg;
	public int h_dmg;
	public int sp;
	public int range; //공격범위
	public int who; //타겟최대타
	public int battleType;
	public int tribeType;
	public int hit; //타격수	
	public int[] my_additive_info_no = null;
	public int[] additive_info_no = null;
	public int skill_pattern;
	public int cutscene;
	public string skill_sound;
	public string skill_effect;
	public int cast_time; //시전시간 0.1초단위
	public int cast_power; //시전파워 100%단위
	public int hit_color;
	public int ai_type_no;
	public int ai_attribute_no;
	public int direction_info;
	public string desc2;

	/// <summary>
	/// Looks up the skill-up row for this skill and level. If it is found, the method replaces
	/// &lt;&gt;P_DMG&lt;&gt; and &lt;&gt;H_DMG&lt;&gt;, then the numbered chance, rate, value and
	/// turn markers. If there is no row, desc comes back unchanged and no marker is filled.
	/// </summary>
	public string GetSkillDesc(int skill_lev = 1)
	{
		var skill_up = GameData.Instance.mSkillUp.Get(skillInfoNo, skill_lev);
		string msg;
		if (skill_up != null)
		{
			msg = desc.Replace("<>P_DMG<>", skill_up.p_dmg.ToString());
			msg = msg.Replace("<>H_DMG<>", skill_up.h_dmg.ToString());
			// Indexes 0 to 2 become marker suffixes 1 to 3, so chance[0] fills <>CHANCE1<>. The
			// chance, rate, value and turn arrays of the skill-up row each need at least three
			// entries, or indexing throws.
			for (var i = 0; i < 3; i++)
			{
				msg = msg.Replace("<>CHANCE" + (i + 1) + "<>", skill_up.chance[i].ToString());
				msg = msg.Replace("<>RATE" + (i + 1) + "<>", skill_up.rate[i].ToString());
				msg = msg.Replace("<>VALUE" + (i + 1) + "<>", skill_up.value[i].ToString());
				msg = msg.Replace("<>TURN" + (i + 1) + "<>", skill_up.turn[i].ToString());
			}
		}
		else
		{
			msg = desc;
		}

		return msg;
	}

	/// <summary>
	/// Needs skill-up rows for both skill_lev and skill_lev + 1; if either is missing, it returns
	/// the raw desc. Each placeholder gets the next level's number. Where that number differs from
	/// the current level, it is wrapped in &lt;ffff00&gt; and &lt;-&gt;, so p_dmg going from 120 to
	/// 150 gives "&lt;ffff00&gt;150&lt;-&gt;", while an equal value is inserted bare.
	/// </summary>
	public string GetNextSkillDesc(int skill_lev = 1)
	{
		var skill_up = GameData.Instance.mSkillUp.Get(skillInfoNo, skill_lev);
		var skill_next = GameData.Instance.mSkillUp.Get(skillInfoNo, skill_lev + 1);

		string msg;
		if (skill_up != null && skill_next != null)
		{
			if (skill_up.p_dmg != skill_next.p_dmg)
			{
				// Only this first Replace reads desc; every later step works on msg, so earlier
				// substitutions are kept.
				msg = desc.Replace("<>P_DMG<>", "<ffff00>" + skill_next.p_dmg + "<->");
			}
			else
			{
				msg = desc.Replace("<>P_DMG<>", skill_next.p_dmg.ToString());
			}

			if (skill_up.h_dmg != skill_next.h_dmg)
				msg = msg.Replace("<>H_DMG<>", "<ffff00>" + skill_next.h_dmg + "<->");
			else
				msg = msg.Replace("<>H_DMG<>", skill_next.h_dmg.ToString());

			// Uses the same numbering as GetSkillDesc: i of 0 fills the markers ending in 1,
			// comparing the current and next arrays at the same index.
			for (var i = 0; i < 3; i++)
			{
				if (skill_up.chance[i] != skill_next.chance[i])
					msg = msg.Replace("<>CHANCE" + (i + 1) + "<>", "<ffff00>" + skill_next.chance[i] + "<->");
				else
					msg = msg.Replace("<>CHANCE" + (i + 1) + "<>", skill_next.chance[i].ToString());

				if (skill_up.rate[i] != skill_next.rate[i])
					msg = msg.Replace("<>RATE" + (i + 1) + "<>", "<ffff00>" + skill_next.rate[i] + "<->");
				else
					msg = msg.Replace("<>RATE" + (i + 1) + "<>", skill_next.rate[i].ToString());

				if (skill_up.value[i] != skill_next.value[i])
					msg = msg.Replace("<>VALUE" + (i + 1) + "<>", "<ffff00>" + skill_next.value[i] + "<->");
				else
					msg = msg.Replace("<>VALUE" + (i + 1) + "<>", skill_next.value[i].ToString());

				if (skill_up.turn[i] != skill_next.turn[i])
					msg = msg.Replace("<>TURN" + (i + 1) + "<>", "<ffff00>" + skill_next.turn[i] + "<->");
				else
					msg = msg.Replace("<>TURN" + (i + 1) + "<>", skill_next.turn[i].ToString());
			}
		}
		else
		{
			msg = desc;
		}

		return msg;
	}

	/// <summary>
	/// True only for the six Melee patterns listed. Any other value, including one that is not an
	/// enum member, falls through to false.
	/// </summary>
	public bool IsMeleeSkill()
	{
		var pattern = (cBattleSkill.ESkillPatternMK2)skill_pattern;
		switch (pattern)
		{
			case cBattleSkill.ESkillPatternMK2.HoldMelee:
			case cBattleSkill.ESkillPatternMK2.FrontMelee:
			case cBattleSkill.ESkillPatternMK2.CloseMelee:
			case cBattleSkill.ESkillPatternMK2.EnemyFrontMelee:
			case cBattleSkill.ESkillPatternMK2.EnemyCenterMelee:
			case cBattleSkill.ESkillPatternMK2.AllieCenterMelee:
				return true;
		}

		return false;
	}

	/// <summary>
	/// Works like IsMeleeSkill, but checks the six Range patterns.
	/// </summary>
	public bool IsRangeSkill()
	{
		var pattern = (cBattleSkill.ESkillPatternMK2)skill_pattern;
		switch (pattern)
		{
			case cBattleSkill.ESkillPatternMK2.HoldRange:
			case cBattleSkill.ESkillPatternMK2.FrontRange:
			case cBattleSkill.ESkillPatternMK2.CloseRange:
			case cBattleSkill.ESkillPatternMK2.EnemyFrontRange:
			case cBattleSkill.ESkillPatternMK2.EnemyCenterRange:
			case cBattleSkill.ESkillPatternMK2.AllieCenterRange:
				return true;
		}

		return false;
	}

	/// <summary>
	/// True only for the six Buff patterns listed; anything else returns false.
	/// </summary>
	public bool IsBuff()
	{
		var pattern = (cBattleSkill.ESkillPatternMK2)skill_pattern;
		switch (pattern)
		{
			case cBattleSkill.ESkillPatternMK2.HoldBuff:
			case cBattleSkill.ESkillPatternMK2.FrontBuff:
			case cBattleSkill.ESkillPatternMK2.CloseBuff:
			case cBattleSkill.ESkillPatternMK2.EnemyFrontBuff:
			case cBattleSkill.ESkillPatternMK2.EnemyCenterBuff:
			case cBattleSkill.ESkillPatternMK2.AllieCenterBuff:
				return true;
		}
		return false;
	}

	/// <summary>
	/// True only for the six Debuff patterns listed; anything else returns false.
	/// </summary>
	public bool IsDebuff()
	{
		var pattern = (cBattleSkill.ESkillPatternMK2)skill_pattern;
		switch (pattern)
		{
			case cBattleSkill.ESkillPatternMK2.HoldDebuff:
			case cBattleSkill.ESkillPatternMK2.FrontDebuff:
			case cBattleSkill.ESkillPatternMK2.CloseDebuff:
			case cBattleSkill.ESkillPatternMK2.EnemyFrontDebuff:
			case cBattleSkill.ESkillPatternMK2.EnemyCenterDebuff:
			case cBattleSkill.ESkillPatternMK2.AllieCenterDebuff:
				return true;
		}
		return false;
	}
}

/*
 * Makes the receiver step in for the hero that sent this additive when that hero is struck by a
 * single-target offensive skill. The method checks, in order: the sender must be the one hit and
 * alive; the receiver must not be stunned, frozen, paralysed, boss-stunned or exiled; the skill
 * must be single-range and not a heal, revive, debuff-cancel or buff; the receiver must be on the
 * opposite side from the sender; and the receiver must not be the attacker. On success the struck
 * hero's DefencedHero is set to the receiver, and the receiver is told it cannot use skills.
 * Remove gives skill use back unless the receiver is blocked from skills for another reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 궁극기 이외의 단일공격스킬 피해시 영구봉인
/// params[0] = 발동확률
/// params[1] = 적중률
/// params[2] = 수치
/// params[3] = 턴
/// </summary>
public class cAdditive354 : cAdditiveDefenceCalc
{
    public cAdditive354()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (target != AdditiveSender)
        {
            return false;
        }

        if (target.IsDead)
        {
            return false;
        }

        // A receiver that is unable to act cannot take over the hit.
        if (AdditiveReceiver.IsStun || AdditiveReceiver.IsFrozen || AdditiveReceiver.IsParalyze || AdditiveReceiver.IsBossStun || AdditiveReceiver.IsExile)
        {
            return false;
        }

        // Supportive skill types never trigger the effect, even when they target a single hero.
        if (skill.AIType == cBattleSkill.EAIType.Heal ||
            skill.AIType == cBattleSkill.EAIType.Revive ||
            skill.AIType == cBattleSkill.EAIType.CancelDebuff ||
            skill.AIType == cBattleSkill.EAIType.Buff)
        {
            return false;
        }

        if (skill.SkillRange != cBattleSkill.ESkillRange.Single)
        {
            return false;
        }

        // The sender and the receiver must be on opposite sides (their IsEnemy flags must differ).
        if (target.IsEnemy == AdditiveReceiver.IsEnemy)
        {
            return false;
        }

        // A receiver attacking the sender itself does not intercept its own hit.
        if (attacker == AdditiveReceiver)
        {
            return false;
        }

        // If any additive listed on the skill has additive_no 219, the effect is skipped. Zero
        // entries and entries missing from the table are passed over.
        DataFormSkill skill_data = skill.GetSkillData();
        if (skill_data != null)
        {
            for (int i = 0; i < skill_data.additive_info_no.Length; i++)
            {
                if (skill_data.additive_info_no[i] == 0)
                {
                    continue;
                }

                DataFormAdditiveInfo additive = GameData.Instance.mAdditiveInfo.Get(skill_data.additive_info_no[i]);
                if (additive == null)
                {
                    continue;
                }

                if (additive.additive_no == 219)
                {
                    return false;
                }
            }
        }

        // DefencedHero is set before the skill-lock notice is sent, so the receiver is already the
        // defender when it is told it cannot use skills.
        target.DefencedHero = AdditiveReceiver;
        AdditiveReceiver.Notify(new cHeroCanUseSkillParam(false));

        return true;
    }

    public override void Remove()
    {
        base.Remove();
        // Skipping the unlock while IsCanNotSkill is set keeps another skill block from being
        // lifted by this removal.
        if (!AdditiveReceiver.IsCanNotSkill)
        {
            AdditiveReceiver.Notify(new cHeroCanUseSkillParam(true));
        }
    }
}

/*
 * Paralysis blocks the receiver's skill use while present. Add turns skills off, and run matches
 * only actions the receiver commands. Remove may drop a cAdditive100 and re-enables skills.
 */
using UnityEngine;

/// <summary>
/// 마비
/// </summary>
public class cAdditive81 : cAdditiveActionBefore
{
    /// <summary>
    /// 추가
    /// </summary>
    public override void Add(params object[] param)
    {
        base.Add(param);
        AdditiveReceiver.Notify(new cHeroCanUseSkillParam(false));
    }

    /// <summary>
    /// 용사 전투액션시작 전
    /// </summary>
    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        // Actions commanded by other heroes return false.
        if (AdditiveReceiver != commander)
            return false;

        return true;
    }

    /// <summary>
    /// 제거
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        // A cAdditive100 is removed only if IsParalyze is false once this removal is done.
        if (!AdditiveReceiver.IsParalyze)
        {
            cAdditive100 onBerserk = AdditiveReceiver.HeroAdditiveManager.GetAdditive<cAdditive100>();
            if (onBerserk != null)
                AdditiveReceiver.HeroAdditiveManager.Remove(onBerserk.AdditiveInfoForm.target_additive_info_no);
        }

        // Skill use returns only when IsCanNotSkill is false, so another blocker keeps skills
        // disabled.
        if (!AdditiveReceiver.IsCanNotSkill)
            AdditiveReceiver.Notify(new cHeroCanUseSkillParam(true));
    }
}

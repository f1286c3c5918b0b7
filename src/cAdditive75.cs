/*
 * Blocks the receiver's skill use while it is present. Add sends a can't-use-skill notice, and run
 * returns true only for actions the receiver itself commands. Remove re-enables skills and may
 * also drop a cAdditive100 from the receiver.
 */
using UnityEngine;

/// <summary>
/// 무력화
/// </summary>
public class cAdditive75 : cAdditiveActionBefore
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
        // Actions commanded by any other hero return false, so this effect only reacts to its own
        // receiver.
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

        // A cAdditive100 is removed by its target_additive_info_no only once the receiver no
        // longer reports IsStun.
        if (!AdditiveReceiver.IsStun)
        {
            cAdditive100 onBerserk = AdditiveReceiver.HeroAdditiveManager.GetAdditive<cAdditive100>();
            if (onBerserk != null)
                AdditiveReceiver.HeroAdditiveManager.Remove(onBerserk.AdditiveInfoForm.target_additive_info_no);
        }

        // Skill use is turned back on only when IsCanNotSkill is false, so another blocking effect
        // keeps skills off.
        if (!AdditiveReceiver.IsCanNotSkill)
            AdditiveReceiver.Notify(new cHeroCanUseSkillParam(true));
    }

}

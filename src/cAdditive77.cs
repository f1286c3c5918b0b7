/*
 * Blocks every skill except the normal attack. Add turns skill use off, and run matches only the
 * receiver's own non-normal-attack skills. Remove turns skill use back on if nothing else blocks
 * it.
 */
using UnityEngine;

/// <summary>
/// 공격사용불가
/// </summary>
public class cAdditive77 : cAdditiveActionBefore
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
        if (AdditiveReceiver != commander)
            return false;

        // Normal attacks return false, so they pass through this block.
        if (skill.IsNormalAttack == true)
            return false;

        return true;
    }

    /// <summary>
    /// 제거
    /// </summary>
    public override void Remove()
    {
        base.Remove();
        // Skills are re-enabled only when no other effect still leaves IsCanNotSkill set.
        if (!AdditiveReceiver.IsCanNotSkill)
            AdditiveReceiver.Notify(new cHeroCanUseSkillParam(true));
    }
}

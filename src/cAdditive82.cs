/*
 * While active, lowers the physical and magic defence rates by about 0.4 and sends a
 * can't-use-skill notice. run matches only the receiver's own actions. Remove adds the same amount
 * back to both rates and re-enables skills unless IsCanNotSkill is still set.
 */
using UnityEngine;

/// <summary>
/// 방어력감소
/// </summary>
public class cAdditive82 : cAdditiveActionBefore
{
    /// <summary>
    /// 방어력 감소 퍼센트
    /// </summary>
    private const float F_DEF_DOWN_RATE = 40f;

    /// <summary>
    /// 추가
    /// </summary>
    public override void Add(params object[] param)
    {
        base.Add(param);

        // The same literal is subtracted here and added in Remove, with no counter. Each stacked
        // instance lowers both rates again, and each removal raises them once.
        float percent = 0.39999998f; 
        AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= percent;
        AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= percent;
        AdditiveReceiver.Notify(new cHeroCanUseSkillParam(false));
    }

    /// <summary>
    /// 용사 전투액션시작 전
    /// </summary>
    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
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

        float percent = 0.39999998f;
        AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += percent;
        AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += percent;
        // Skill use is turned back on only when nothing else still sets IsCanNotSkill.
        if (!AdditiveReceiver.IsCanNotSkill)
            AdditiveReceiver.Notify(new cHeroCanUseSkillParam(true));
    }
}

/*
 * Curse lowers the STR, INT, DEX and DEF rates by 0.3 each while at least one curse is active.
 * status.CurseCount counts curses on the receiver, so the penalty is applied on the first curse
 * and lifted on the last. run only returns true.
 */
using UnityEngine;

/// <summary>
/// 저주(-30% 스탯)
/// </summary>
public class cAdditive79 : cAdditiveActionBefore
{
    /// <summary>
    /// 저주 다운 퍼센트
    /// </summary>
    private const float F_REDUCE_PERCENT = 30f;

    /// <summary>
    /// 추가
    /// </summary>
    public override void Add(params object[] param)
    {
        base.Add(param);

        // Only the first curse, at count 0, applies the drop. Later curses just raise the count,
        // so two curses still give -0.3 rather than -0.6.
        if (AdditiveReceiver.status.CurseCount == 0)
        {
            AdditiveReceiver.status.AdditiveStatus.STR_RATE -= F_REDUCE_PERCENT * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.INT_RATE -= F_REDUCE_PERCENT * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.DEX_RATE -= F_REDUCE_PERCENT * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.DEF_RATE -= F_REDUCE_PERCENT * 0.01f;
        }
        AdditiveReceiver.status.CurseCount++;
    }

    /// <summary>
    /// 용사 전투액션시작 전
    /// </summary>
    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        return true;
    }

    /// <summary>
    /// 제거
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        // The count is decremented before testing for 0. Each Remove must pair with an Add, or the
        // count drifts and the rates stay lowered or are raised too far.
        AdditiveReceiver.status.CurseCount--;
        if (AdditiveReceiver.status.CurseCount == 0)
        {
            AdditiveReceiver.status.AdditiveStatus.STR_RATE += F_REDUCE_PERCENT * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.INT_RATE += F_REDUCE_PERCENT * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.DEX_RATE += F_REDUCE_PERCENT * 0.01f;
            AdditiveReceiver.status.AdditiveStatus.DEF_RATE += F_REDUCE_PERCENT * 0.01f;
        }
    }
}

/*
 * Disease lowers the physical and magic defence rates by about 0.2 while active. On each action
 * the receiver commands, it drains Value percent of the receiver's current HP.
 */
using UnityEngine;

/// <summary>
/// 질병
/// </summary>
public class cAdditive83 : cAdditiveActionBefore
{
    /// <summary>
    /// 추가
    /// </summary>
    public override void Add(params object[] param)
    {
        base.Add(param);

        // Every instance applies its own cut with no counter. Two diseases therefore lower both
        // rates by about 0.4, and each Remove undoes one cut.
        float percent = 0.19999999f;
        AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= percent;
        AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= percent;
    }

    /// <summary>
    /// 용사 전투액션시작 전
    /// </summary>
    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (AdditiveReceiver != commander)
            return false;

        //한방피해량 계산
        int disease = GetDiseaseDamage();
        // The HP change is negative, with the sender recorded as the attacker.
        AdditiveReceiver.status.ChangeHPWithAttacker(AdditiveSender, -disease, true, false, true);

        return true;
    }

    /// <summary>
    /// 제거
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        float percent = 0.19999999f;
        AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += percent;
        AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += percent;
    }

    /// <summary>
    /// 질병 대미지 계산
    /// </summary>
    public int GetDiseaseDamage()
    {
        // For example, HP 500 with Value 10 gives 50. At low HP the truncation can make the damage
        // 0.
        return (int)(AdditiveReceiver.status.HP * Value * 0.01f);
    }
}

using UnityEngine;

/// <summary>
/// 평타 불가
/// </summary>
public class cAdditive76 : cAdditiveActionBefore
{
    /// <summary>
    /// 추가
    /// </summary>
    public override void Add(params object[] param)
    {
        base.Add(param);
    }

    /// <summary>
    /// 용사 전투액션시작 전
    /// </summary>
    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        // Blocks the receiver's own actions only, and only normal attacks; skills still go
        // through.
        if (AdditiveReceiver != commander)
            return false;

        // Any non-normal attack is allowed to proceed.
        if (skill.IsNormalAttack != true)
            return false;
        
        return true;
    }

    /// <summary>
    /// 제거
    /// </summary>
    public override void Remove()
    {
        base.Remove();
    }
}

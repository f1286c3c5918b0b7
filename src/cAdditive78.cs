/*
 * Counts the receiver down to death. On each action the receiver commands, Turn 2 or more deals
 * 30% of current HP, while Turn 1 removes the effect. Removing it kills the receiver unless it is
 * already dead. A debuff clear takes only the base removal and skips the kill.
 */
using UnityEngine;

/// <summary>
/// 빈사
/// </summary>
public class cAdditive78 : cAdditiveActionBefore
{
    /// <summary>
    /// 추가
    /// </summary>
    public override void Add(params object[] param)
    {
        // IsSoonDie is read before base.Add, so it reflects effects applied earlier rather than
        // this one.
        bool soonDieAlready = false;
        if (AdditiveReceiver.IsSoonDie)
            soonDieAlready = true;

        // If the receiver was already dying, the base.Remove right after base.Add cancels this
        // instance, so a second application does not stack.
        base.Add(param);

        // 빈사는 스택으로 계산 안한다
        if (soonDieAlready)
            base.Remove();
    }

    /// <summary>
    /// 용사 전투액션시작 전
    /// </summary>
    protected override bool run(cHeroInfo commander, cBattleSkill skill)
    {
        if (AdditiveReceiver != commander)
            return false;
        
        //턴 초과시
        if (Turn >= 2)
        {
			// Damage uses current HP and truncates: 1000 HP gives 300, and 3 HP gives 0.
			int damage = (int)(AdditiveReceiver.status.HP * 0.3f);
            AdditiveReceiver.DoDamageWithAttacker(AdditiveSender, damage, false, false);
        }
        else if (Turn == 1)
        {
            // Ending at Turn 1 goes through Remove, which is where the receiver is killed.
            Remove();
        }
        
        return true;
    }

    /// <summary>
    /// 피해량 계산함
    /// </summary>
    /// <returns></returns>
    private int GetDamage(cHeroInfo target)
    {
		return (int)(target.status.HP * 0.3f);
    }

    /// <summary>
    /// 제거
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        // While the receiver is exiled, cAdditive219 is removed before the death handling runs.
        if (AdditiveReceiver.IsExile)
            LocalDefine.RemoveAdditive<cAdditive219>(AdditiveReceiver);

        // An already dead receiver skips SetDead and the core death call, so death is not
        // processed twice.
        if (AdditiveReceiver.IsDead)
            return;
        
        AdditiveReceiver.SetDead();
        cBattleCoreBase.Dead(AdditiveSender, AdditiveReceiver, 0);
        
        // Simulated battles stop here, after the death itself, so they create no popup.
        if (GlobalData.Instance.IsSimulateBattle)
            return;
        
        cUIAdditiveUI additiveUI = cUIAdditiveUI.Make();
        additiveUI.SetData(AdditiveReceiver, cDamageInfo.EType.Death);
        additiveUI.Run();
    }

    /// <summary>
    /// 디버프 클리어
    /// </summary>
    public override void RemoveDebuffClear()
    {
        // Only base.Remove runs, so clearing debuffs ends this effect without the kill in Remove.
        base.Remove();
    }
}

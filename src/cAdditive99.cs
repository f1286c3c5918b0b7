using UnityEngine;

/// <summary>
/// 웨이브 시작 시 최대 HP의 n% 회복
/// </summary>
public class cAdditive99 : cAdditiveWaveStart
{
    protected override bool run()
    {
        // Dead heroes get no wave-start heal.
        if(AdditiveReceiver.IsDead == true)
            return false;

        // Value is a percent of max HP; 2000 max HP at Value 10 heals 200.
        int increaseHP = (int)(AdditiveReceiver.status.MAX_HP * Value * 0.01f);
        AdditiveReceiver.status.ChangeHP(increaseHP, true, false, true);
        return true;
    }
}

using System.Collections.Generic;

/// <summary>
/// 저주 소생 효과 감소
/// params[0] = 회복량 감소 비율
/// </summary>
public class cAdditive35 : cAdditiveNone
{
    public cAdditive35()
    {
    }

    /// <summary>
    /// Lowers heal power by Value percent. Remove restores exactly the same amount.
    /// </summary>
    public override void Add(params object[] param)
    {
        base.Add(param);
        AdditiveReceiver.status.AdditiveStatus.HEAL_POWER_RATE -= Value * 0.01f;
    }

    public override void Remove()
    {
        base.Remove();
        AdditiveReceiver.status.AdditiveStatus.HEAL_POWER_RATE += Value * 0.01f;
    }
}

/*
 * Lowers the receiver's hit rate by Value percent while attached and restores it on removal.
 */
using System.Collections.Generic;

/// <summary>
/// 실명
/// params[0] = 실명률
/// </summary>
public class cAdditive34 : cAdditiveNone
{
    public cAdditive34()
    {
    }

    public override void Add(params object[] param)
    {
        base.Add(param);
        // For example, Value 15 subtracts 0.15. Remove adds back the same amount, so Value must
        // not change in between.
        AdditiveReceiver.status.AdditiveStatus.HIT_RATE -= Value * 0.01f;
    }

    public override void Remove()
    {
        base.Remove();
        AdditiveReceiver.status.AdditiveStatus.HIT_RATE += Value * 0.01f;
    }
}

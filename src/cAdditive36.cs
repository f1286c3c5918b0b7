/*
 * Lowers the receiver's SP_SPEED_RATE by Value percent while attached and restores the same amount
 * on removal.
 */
using System.Collections.Generic;


/// <summary>
/// 자신 아군 행동・스킬발동간격 감소
/// params[0] = 발동간격 상승 비율
/// </summary>
public class cAdditive36 : cAdditiveNone
{
    public cAdditive36()
    {
    }

    public override void Add(params object[] param)
    {
        base.Add(param);
        // For example, Value 20 gives 0.2. Remove adds that back, so Value must be the same at
        // both calls.
        float up = Value * 0.01f;
        AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE -= up;
    }

    public override void Remove()
    {
        base.Remove();
        float up = Value * 0.01f;
        AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE += up;
    }
}

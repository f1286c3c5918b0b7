/*
 * While the additive is held, lowers the receiver's MAGIC_DEF_RATE by Value percent, and Remove
 * adds the same amount back. For example, Value 20 subtracts 0.2.
 */
using System.Collections.Generic;

public class cAdditive26 : cAdditiveNone
{
    #region FUNCTION
    public cAdditive26()
    {
    }

    public override void Add(params object[] param)
    {
        base.Add(param);

        float damage_rate = this.Value * 0.01f;
        this.AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= damage_rate;
    }

    public override void Remove()
    {
        base.Remove();

        float damage_rate = this.Value * 0.01f;
        this.AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += damage_rate;
    }

    #endregion
}

/*
 * While the additive is held, lowers the receiver's PHYSICS_DEF_RATE and MAGIC_DEF_RATE by Value
 * percent, and Remove gives the same amount back.
 */
using System.Collections.Generic;

public class cAdditive24 : cAdditiveNone
{
    #region FUNCTION
    public cAdditive24()
    {
    }

    public override void Add(params object[] param)
    {
        base.Add(param);

        // Value 30 gives 0.3. Remove recomputes from Value, so Value must not change in between.
        float damage_rate = this.Value * 0.01f;
        this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= damage_rate;
        this.AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= damage_rate;
    }

    public override void Remove()
    {
        base.Remove();

        float damage_rate = this.Value * 0.01f;
        this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += damage_rate;
        this.AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += damage_rate;
    }

    #endregion
}

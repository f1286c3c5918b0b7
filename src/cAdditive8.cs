/*
 * Raises MAGIC_DEF_RATE by Value percent while active. For example, Value 25 adds 0.25 on Add, and
 * Remove subtracts the same amount.
 */
using UnityEngine;

public class cAdditive8 : cAdditiveNone
{
    public override void Add(params object[] param)
    {
        base.Add(param);

        // JSON으로 조정
        float percent = Value*0.01f;
        AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += percent;
    }

    public override void Remove()
    {
        base.Remove();

        // JSON으로 조정
        float percent = Value*0.01f;
        // Value must be the same as in Add, or the rate will not return to where it started.
        AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= percent;
    }
}

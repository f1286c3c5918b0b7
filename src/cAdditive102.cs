/*
 * Once base.Add has run, removes cAdditive74 effects from the receiver through
 * LocalDefine.RemoveAdditive. Remove does nothing beyond the base.
 */
using System.Collections.Generic;

public class cAdditive102 : cAdditiveNone
{
    public override void Add(params object[] param)
    {
        IsAdd = false;		// 他の追加効果を消したので追加自体をしない
        base.Add(param);

        LocalDefine.RemoveAdditive<cAdditive74>(AdditiveReceiver);
    }

    public override void Remove()
    {
        base.Remove();
    }
}

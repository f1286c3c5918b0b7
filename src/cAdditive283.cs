/*
 * Adds Value to the receiver's COUNTER only while the receiver IsTired. Add runs the check at
 * once. Each later HP-change check adds the bonus when the state appears and takes it off when the
 * state ends, and Remove takes it off if it is still applied.
 */
using System.Collections.Generic;

public class cAdditive283 : cAdditiveHpChange
{
    /// <summary>
    /// True exactly while Value is added to COUNTER, so it is never added twice or taken off
    /// without having been added.
    /// </summary>
    bool mIsActive;

    #region FUNCTION
    public cAdditive283()
    {
    }

    public override void Add(params object[] param)
    {
        base.Add(param);
        run(AdditiveReceiver);
    }

    public override void Remove()
    {
        base.Remove();

        // 発動していたら戻す
        if (mIsActive)
        {
            AdditiveReceiver.status.AdditiveStatus.COUNTER -= Value;
            mIsActive = false;
        }
    }

    protected override bool run(cHeroInfo target)
    {
        // 対象が判定対象では無い
        if (AdditiveReceiver != target)
        {
            return false;
        }

        // 状態が違う
        if (AdditiveReceiver.IsTired && !mIsActive)
        {
            AdditiveReceiver.status.AdditiveStatus.COUNTER += Value;
            mIsActive = true;
            return true;
        }
        else if (!AdditiveReceiver.IsTired && mIsActive)
        {
            AdditiveReceiver.status.AdditiveStatus.COUNTER -= Value;
            mIsActive = false;
        }

        // Only turning the bonus on returns true. Turning it off or making no change returns
        // false.
        return false;
    }

    #endregion
}

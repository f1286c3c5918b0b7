
/// <summary>
/// Sets IgnoreAdditive on any additive numbered 21, 22 or 23 that is being added to the receiver.
/// Other numbers and other heroes are left alone.
/// </summary>
public class cAdditive264 : cAdditiveAdditiveAdd
{
    #region FUNCTION
    public cAdditive264()
    {
    }

    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // 対象が違う
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // 状態異常では無い
        if (additive.AdditiveNo != 21 && additive.AdditiveNo != 22 && additive.AdditiveNo != 23)
        {
            return false;
        }

        additive.IgnoreAdditive = true;
        return true;
    }

    #endregion
}

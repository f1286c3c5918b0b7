
/// <summary>
/// Sets IgnoreAdditive on any additive numbered 24, 25 or 26 that is being added to the receiver.
/// Other numbers and other heroes are left alone.
/// </summary>
public class cAdditive265 : cAdditiveAdditiveAdd
{
    #region FUNCTION
    public cAdditive265()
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
        if (additive.AdditiveNo != 24 && additive.AdditiveNo != 25 && additive.AdditiveNo != 26)
        {
            return false;
        }

        additive.IgnoreAdditive = true;
        return true;
    }

    #endregion
}


/// <summary>
/// Sets IgnoreAdditive on any additive numbered 83 that is being added to the receiver. Other
/// numbers and other heroes are left alone.
/// </summary>
public class cAdditive242 : cAdditiveAdditiveAdd
{
    #region FUNCTION
    public cAdditive242()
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
        if (additive.AdditiveNo != 83)
        {
            return false;
        }

        additive.IgnoreAdditive = true;
        return true;
    }

    #endregion
}

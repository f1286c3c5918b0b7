
/// <summary>
/// Sets IgnoreAdditive on any additive numbered 35 that is being added to the receiver. Other
/// numbers and other heroes are left alone.
/// </summary>
public class cAdditive269 : cAdditiveAdditiveAdd
{
    #region FUNCTION
    public cAdditive269()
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
        if (additive.AdditiveNo != 35)
        {
            return false;
        }

        additive.IgnoreAdditive = true;
        return true;
    }

    #endregion
}

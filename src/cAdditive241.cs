
/// <summary>
/// Sets IgnoreAdditive on any additive numbered 78 or 299 that is being added to the receiver.
/// Other numbers and other heroes are left alone.
/// </summary>
public class cAdditive241 : cAdditiveAdditiveAdd
{
    #region FUNCTION
    public cAdditive241()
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
        if(additive.AdditiveNo != 78 && additive.AdditiveNo != 299)
        {
            return false;
        }

        additive.IgnoreAdditive = true;
        return true;
    }

    #endregion
}

/// <summary>
/// 피격시 단일스킬 봉인 트리거
/// </summary>
public class cAdditive355 : cAdditiveAdditiveAdd
{
    public cAdditive355()
    {
    }

    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Only additives added to this additive's own receiver are checked.
        if (AdditiveReceiver != hero)
        { 
            return false;
        }

        // An incoming additive numbered 354 is flagged IgnoreAdditive and true is returned. Every
        // other number returns false.
        if (additive.AdditiveNo == 354)
        {
            additive.IgnoreAdditive = true;
            return true;
        }

        return false;
    }
}

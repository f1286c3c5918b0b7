/// <summary>
/// 실신。맹독。도발 발동 효과 무시
/// </summary>
public class cAdditive341 : cAdditiveAdditiveAdd
{
    public cAdditive341()
    {
    }

    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Additives aimed at other heroes are not considered.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // A number found in this list flags the incoming additive with IgnoreAdditive and returns
        // true. A number that is not listed returns false and leaves the additive unchanged.
        int[] pull_out_additive = new int[] { 75, 81, 82 };
        for (int i = 0; i < pull_out_additive.Length; i++)
        {
            if (additive.AdditiveNo == pull_out_additive[i])
            {
                additive.IgnoreAdditive = true;
                return true;
            }
        }

        return false;
    }
}

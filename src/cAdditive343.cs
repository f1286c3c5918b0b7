/// <summary>
/// 화상。동상。능묵 발동 효과 무시
/// </summary>
public class cAdditive343 : cAdditiveAdditiveAdd
{
    public cAdditive343()
    {
    }

    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Additives added to other heroes are not considered.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // An incoming additive numbered as one of these is flagged IgnoreAdditive and true is
        // returned. Otherwise false is returned and the additive is left as it was.
        int[] pull_out_additive = new int[] { 73, 74, 83 };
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

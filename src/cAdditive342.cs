/// <summary>
/// 혼란。매료。공포 발동 효과 무시
/// </summary>
public class cAdditive342 : cAdditiveAdditiveAdd
{
    public cAdditive342()
    {
    }

    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Only additives added to this additive's own receiver are checked.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // A match against these numbers sets IgnoreAdditive on the incoming additive and returns
        // true. Every other number returns false without modification.
        int[] pull_out_additive = new int[] { 76, 77, 79 };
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

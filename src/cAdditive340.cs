/// <summary>
/// 속박。동결。수면。석화 발동 효과 무시
/// </summary>
public class cAdditive340 : cAdditiveAdditiveAdd
{
    public cAdditive340()
    {
    }

    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Only additives added to this additive's own receiver are checked.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // If the incoming additive's number is one of these, it is flagged IgnoreAdditive and the
        // method returns true. Any other number returns false.
        int[] pull_out_additive = new int[] { 24, 25, 26, 78 };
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

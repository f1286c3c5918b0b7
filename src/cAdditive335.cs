/// <summary>
/// 혼란。매료 트리거
/// </summary>
public class cAdditive335 : cAdditiveAdditiveAdd
{
    public cAdditive335()
    {
    }


    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Only additives being added to this additive's own receiver are checked.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // A number found in this list flags the incoming additive with IgnoreAdditive and returns
        // true. Anything else returns false without changing it.
        int[] poison_addtive = new int[] { 76, 77 };
        for (int i = 0; i < poison_addtive.Length; i++)
        {
            if (additive.AdditiveNo == poison_addtive[i])
            {
                additive.IgnoreAdditive = true;
                return true;
            }
        }

        return false;
    }
}

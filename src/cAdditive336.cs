/// <summary>
/// 속박。화상 트리거
/// </summary>
public class cAdditive336 : cAdditiveAdditiveAdd
{
    public cAdditive336()
    {
    }


    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Additives aimed at other heroes are not considered.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // If the incoming additive's number matches an entry here, it is flagged IgnoreAdditive
        // and the method returns true. Otherwise it returns false.
        int[] poison_addtive = new int[] { 73, 74 };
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

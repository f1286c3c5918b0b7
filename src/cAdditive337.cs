/// <summary>
/// 실명。능묵 트리거
/// </summary>
public class cAdditive337 : cAdditiveAdditiveAdd
{
    public cAdditive337()
    {
    }


    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Only additives added to this additive's own receiver are checked.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // A matching number flags the incoming additive with IgnoreAdditive and returns true. A
        // number not in the list returns false and leaves it unchanged.
        int[] poison_addtive = new int[] { 80, 83 };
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

/// <summary>
/// 마비。맹독 트리거
/// </summary>
public class cAdditive334 : cAdditiveAdditiveAdd
{
    public cAdditive334()
    {
    }


    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Additives added to any other hero are not considered.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // If the new additive's number is in this list, it is flagged IgnoreAdditive and true is
        // returned. Any other number returns false and leaves the additive untouched.
        int[] poison_addtive = new int[] { 75, 81 };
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

/// <summary>
/// 마비。맹독。혼란。매료 트리거
/// </summary>
public class cAdditive339 : cAdditiveAdditiveAdd
{
    public cAdditive339()
    {
    }

    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Additives added to any hero other than this additive's receiver are not considered.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // The four listed numbers are matched against the incoming additive. A hit sets
        // IgnoreAdditive and returns true, and a miss returns false.
        int[] poison_addtive = new int[] { 21, 22, 23, 80 };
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

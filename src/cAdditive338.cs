/// <summary>
/// 침묵。공포 트리거
/// </summary>
public class cAdditive338 : cAdditiveAdditiveAdd
{
    public cAdditive338()
    {
    }


    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        // Additives added to other heroes are not considered.
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        // An incoming additive whose number appears here is flagged IgnoreAdditive and true is
        // returned. Every other number returns false with no change.
        int[] poison_addtive = new int[] { 78, 79 };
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

/// <summary>
/// Returns true for every additive added to its own receiver, without marking it ignored.
/// </summary>
public class cAdditive333 : cAdditiveAdditiveAdd
{
    public cAdditive333()
    {
    }

    protected override bool run(cHeroInfo hero, cAdditiveBase additive)
    {
        if (AdditiveReceiver != hero)
        {
            return false;
        }

        return true;
    }
}

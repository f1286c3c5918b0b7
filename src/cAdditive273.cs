
/// <summary>
/// When its wave-start trigger runs, builds the additive named by target_additive_info_no from game
/// data and adds it to the receiver, with no source hero.
/// </summary>
public class cAdditive273 : cAdditiveWaveStart
{
    #region FUNCTION
    public cAdditive273()
    {
    }

    protected override bool run()
    {
        DataFormAdditiveInfo df = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
        AdditiveReceiver.Core.AdditiveManager.Add(AdditiveReceiver, cAdditiveFactory.GetAdditive(df.additive_info_no, df.chance, df.rate, df.value, df.turn, null, AdditiveReceiver, true, AdditiveLevel));

        return true;
    }

    #endregion
}

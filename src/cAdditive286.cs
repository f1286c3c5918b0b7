
public class cAdditive286 : cAdditiveWaveStart
{
    #region FUNCTION
    public cAdditive286()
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

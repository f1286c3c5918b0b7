
/// <summary>
/// When its wave-start trigger runs, builds the additive named by target_additive_info_no and adds
/// it to the receiver, with no source hero. It returns false when no such record exists.
/// </summary>
public class cAdditive275 : cAdditiveWaveStart
{
    #region FUNCTION
    public cAdditive275()
    {
    }

    protected override bool run()
    {
        DataFormAdditiveInfo df = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
        if (df == null)
        {
            return false;
        }

        AdditiveReceiver.Core.AdditiveManager.Add(AdditiveReceiver, cAdditiveFactory.GetAdditive(df.additive_info_no, df.chance, df.rate, df.value, df.turn, null, AdditiveReceiver, true, AdditiveLevel));

        return true;
    }

    #endregion
}

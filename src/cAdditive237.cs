
/// <summary>
/// On a death event, when a hero on the receiver's own side other than the receiver has died,
/// builds the additive named by AdditiveInfoForm.target_additive_info_no from game data and adds it
/// to the receiver.
/// </summary>
public class cAdditive237 : cAdditiveDead
{
    #region FUNCTION
    public cAdditive237()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, int dead_index)
    {
        // 自分が対象外
        if (AdditiveReceiver == target)
        {
            return false;
        }

        // 対象死亡している
        if (!target.IsDead)
        {
            return false;
        }

        // 味方で無い
        if (AdditiveReceiver.IsEnemy != target.IsEnemy)
        {
            return false;
        }

        DataFormAdditiveInfo df = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
        // The receiver gets the new additive itself, with null in the slot where other triggers
        // pass a source hero.
        AdditiveReceiver.Core.AdditiveManager.Add(AdditiveReceiver, cAdditiveFactory.GetAdditive(df.additive_info_no, df.chance, df.rate, df.value, df.turn, null, AdditiveReceiver, true, AdditiveLevel));

        return true;
    }

    #endregion
}

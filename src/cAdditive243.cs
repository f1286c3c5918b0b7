
/// <summary>
/// On a death event for the receiver itself, builds the additive named by target_additive_info_no
/// and adds it to the attacker, passing the dead receiver in as the source.
/// </summary>
public class cAdditive243 : cAdditiveDead
{
    #region FUNCTION
    public cAdditive243()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, int dead_index)
    {
        // 対象が違う
        if (AdditiveReceiver != target)
        {
            return false;
        }

        // 死亡していない
        if (!target.IsDead)
        {
            return false;
        }

        // A death with no attacker still returns true, but nothing is added.
        if (attacker == null)
        {
            return true;
        }

        DataFormAdditiveInfo df = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
        attacker.Core.AdditiveManager.Add(attacker, cAdditiveFactory.GetAdditive(df.additive_info_no, df.chance, df.rate, df.value, df.turn, target, attacker, true, AdditiveLevel));

        return true;
    }

    #endregion
}

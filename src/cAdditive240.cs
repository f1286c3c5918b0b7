
/// <summary>
/// After an attack, if the receiver made it and it was a normal attack, builds the additive named
/// by target_additive_info_no and adds it to the attacked hero.
/// </summary>
public class cAdditive240 : cAdditiveAttackAfter
{
    #region FUNCTION
    public cAdditive240()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        // 自分が攻撃者では無い
        if (AdditiveReceiver != attacker)
        {
            return false;
        }

        // 通常攻撃では無い
        if (!skill.IsNormalAttack)
        {
            return false;
        }
        DataFormAdditiveInfo df = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
        // The target, not the receiver, gets the new additive, and no source hero is given.
        target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(df.additive_info_no, df.chance, df.rate, df.value, df.turn, null, target, true, AdditiveLevel));

        return true;
    }

    #endregion
}

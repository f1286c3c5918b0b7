
/// <summary>
/// In its damage-calculation-before check, when the receiver attacks a hero of the other side that
/// IsParalyze, builds the additive named by target_additive_info_no and adds it to that target,
/// passing the attacker in.
/// </summary>
public class cAdditive258 : cAdditiveDamageCalcBefore
{
    #region FUNCTION
    public cAdditive258()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        // 自分が攻撃者では無い
        if (AdditiveReceiver != attacker)
        {
            return false;
        }

        // 敵味方が同じ
        if (AdditiveReceiver.IsEnemy == target.IsEnemy)
        {
            return false;
        }

        if (target.IsParalyze)
        {
            DataFormAdditiveInfo df = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
            target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(df.additive_info_no, df.chance, df.rate, df.value, df.turn, attacker, target, true, AdditiveLevel));

            return true;
        }

        // A target without the state makes the check return false, and nothing is added.
        return false;
    }

    #endregion
}

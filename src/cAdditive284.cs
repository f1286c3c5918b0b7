
/// <summary>
/// When the receiver lands a normal attack for positive damage and is still alive, heals it by
/// Value percent of that damage. If a battle view exists, the heal is also shown there for the
/// attacker.
/// </summary>
public class cAdditive284 : cAdditiveDamaged
{
    #region FUNCTION
    public cAdditive284()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, long damage)
    {
        // 自分が攻撃者では無い
        if (AdditiveReceiver != attacker)
        {
            return false;
        }

        // 攻撃種別が通常攻撃では無い
        if (!skill.IsNormalAttack)
        {
            return false;
        }

        // ダメージを与えていない
        if (damage <= 0)
        {
            return false;
        }

        if (AdditiveReceiver.IsDead)
        {
            return false;
        }

        // Damage 500 with Value 10 heals 50, with the fraction cut off by the long cast.
        long heal = (long)(damage * Value * 0.01f);
        AdditiveReceiver.status.ChangeHP(heal);
        cBattleView battle_view = cBattleView.ViewInstance;
        if (battle_view != null)
        {
            battle_view.AddAbsorbeHeal(attacker, heal);
        }

        return true;
    }

    #endregion
}

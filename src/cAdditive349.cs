/// <summary>
/// 적에게 가하는 평타 명중시 공포or광포
/// params[0] = 확률
/// params[1] = 적중률
/// params[2] = 수치
/// params[3] = 턴
/// </summary>
public class cAdditive349 : cAdditiveAttackAfter
{
    public cAdditive349()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        // The additive fires only when its own receiver is the attacker.
        if (AdditiveReceiver != attacker)
        {
            return false;
        }

        // Skills other than a normal attack are ignored.
        if (!skill.IsNormalAttack)
        {
            return false;
        }

        int additive_info_no = 88;
        // A roll from cBattleRandom.AdditiveRange between 0 and 100 chooses the effect. A roll
        // below 50 switches from table entry 88 to entry 96.
        int Rand = cBattleRandom.AdditiveRange(this, 0, 100);
        if (Rand < 50)
        {
            additive_info_no = 96;
        }

        // Value and turn come from the chosen table entry, while Chance, Rate and AdditiveLevel
        // come from this additive.
        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(additive_info_no);
        target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(info.additive_info_no, Chance, Rate, info.value, info.turn, attacker, target, true, AdditiveLevel), null);

        return true;
    }
}

/// <summary>
/// 도발 or 광포
/// params[0] = 효과 확률
/// params[1] = 적중률
/// params[2] = 훔칠 회피율
/// params[3] = 턴
/// </summary>
public class cAdditive352 : cAdditiveAttackAfter
{
    public cAdditive352()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        // Only attacks made by this additive's receiver are handled.
        if (AdditiveReceiver != attacker)
        {
            return false;
        }

        // Anything other than a normal attack is ignored.
        if (!skill.IsNormalAttack)
        {
            return false;
        }

        int additive_info_no = 47;
        // The roll from cBattleRandom.AdditiveRange between 0 and 100 picks the effect. A roll
        // below 50 uses table entry 89, otherwise entry 47.
        int Rand = cBattleRandom.AdditiveRange(this, 0, 100);
        if (Rand < 50)
        {
            additive_info_no = 89;
        }
        // Value and turn come from the table entry, while Chance, Rate and AdditiveLevel come from
        // this additive.
        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(additive_info_no);
        target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(info.additive_info_no, Chance, Rate, info.value, info.turn, attacker, target, true, AdditiveLevel), null);
        return true;
    }
}

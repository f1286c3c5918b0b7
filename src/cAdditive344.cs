/// <summary>
/// 적에게 가하는 평타 명중시 공포
/// params[0] = 확률
/// params[1] = 적중률
/// params[2] = 수치
/// params[3] = 턴
/// </summary>
public class cAdditive344 : cAdditiveAttackAfter
{
    public cAdditive344()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        if (AdditiveReceiver != attacker)
        {
            return false;
        }

        if (!skill.IsNormalAttack)
        {
            return false;
        }

        // Only the receiver's own normal attacks apply info 78 to the target. Chance and Rate come
        // from this effect; value and turn come from the table.
        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(78);
        target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(info.additive_info_no, Chance, Rate, info.value, info.turn, attacker, target, true, AdditiveLevel), null);

        return true;
    }
}

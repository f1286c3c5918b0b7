/// <summary>
/// 적에게 가하는 평타 명중시 화상
/// params[0] = 확률
/// params[1] = 적중률
/// params[2] = 수치
/// params[3] = 턴
/// </summary>
public class cAdditive347 : cAdditiveAttackAfter
{
    public cAdditive347()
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

        // Only the receiver's own normal attacks apply info 89 to the target. Chance and Rate come
        // from this effect; value and turn come from the table.
        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(89);
        target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(info.additive_info_no, Chance, Rate, info.value, info.turn, attacker, target, true, AdditiveLevel), null);

        return true;
    }
}

/// <summary>
/// 적에게 가하는 평타 명중시 동결
/// params[0] = 확률
/// params[1] = 적중률
/// params[2] = 수치
/// params[3] = 턴
/// </summary>
public class cAdditive345 : cAdditiveAttackAfter
{
    public cAdditive345()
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

        // Only the receiver's own normal attacks apply info 96 to the target. Chance and Rate come
        // from this effect; value and turn come from the table.
        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(96);
        target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(info.additive_info_no, Chance, Rate, info.value, info.turn, attacker, target, true, AdditiveLevel), null);

        return true;
    }
}

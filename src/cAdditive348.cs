/*
 * After its receiver lands a normal attack, this checks whether the struck target has at least one
 * other living teammate. If none exists, the attempt counts as resisted: outside simulated battles
 * a resist popup is shown over the target, and nothing is applied. If a teammate does exist, the
 * additive described by table entry 669 is added to the struck target. That entry takes this
 * additive's Chance and Rate along with the table's own value and turn.
 */
using System.Collections.Generic;

/// <summary>
/// 대상에게 평상시 공격 명중시
/// 다른 무작위 대상의 공격력 5% 감소
/// params[0] = 확률(+Rate)
/// params[1] = 적중률(+Rate)
/// params[2] = 수치(+Rate)
/// params[3] = 턴(+Rate)
/// </summary>
public class cAdditive348 : cAdditiveAttackAfter
{
    public cAdditive348()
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

        int other_alive_count = 0;

        // 적중 대상 제외, 다른 대상이 존재하는지 위해 갯수를 셋다
        if (Controller != null)
        {
            // The team to scan is the one the target belongs to, picked by the target's IsEnemy
            // flag.
            List<cHeroInfo> target_list = target.IsEnemy ? Controller.Core.EnemyTeam.GetHeroList() : Controller.Core.UserTeam.GetHeroList();
            for (int i = 0; i < target_list.Count; ++i)
            {
                cHeroInfo hero = target_list[i];
                if (hero == null)
                    continue;
                // The target is skipped by comparing hero_no, not by reference, so any hero
                // sharing its hero_no is also left out of the count.
                if (hero.hero_no == target.hero_no)
                    continue;
                if (hero.IsDead == true)
                    continue;

                ++other_alive_count;
            }
        }

        // With a null Controller the count stays 0, so the effect fails here as a resist.
        if (other_alive_count < 1)
        {
            if (!GlobalData.Instance.IsSimulateBattle)
            {
                cUIAdditiveUI ui = cUIAdditiveUI.Make();
                ui.SetData(target, cDamageInfo.EType.Resist);
                ui.Run();
            }

            return false;
        }

        // The table entry supplies value and turn, while Chance, Rate and AdditiveLevel come from
        // this additive.
        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(669);
        target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(info.additive_info_no, Chance, Rate, info.value, info.turn, attacker, target, true, AdditiveLevel));

        return true;
    }
}

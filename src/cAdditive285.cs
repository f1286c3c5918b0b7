/*
 * On a death event for the receiver itself, builds the additive named by target_additive_info_no
 * and adds a separate instance to each other living hero of its team, with no source hero.
 */
using System.Collections.Generic;

public class cAdditive285 : cAdditiveDead
{
    #region FUNCTION
    public cAdditive285()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, int dead_index)
    {
        // 自分が対象外
        if (AdditiveReceiver != target)
        {
            return false;
        }
        if (!target.IsDead)
        {
            return false;
        }

        // 生存している味方に効果を付与
        cTeamInfo team = target.Team;
        List<cHeroInfo> ally = team.GetHeroListWithAlive();

        for(int i=0; i<ally.Count; i++)
        {
            // The comparison is by reference, so the receiver is passed over and only its
            // teammates get the additive.
            if (ally[i] == target)
            {
                continue;
            }

            // The record is fetched again in each loop pass, so each ally gets its own
            // factory-built instance.
            DataFormAdditiveInfo df = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
            ally[i].Core.AdditiveManager.Add(ally[i], cAdditiveFactory.GetAdditive(df.additive_info_no, df.chance, df.rate, df.value, df.turn, null, ally[i], true, AdditiveLevel));
        }

        return true;
    }

    #endregion
}

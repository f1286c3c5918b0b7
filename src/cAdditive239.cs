/*
 * On a death event, when another hero on the receiver's side has died, raises by Value the AGGRO
 * entry at the receiver's grid cell on every hero of the opposing team. Null slots and heroes on
 * the receiver's own side are skipped.
 */
using System.Collections.Generic;

public class cAdditive239 : cAdditiveDead
{
    #region FUNCTION
    public cAdditive239()
    {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, int dead_index)
    {
        // 自分が対象外
        if (AdditiveReceiver == target)
        {
            return false;
        }

        // 対象死亡している
        if (!target.IsDead)
        {
            return false;
        }

        // 味方で無い
        if (AdditiveReceiver.IsEnemy != target.IsEnemy)
        {
            return false;
        }

        // 敵の位置
        cTeamInfo team = (AdditiveReceiver.IsEnemy) ? AdditiveReceiver.Core.UserTeam : AdditiveReceiver.Core.EnemyTeam;
        List<cHeroInfo> enemy = team.GetHeroList();

        for(int i=0; i<enemy.Count; i++)
        {
            if (enemy[i] == null)
            {
                continue;
            }

            if (enemy[i].IsEnemy == AdditiveReceiver.IsEnemy)
            {
                continue;
            }

            // With Value 20, each opponent's entry for the receiver's x, y cell grows by 20.
            enemy[i].status.AdditiveStatus.AGGRO[AdditiveReceiver.position.x, AdditiveReceiver.position.y] += Value;            
        }
        
        return true;
    }

    #endregion
}

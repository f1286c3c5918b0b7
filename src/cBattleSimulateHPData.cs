/*
 * Snapshot of hero HP per slot for both sides, queued through cBattleSimulateHPManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class cBattleSimulateHPData
{
    private Dictionary<Point2D, int> dicUserHeroHp = new Dictionary<Point2D, int>();
    private Dictionary<Point2D, int> dicEnemyHeroHp = new Dictionary<Point2D, int>();

    public Dictionary<Point2D, int> DicUserHeroHP { get { return dicUserHeroHp; } }
    public Dictionary<Point2D, int> DicEnemyHeroHp { get { return dicEnemyHeroHp; } }

    public void AddUserHp(Point2D userHeroPos, int hp)
    {
        // Dictionary.Add throws on a duplicate position; the same holds for AddEnemyHp.
        dicUserHeroHp.Add(userHeroPos, hp);
    }

    public void AddEnemyHp(Point2D enemyHeroPos, int hp)
    {
        dicEnemyHeroHp.Add(enemyHeroPos, hp);
    }

    public int GetUserHp(Point2D userHeroPos)
    {
        // The indexer throws KeyNotFoundException for a slot that was never added.
        return dicUserHeroHp[userHeroPos];
    }

    public int GetEnemyHp(Point2D enemyHeroPos)
    {
        return dicEnemyHeroHp[enemyHeroPos];
    }

}

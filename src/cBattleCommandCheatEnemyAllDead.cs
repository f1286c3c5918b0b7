/*
 * Kills every enemy hero at once: each hero is marked dead, and any hero with an on-screen actor
 * plays its death at once. The user team's overkill damage is then raised, OnFinished fires, and
 * the coroutine yields once.
 */
using System.Collections;

public class cBattleCommandCheatEnemyAllDead : cBattleCommandCheatBase
{
    public cBattleCommandCheatEnemyAllDead(cBattleCoreBase core) : base(core)
    {
    }

    public override IEnumerator Run()
    {
        SetDead();

        mCore.UserTeam.OverkillDamage += 9999999;

        if (OnFinished != null)
        {
            OnFinished();
        }

        yield return 0;
    }

    private void SetDead()
    {
        var heroes = mCore.EnemyTeam.GetHeroList();

        for (int iLoop = 0; iLoop < heroes.Count; iLoop++)
        {
            heroes[iLoop].SetDead();

            var actor = cActorManager.Instance.GetActor(heroes[iLoop]);
            if (actor != null)
            {
                actor.Die(true, true, 0.0f);
            }
        }
    }
}

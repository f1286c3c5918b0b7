/*
 * Passes each hero of a balance-test team to its hero slot widget and marks which one is the
 * leader.
 */
using UnityEngine;

public class cBalanceTestTeamUI : MonoBehaviour {

    public cBalanceTestLobby Lobby;

    public cBalanceTestHeroUI[] Heros;

    private cBalanceTestLobby.cBalanceTestTeam mTeam;
    
    void Start()
    {

    }

    void Update ()
    {

    }

    public void Init(cBalanceTestLobby.cBalanceTestTeam team)
    {
        mTeam = team;

        // HeroList needs at least Heros.Length entries, and the leader flag is false when no
        // leader is set.
        for (int i = 0; i < Heros.Length; i++)
        {
            Heros[i].Init(mTeam.HeroList[i], mTeam.LeaderHero != null && mTeam.HeroList[i] == mTeam.LeaderHero);
        }
    }
}

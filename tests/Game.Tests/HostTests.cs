using System.Linq;
using UnityEngine;
using Xunit;

// The account of the host's tests: five heroes, which register places in its teams.
public class HostFixture : LobbyFixture
{
    protected override void Give(GameServer.Account account)
    {
        for (int i = 0; i < 5; i++)
            account.Heroes.Add(new GameServer.Account.Hero { No = 7001 + i, InfoNo = 1001 + i });
    }
}

// The host's part every job needs: a player's typed taps on the front screen, the team lobbies, from the Lobby.
public class HostTests : IClassFixture<HostFixture>
{
    readonly HostFixture mGame;

    public HostTests(HostFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    [Fact]
    public void TypedTapsOpenTheOptionsAndLookShowsThem()
    {
        Assert.Null(Taps.Line("tap doOption"));
        mGame.WaitFor<cGameOption>();
        Assert.Contains("cGameOption", Taps.Look());
        Assert.Equal("no screen has the handler doNothingSuch", Taps.Line("tap doNothingSuch"));
    }

    [Fact]
    public void TheStageTeamLobbyShowsThePartyAndSavesItsChangeOnTheWayBack()
    {
        // The world map's stage button (cBattleField.GoBattleWithData) opens the stage's team lobby on the first mission team.
        cBattleField.stGotoBattleWithData(GameData.Instance.mStages.GetStage(10101), false);
        cMissionLobby lobby = mGame.WaitFor<cMissionLobby>();
        mGame.Frames(30);
        Assert.Equal(new[] { 7001, 7002, 7003, 7004, 7005 }, lobby.mTeamUI.HeroItems.Select(h => h.Hero.hero_no));

        mGame.Tap("OnRemoveAllButton");
        mGame.Tap("doBack");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.LOBBY));
        int team = cPlacementGroupManager.GROUP_1;
        Assert.Equal(new[] { 7001 }, cPlacementGroupManager.Instance.getGroupInfo(team).mHeroNos.Where(n => n > 0));
        lock (mGame.Server.Game)
        {
            Assert.Equal(new[] { 7001 }, mGame.Account.Parties.Where(p => p.SortNo == team).Select(p => p.HeroNo));
            Assert.Equal(5, mGame.Account.Parties.Count(p => p.SortNo == cPlacementGroupManager.GROUP_2));
        }
    }
}

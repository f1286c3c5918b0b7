using System.Linq;
using UnityEngine;
using Xunit;

// The host's part every job needs: a player's typed taps on the front screen, from the Lobby.
public class HostTests : IClassFixture<LobbyFixture>
{
    readonly LobbyFixture mGame;

    public HostTests(LobbyFixture game)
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
}

using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class NewLandFixture : LobbyFixture
{
    protected override void Give(GameServer.Account a)
    {
        a.LordLevel = 30;
    }
}

public class NewLandTests : IClassFixture<NewLandFixture>
{
    readonly NewLandFixture mGame;
    readonly ITestOutputHelper mOut;

    public NewLandTests(NewLandFixture game, ITestOutputHelper output)
    {
        mGame = game;
        mOut = output;
        mGame.ToLobby();
    }

    [Fact]
    public void Probe()
    {
        mOut.WriteLine(string.Join(",", mGame.Account.Tutorials.OrderBy(n => n)));
        mGame.Tap("OnNewLandButton");
        mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.NEWLAND_LOBBY_NEW, 3000);
        mGame.Frames(300);
        mOut.WriteLine(LobbyFixture.Scene);
        mOut.WriteLine(Taps.Look());
    }
}

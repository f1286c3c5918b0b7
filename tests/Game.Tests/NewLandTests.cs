using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The player: lord level 30, five heroes. The device's location service is on, at a place of its own.
public class NewLandFixture : LobbyFixture
{
    public const float Latitude = 37.5f, Longitude = 127.25f;

    public NewLandFixture()
    {
        Input.location.isEnabledByUser = true;
        Input.location.lastData = new LocationInfo { latitude = Latitude, longitude = Longitude };
    }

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

    // From the Lobby to the new land's lobby.
    void ToLand()
    {
        mGame.Tap("OnNewLandButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.NEWLAND_LOBBY_NEW && UnityEngine.Object.FindObjectOfType(typeof(cUIPlunderLobby)) != null, 3000));
        mGame.Frames(200);
    }

    // The land found onto the first open slot; the name its slot in the new land's lobby shows.
    string Register()
    {
        mGame.WaitFor<cUIPopupNewLandRegister>(900);
        mGame.Tap("OnRegisterButton");
        mGame.WaitFor<cUISelectMyLand>();
        mGame.Tap("OnOccupy");
        var lobby = mGame.WaitFor<cUIPlunderLobby>();
        mGame.Frames(60);
        return lobby.MyLand[0].LandName.text;
    }

    [Fact]
    public void ExploreFindsALandWhereTheDeviceIsAndRegistersIt()
    {
        mGame.Change(a => { a.Lands.Clear(); a.LandSearches = 0; });
        ToLand();

        // Declining the GPS terms explores at the game's own place: the land found there is shown, and let go.
        mGame.Tap("OnNewSearchByNoneSelectLandPosition");
        mGame.WaitFor<cTermsGPS>();
        mGame.Tap("OnOppose");
        var found = mGame.WaitFor<cUIPopupNewLandRegister>();
        Assert.Equal("1.243, -0.758", found.LandName.text);
        mGame.Tap("ClosePopup");

        // Agreeing: the account keeps it; the search runs at the device's position, its map effect closes into the land found.
        mGame.Tap("OnNewSearchByNoneSelectLandPosition");
        mGame.WaitFor<cTermsGPS>();
        mGame.Tap("OnAgree");
        Assert.True(mGame.Account.GpsAgree);
        string name = Register();

        Assert.Equal("37.500, 127.250", name);
        var land = mGame.Account.Lands.Single();
        Assert.Equal(new object[] { name, 0, 0, 2 }, new object[] { land.Name, land.Position, land.Status, mGame.Account.LandSearches });
    }
}

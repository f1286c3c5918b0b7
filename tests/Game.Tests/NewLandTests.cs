using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The player: lord level 30, five strong heroes in its social team, the new land's tutorials done. The device's location
// service is on, at a place of its own. The other player: an account the server registered, with five weak heroes.
public class NewLandFixture : LobbyFixture
{
    public const float Latitude = 37.5f, Longitude = 127.25f;
    public GameServer.Account Rival;

    public NewLandFixture()
    {
        Input.location.isEnabledByUser = true;
        Input.location.lastData = new LocationInfo { latitude = Latitude, longitude = Longitude };
    }

    protected override void Give(GameServer.Account a)
    {
        Rival = Register("Rival");
        Team(Rival, 0);
        Call(Rival, ServerCmd.GUILD_CREATE, "guild_name", "Rivals", "guild_icon", 1);
        a.LordLevel = 30;
        a.Tutorials.Add(10607);
        Team(a, 19000);
        a.Heroes.Add(new GameServer.Account.Hero { No = 9201, InfoNo = 1003, Exp = 19000 });	// in no team: one to register as a mercenary
    }

    // Five heroes (hero_info 1001..1005) of the exp in the social team, the first the leader.
    static void Team(GameServer.Account a, int exp)
    {
        a.Parties.RemoveAll(p => p.SortNo == 1);
        for (int slot = 0; slot < 5; slot++)
        {
            int no = 9101 + slot;
            a.Heroes.RemoveAll(h => h.No == no);
            a.Heroes.Add(new GameServer.Account.Hero { No = no, InfoNo = 1001 + slot, Exp = exp });
            a.Parties.Add(new GameServer.Account.PartySlot { SortNo = 1, SlotNo = slot, HeroNo = no, IsLeader = slot == 0 ? 1 : 0 });
        }
    }

    // Another player: an account made through the server's own register and login.
    GameServer.Account Register(string nick)
    {
        JsonData reg = Answer(GameServer.Json.Obj("cmd", ServerCmd.REGISTER_SNS, "sns_uid", "uid-" + nick, "nick", nick, "pw", "pw", "device_id", "device-" + nick, "adid", ""));
        Answer(GameServer.Json.Obj("cmd", ServerCmd.LOGIN_SNS, "sns_uid", "uid-" + nick, "pw", (int)reg["device_pw"]));
        return Server.Game.FindAccount(nick);
    }

    // A command of the account, as its own client would send it.
    public JsonData Call(GameServer.Account a, int cmd, params object[] parameters)
    {
        JsonData request = GameServer.Json.Obj(parameters);
        request["cmd"] = cmd;
        request["user_no"] = a.UserNo;
        request["session"] = a.Session;
        lock (Server.Game) return Answer(request);
    }

    // A land the other player explores at the place and registers on its first slot (what stood there is let go); its seq.
    public int RivalLand(int latitude, int longitude, string name)
    {
        lock (Server.Game) Rival.LandSearches = 0;
        int seq = (int)Call(Rival, ServerCmd.NEWLAND_EXPLORER_LAND, "gps_longitude", longitude, "gps_latitude", latitude, "is_use_gold", 0, "is_tutorial", 0)["land_info"]["land_seq"];
        Call(Rival, ServerCmd.NEWLAND_REGISTER, "land_name", name, "land_seq", seq, "land_type", 1, "land_position", 0);
        return seq;
    }

    // The other player occupies the player's land on its first slot, winning with its social team.
    public void RivalTakesLand(int seq)
    {
        JsonData team = GameServer.Json.Obj("mercenary_list", GameServer.Json.Arr(Rival.Parties.Where(p => p.SortNo == 1), p => GameServer.Json.Obj(
            "mercenary_no", p.HeroNo, "mercenary_info_no", Rival.Heroes.First(h => h.No == p.HeroNo).InfoNo, "level", 1, "slot_no", p.SlotNo, "is_leader", p.IsLeader)),
            "talent_list", GameServer.Json.Empty());
        Call(Rival, ServerCmd.NEWLAND_SEARCH_ALL_AREA_OCCUPY, "search_type", 0);
        Call(Rival, ServerCmd.NEWLAND_OCCUPY_START, "land_seq", seq, "land_position", 0, "buy_buff_type", 0, "is_use_star", 0, "battle_result", 1,
            "random_seed", 1, "attacker_level", Rival.LordLevel, "defender_level", Account.LordLevel, "attacker_info", team.ToJson(), "defender_info", "{}");
    }

    JsonData Answer(JsonData request)
    {
        JsonData reply = JsonMapper.ToObject(Server.Game.Answer(request.ToJson()));
        if ((int)reply["status"] != 200) throw new Exception("cmd " + request["cmd"] + " -> " + reply["status"]);
        return reply["data"];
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

    [Fact]
    public void PlunderProbe()
    {
        mGame.Change(a => { mGame.Rival.StoneStorage[70002] = 80; mGame.Rival.GoldStorage = 5000; });
        ToLand();
        mGame.Tap("OnPlunder");
        var target = mGame.WaitFor<cUIPlunderTargetInfo>();
        mGame.Frames(30);
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnPlunder");
        mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.BATTLE_MAIN, 3000);
        mGame.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(cUINewLandResultPopup)) != null, 9000);
        mGame.Frames(100);
        mOut.WriteLine(LobbyFixture.Scene);
        mOut.WriteLine(Taps.Look());
        mOut.WriteLine(mGame.Account.LevelUpPoint + " " + string.Join(",", mGame.Account.StoneStorage.Select(k => k.Key + ":" + k.Value)) + " rival " + string.Join(",", mGame.Rival.StoneStorage.Select(k => k.Key + ":" + k.Value)));
    }

    [Fact]
    public void OccupyProbe()
    {
        int seq = mGame.RivalLand(37501000, 127250000, "Rival Hill");
        mGame.Change(a => { a.Lands.Clear(); a.LandOccupies = 0; mGame.Rival.Lands[0].Posted = mGame.Rival.Parties.Where(p => p.SortNo == 1).ToList(); });
        ToLand();
        mGame.Tap("OnLandSearchByNoneSelectLandPosition");
        mGame.WaitFor<cUIPlunderSearchSelect>();
        mGame.Tap("OnClickLocalSearch");
        mGame.WaitFor<cUIGPSSearchRange>();
        mGame.Tap("OnSearchButton");
        mGame.Frames(10);
        if (UnityEngine.Object.FindObjectOfType(typeof(cTermsGPS)) != null) mGame.Tap("OnAgree");
        var target = mGame.WaitFor<cUIOccupyTargetInfo>(900);
        mGame.Frames(30);
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnOccupy");
        mGame.WaitFor<cUISelectMyLand>();
        mGame.Tap("OnOccupy");
        mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.BATTLE_MAIN, 3000);
        mGame.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(cGameResultPopupBase)) != null, 9000);
        mGame.Frames(100);
        mOut.WriteLine(Taps.Look());
        mOut.WriteLine(string.Join(";", mGame.Account.Lands.Select(l => l.Seq + " " + l.Name + " " + l.Position)) + " rival " + string.Join(";", mGame.Rival.Lands.Select(l => l.Seq + " " + l.Name)) + " lost " + mGame.Rival.LostLands.Count);
    }

    [Fact]
    public void ReclaimProbe()
    {
        mGame.Change(a => { a.Lands.Clear(); a.LostLands.Clear(); a.Reclaims = 0; mGame.Rival.Lands.Clear(); mGame.Rival.Gold = 100000; mGame.Rival.LandOccupies = 0;
            mGame.Rival.ProvocationMessage = "Come and take it"; a.LandSearches = 0; });
        int seq;
        lock (mGame.Server.Game)
        {
            seq = (int)mGame.Call(mGame.Account, ServerCmd.NEWLAND_EXPLORER_LAND, "gps_longitude", 1, "gps_latitude", 1, "is_use_gold", 0, "is_tutorial", 0)["land_info"]["land_seq"];
            mGame.Call(mGame.Account, ServerCmd.NEWLAND_REGISTER, "land_name", "Home Field", "land_seq", seq, "land_type", 1, "land_position", 0);
        }
        mGame.RivalTakesLand(seq);
        ToLand();
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnReclaimLand");
        mGame.WaitFor<cUIReclaimMessageInfo>();
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnReclaimButton");
        for (int i = 0; i < 10; i++) { mGame.Frames(10); mOut.WriteLine(i + ": " + string.Join(",", PopupBase.PopupStack.Select(p => p == null ? "null" : p.name + p.gameObject.activeInHierarchy)) + " " + (cNewLandManager.Instance.ReClaimDetailInfo == null)); }
        var target = mGame.WaitFor<cUIOccupyTargetInfo>(900);
        mGame.Frames(30);
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnOccupy");
        mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.BATTLE_MAIN, 3000);
        mGame.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(cGameResultPopupBase)) != null, 9000);
        mGame.Frames(100);
        mOut.WriteLine(Taps.Look());
        mOut.WriteLine(string.Join(";", mGame.Account.Lands.Select(l => l.Seq + " " + l.Name + " " + l.Position)) + " rival " + string.Join(";", mGame.Rival.Lands.Select(l => l.Seq + " " + l.Name)) + " lost " + mGame.Account.LostLands.Count);
    }

    [Fact]
    public void UpgradeProbe()
    {
        mGame.Change(a => { a.Lands.Clear(); a.LostLands.Clear(); a.HomeLandLevel = 2; a.LevelUpPoint = 500; a.MiningPlus = a.StoragePlus = a.AttackPlus = a.DefensePlus = a.HpPlus = 1; a.LandSearches = 0; a.Gold = 10000; });
        lock (mGame.Server.Game)
        {
            int seq = (int)mGame.Call(mGame.Account, ServerCmd.NEWLAND_EXPLORER_LAND, "gps_longitude", 1, "gps_latitude", 1, "is_use_gold", 0, "is_tutorial", 0)["land_info"]["land_seq"];
            mGame.Call(mGame.Account, ServerCmd.NEWLAND_REGISTER, "land_name", "Home Field", "land_seq", seq, "land_type", 1, "land_position", 0);
        }
        ToLand();
        mGame.Tap("OnShowHomeLandDetailInfo");
        mGame.WaitFor<cUIHomeLandDetailInfo>();
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnMainUpgrade");
        mGame.WaitFor<cUIPopupMainUpgrade>();
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnSelectUpgrade1");
        mGame.WaitFor<cUIPopupMainUpgradeAsk>();
        mGame.Tap("OnUpgrade");
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
        mOut.WriteLine("mining " + mGame.Account.MiningPlus);
        mGame.ToLobby();
        ToLand();
        mGame.Tap("OnShowLandInfo");
        mGame.WaitFor<cUIPopupLandDetailInfo>();
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnLandUpgradeButton");
        mGame.WaitFor<cUIPopupNewLandUpgrade>();
        mGame.Tap("OnBuyAttackButton");
        mGame.WaitFor<cUIPopupNewLandUpgradeAsk>();
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnUpgradeButton");
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
        mOut.WriteLine("tower " + mGame.Account.Lands[0].Tower[0] + " gold " + mGame.Account.Gold);
    }

    [Fact]
    public void MercenaryProbe()
    {
        mGame.Change(a => { a.Hired.Clear(); a.Soldiers.Clear(); mGame.Rival.Soldiers.Clear(); a.Gold = 10000;
            if (a.Guild == null) { mGame.Rival.Guild.Members.Add(a); a.Guild = mGame.Rival.Guild; } });
        mGame.Call(mGame.Rival, ServerCmd.NEWLAND_REGISTER_HIRE_SOLDIER, "mercenary_no", 9101);
        mGame.Tap("doGuild", 60);
        mGame.WaitFor<cGuildPopup>();
        mGame.Tap("OnButtonGuildCenter");
        mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GUILD_LOBBY);
        mGame.WaitFor<cUIGuildLobby>();
        mGame.Frames(30);
        mGame.Tap("OnRegisterHireSoldierButton");
        mGame.WaitFor<cUIPopupNewLandRegisterHireSoldier>();
        mGame.Frames(30);
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnSelectHeroButton");
        mGame.WaitFor<cUIPopupNewLandRegisterHireSoldierAsk>();
        mGame.Tap("OnRegisterButton");
        mGame.Frames(30);
        mOut.WriteLine(Taps.Look());
        mOut.WriteLine("registered " + string.Join(",", mGame.Account.Soldiers.Select(x => x.HeroNo)));
        mGame.ToLobby();
        ToLand();
        mGame.Tap("OnShowHomeLandDetailInfo");
        mGame.WaitFor<cUIHomeLandDetailInfo>();
        mGame.Tap("OnHireSoldierButton");
        mGame.Frames(30);
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnMercenaryBuyButton");
        mGame.WaitFor<cUIPopupNewLandHireSoldierAsk>();
        mGame.Tap("OnBuyButton");
        mGame.Frames(30);
        mOut.WriteLine(Taps.Look());
        mOut.WriteLine("hired " + string.Join(",", mGame.Account.Hired.Select(h => h.HeroNo + "@" + h.LandSeq)) + " rival earned " + mGame.Rival.Soldiers[0].EarnedGold + " gold " + mGame.Account.Gold);
    }
}

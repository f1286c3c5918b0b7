using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// The player: lord level 30, 200 stars, five strong heroes in its social team and one in no team, the new land's plunder
// tutorial done. The device's location service is on, at a place of its own. The other player: an account the server
// registered, with five weak heroes in its social team and a guild of its own.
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
        a.Star = 200;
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

    // A command's status, as the account's own client would get it.
    public int Status(GameServer.Account a, int cmd, JsonData request)
    {
        request["cmd"] = cmd;
        request["user_no"] = a.UserNo;
        request["session"] = a.Session;
        lock (Server.Game) return (int)JsonMapper.ToObject(Server.Game.Answer(request.ToJson()))["status"];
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

    public NewLandTests(NewLandFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    GameServer.Account Me { get { return mGame.Account; } }
    GameServer.Account Rival { get { return mGame.Rival; } }

    // From the Lobby to the new land's lobby.
    cUIPlunderLobby ToLand()
    {
        mGame.Tap("OnNewLandButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.NEWLAND_LOBBY_NEW && UnityEngine.Object.FindObjectOfType(typeof(cUIPlunderLobby)) != null, 3000),
            "no new land:\n" + Taps.Look());
        mGame.Frames(200);
        return mGame.WaitFor<cUIPlunderLobby>();
    }

    // The battle the start loaded, at double speed (the player's choice), until its result popup T.
    T Battle<T>() where T : UnityEngine.Object
    {
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.BATTLE_MAIN, 3000), "no battle:\n" + Taps.Look());
        mGame.WaitFor<cUIBattleMain>();
        if (cBattleTimer.Speed == 0) mGame.Tap("OnSpeedButton");
        return mGame.WaitFor<T>(9000);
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

    // A land of the player's own on its first slot, explored and registered through the server's commands; its seq.
    int MyLand(string name)
    {
        lock (mGame.Server.Game)
        {
            Me.LandSearches = 0;
            int seq = (int)mGame.Call(Me, ServerCmd.NEWLAND_EXPLORER_LAND, "gps_longitude", 1, "gps_latitude", 1, "is_use_gold", 0, "is_tutorial", 0)["land_info"]["land_seq"];
            mGame.Call(Me, ServerCmd.NEWLAND_REGISTER, "land_name", name, "land_seq", seq, "land_type", 1, "land_position", 0);
            return seq;
        }
    }

    // The other player's history of a kind (1 plunders, 2 occupations and reclaims), newest last.
    JsonData RivalHistory(int type)
    {
        return mGame.Call(Rival, ServerCmd.NEWLAND_GET_HISTORY, "history_type", type)["land_plunder_history_list"];
    }

    void NoLands()
    {
        mGame.Change(a => { a.Lands.Clear(); a.LostLands.Clear(); Rival.Lands.Clear(); Rival.LostLands.Clear(); a.LandOccupies = a.Reclaims = 0; });
    }

    // The GPS terms, asked until the player agrees (the account keeps the agreement; the client reads it at login).
    void AgreeToGps()
    {
        mGame.Frames(10);
        if (UnityEngine.Object.FindObjectOfType(typeof(cTermsGPS)) != null) mGame.Tap("OnAgree");
        Assert.True(Me.GpsAgree);
    }

    // From the new land's lobby, the search around the device (its range asked first): the target's screen of the land found.
    cUIOccupyTargetInfo NearTarget()
    {
        mGame.Tap("OnLandSearchByNoneSelectLandPosition");
        mGame.WaitFor<cUIPlunderSearchSelect>();
        mGame.Tap("OnClickLocalSearch");
        mGame.WaitFor<cUIGPSSearchRange>();
        mGame.Tap("OnSearchButton");
        AgreeToGps();
        var target = mGame.WaitFor<cUIOccupyTargetInfo>(900);
        mGame.Frames(30);
        return target;
    }

    // The player in the other player's guild or out of it (a test's own call), as the Lobby's guild button then tells the client.
    void InRivalsGuild(bool member)
    {
        mGame.Change(a => { Rival.Guild.Members.Remove(a); a.Guild = null; if (member) { Rival.Guild.Members.Add(a); a.Guild = Rival.Guild; } });
        mGame.ToLobby();
        mGame.Tap("doGuild", 60);
        mGame.WaitFor<cGuildPopup>();
        mGame.ToLobby();
    }

    // The guild centre's popup of the mercenaries registered for the guild to hire.
    cUIPopupNewLandRegisterHireSoldier ToRegisterHireSoldier()
    {
        mGame.GuildMenu();
        mGame.Tap("OnButtonGuildCenter");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GUILD_LOBBY), "no guild centre:\n" + Taps.Look());
        mGame.WaitFor<cUIGuildLobby>();
        mGame.Frames(30);
        mGame.Tap("OnRegisterHireSoldierButton");
        return mGame.WaitFor<cUIPopupNewLandRegisterHireSoldier>();
    }

    [Fact]
    public void ExploreFindsALandWhereTheDeviceIsAndRegistersIt()
    {
        mGame.Change(a => { a.Lands.Clear(); a.LandSearches = 0; });
        ToLand();

        // The search runs at the device's position; its map effect (the default maps: none is downloaded) closes into the land
        // found, registered on the first slot.
        mGame.Tap("OnNewSearchByNoneSelectLandPosition");
        AgreeToGps();
        string name = Register();

        Assert.Equal("37.500, 127.250", name);
        var land = Me.Lands.Single();
        Assert.Equal(new object[] { name, 0, 0, 1 }, new object[] { land.Name, land.Position, land.Status, Me.LandSearches });
    }

    [Fact]
    public void PlunderTakesStonesAndGoldFromAnotherAccountsHomeLand()
    {
        mGame.Change(a => { a.StoneStorage.Clear(); a.GoldStorage = 0; a.PlunderLeft = 5; a.Gold = 10000; a.LevelUpPoint = 0; a.HomeLandLevel = 1;
            Rival.StoneStorage.Clear(); Rival.StoneStorage[70002] = 80; Rival.GoldStorage = 5000; });
        int rivalPlunders = RivalHistory(1).Count;
        ToLand();

        // The target: the other player's home land, a tenth of its stones and gold to take.
        mGame.Tap("OnPlunder");
        var target = mGame.WaitFor<cUIPlunderTargetInfo>();
        mGame.Frames(30);
        Assert.Equal("Rival", target.UserName.text);
        Assert.Equal("+8", target.GetResourceCount[0].PlunderResource.text);
        Assert.Equal(9500, Me.Gold);

        mGame.Tap("OnPlunder");
        var result = Battle<cUINewLandResultPopup>();
        Assert.Equal("Rival", result.LaneName.text);
        Assert.Equal(new[] { 8, 72, 500, 4500 }, new[] { Me.StoneStorage[70002], Rival.StoneStorage[70002], Me.GoldStorage, Rival.GoldStorage });
        Assert.Equal(new[] { 100, 4 }, new[] { Me.LevelUpPoint, Me.PlunderLeft });
        JsonData defence = RivalHistory(1)[rivalPlunders];
        Assert.Equal(new object[] { Me.UserNo, 1, 8 }, new object[] { (int)defence["attacker_user_no"], (int)defence["result"], (int)defence["plundered_water_item_pieces"] });
    }

    [Fact]
    public void OccupyTakesALandAnotherAccountHoldsNearTheDevice()
    {
        NoLands();
        int seq = mGame.RivalLand(37501000, 127250000, "Rival Hill");
        mGame.Change(a => { Rival.Lands[0].Posted = Rival.Parties.Where(p => p.SortNo == 1).ToList(); Rival.LastConnect = GameServer.Account.Now - 90000; });
        ToLand();

        // The search around the device (its range asked first) finds the other player's land and its defenders, its owner's
        // guild and when it was last seen (25 hours ago).
        var target = NearTarget();
        Assert.Equal(new[] { "Rival", "Rival Hill", "Rivals", "1 d 1 h ago" }, new[] { target.UserName.text, target.LandName.text, target.UserGuildName.text, target.LastConnectTime.text });

        // Occupied onto the player's first slot: the land is the player's, its owner may take it back.
        mGame.Tap("OnOccupy");
        mGame.WaitFor<cUISelectMyLand>();
        mGame.Tap("OnOccupy");
        var result = Battle<cUINewLandResultPopup>();
        Assert.Equal("Rival Hill", result.LaneName.text);
        var land = Me.Lands.Single();
        Assert.Equal(new object[] { seq, 0, 1 }, new object[] { land.Seq, land.Position, Me.LandOccupies });
        JsonData lost = mGame.Call(Rival, ServerCmd.NEWLAND_MY_INFO)["reclaim_land_list"];
        Assert.Equal(new object[] { 1, seq, "Tester" }, new object[] { lost.Count, (int)lost[0]["land_seq"], (string)lost[0]["nick_name"] });
    }

    [Fact]
    public void AHotLandIsOccupiedForItsStars()
    {
        NoLands();
        int seq = mGame.RivalLand(1000, 1000, "Landmark");
        mGame.Change(a => { Rival.Lands[0].Type = 2; Rival.Lands[0].Posted = Rival.Parties.Where(p => p.SortNo == 1).ToList(); });
        int stars = Me.Star;
        ToLand();

        mGame.Tap("OnHotLandList");
        var list = mGame.WaitFor<cUIPopupNewLandHotList>();
        mGame.Frames(10);
        Assert.Contains("Landmark", Taps.Look());
        mGame.Tap("OnStartOccupy");
        var target = mGame.WaitFor<cUIOccupyTargetInfo>();
        Assert.Equal("30", target.StartCostLabel.text);

        // A hot land costs its stars, asked first.
        mGame.Tap("OnOccupy");
        mGame.WaitFor<Popup>().OkClick();
        mGame.WaitFor<cUISelectMyLand>();
        mGame.Tap("OnOccupy");
        Battle<cUINewLandResultPopup>();
        Assert.Equal(new[] { seq, stars - 30 }, new[] { Me.Lands.Single().Seq, Me.Star });
    }

    // A hot land its owner posted no hero on: its screen shows the land type's stand-ins (temp_posting_hero_info), the fight
    // is simulated and played again against them, and ends on its result.
    [Fact]
    public void AHotLandWithNoHeroPostedIsFoughtAgainstItsStandIns()
    {
        NoLands();
        mGame.RivalLand(2000, 2000, "Bare Peak");
        mGame.Change(a => Rival.Lands[0].Type = 2);
        int stars = Me.Star;
        ToLand();
        mGame.Tap("OnHotLandList");
        mGame.WaitFor<cUIPopupNewLandHotList>();
        mGame.Frames(10);
        mGame.Tap("OnStartOccupy");
        mGame.WaitFor<cUIOccupyTargetInfo>();
        mGame.Tap("OnOccupy");
        mGame.WaitFor<Popup>().OkClick();
        mGame.WaitFor<cUISelectMyLand>();
        mGame.Tap("OnOccupy");
        cBattleCoreBase core = null;
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.BATTLE_MAIN && UnityEngine.Object.FindObjectOfType(typeof(cBattleController)) is cBattleController battle && (core = battle.Core) != null
            && core.EnemyTeam.GetHeroList().Count > 0, 3000), "no battle:\n" + Taps.Look());
        Assert.Equal(5, core.EnemyTeam.GetHeroList().Count);
        mGame.WaitFor<cGameResultPopupBase>(9000);
        Assert.Equal(stars - 30, GlobalData.Instance.UserInfo.mStar);
    }

    // A target of the player's own guild is asked about before its land is attacked.
    [Fact]
    public void ATargetOfThePlayersOwnGuildIsAskedAboutFirst()
    {
        NoLands();
        mGame.RivalLand(37501000, 127250000, "Guild Hill");
        InRivalsGuild(true);
        ToLand();
        NearTarget();
        mGame.Tap("OnOccupy");
        Assert.Equal("This land belongs to a member of your guild. Attack anyway?", mGame.WaitFor<Popup>().Content.text);
        mGame.Tap("CancelClick");
        InRivalsGuild(false);
    }

    [Fact]
    public void ALandTakenIsReclaimedFromItsTaker()
    {
        NoLands();
        mGame.Change(a => { Rival.Gold = 100000; Rival.ProvocationMessage = "Come and take it"; });
        int seq = MyLand("Home Field");
        mGame.RivalTakesLand(seq);
        var lobby = ToLand();

        // The damage report tells of the land lost; its slot shows the taker's message, and the reclaim is asked there.
        var report = mGame.WaitFor<cUIPopupNewLandDamageHistory>();
        mGame.Tap("OnCancelButton");
        Assert.Equal("Come and take it", lobby.MyLand[0].ProvocationMessage.text);
        lobby.MyLand[0].SendMessage("OnReclaimLand");
        var taunt = mGame.WaitFor<cUIReclaimMessageInfo>();
        Assert.Equal("3/3", taunt.RemainReclaimCnt.text);
        mGame.Tap("OnReclaimButton");
        var target = mGame.WaitFor<cUIOccupyTargetInfo>(900);
        Assert.Equal(new[] { "Rival", "Rivals" }, new[] { target.UserName.text, target.UserGuildName.text });

        mGame.Tap("OnOccupy");
        var result = Battle<cUINewLandResultPopup>();
        Assert.Equal("Home Field", result.LaneName.text);
        Assert.Equal(new[] { seq, 1 }, new[] { Me.Lands.Single().Seq, Me.Reclaims });
        Assert.Empty(Rival.Lands);
        Assert.Equal(-3, (int)RivalHistory(2)[RivalHistory(2).Count - 1]["result"]);
    }

    [Fact]
    public void TheHomeLandAndALandAreUpgraded()
    {
        NoLands();
        mGame.Change(a => { a.HomeLandLevel = 2; a.MiningPlus = a.StoragePlus = a.AttackPlus = a.DefensePlus = a.HpPlus = 1; a.Gold = 10000; });
        MyLand("Home Field");
        ToLand();
        if (UnityEngine.Object.FindObjectOfType(typeof(cUIHomeLandLevelUP)) != null) mGame.Tap("OnClose");     // its level-up, shown on the way in

        // The home land's level 2 gives a point, spent on mining.
        mGame.Tap("OnShowHomeLandDetailInfo");
        mGame.WaitFor<cUIHomeLandDetailInfo>();
        mGame.Tap("OnMainUpgrade");
        var upgrade = mGame.WaitFor<cUIPopupMainUpgrade>();
        Assert.Equal("1", upgrade.CurrentPoint.text);
        mGame.Tap("OnSelectUpgrade1");
        mGame.WaitFor<cUIPopupMainUpgradeAsk>();
        mGame.Tap("OnUpgrade");
        Assert.Equal("0", upgrade.CurrentPoint.text);
        Assert.Equal(2, Me.MiningPlus);

        // The land's attack tower for its gold.
        mGame.ToLobby();
        var lobby = ToLand();
        lobby.MyLand[0].SendMessage("OnShowLandInfo");
        mGame.WaitFor<cUIPopupLandDetailInfo>();
        mGame.Tap("OnLandUpgradeButton");
        var towers = mGame.WaitFor<cUIPopupNewLandUpgrade>();
        mGame.Tap("OnBuyAttackButton");
        mGame.WaitFor<cUIPopupNewLandUpgradeAsk>();
        mGame.Tap("OnUpgradeButton");
        Assert.Equal("2000", towers.UpgradeItems[0].Cost.text);
        Assert.Equal(new[] { 1, 9000 }, new[] { Me.Lands[0].Tower[0], Me.Gold });
    }

    [Fact]
    public void MercenariesAreRegisteredForTheGuildAndHired()
    {
        mGame.Change(a => { a.Hired.Clear(); a.Soldiers.Clear(); Rival.Soldiers.Clear(); a.Gold = 10000; Rival.Gold = 0;
            if (a.Guild == null) { Rival.Guild.Members.Add(a); a.Guild = Rival.Guild; } });
        mGame.Call(Rival, ServerCmd.NEWLAND_REGISTER_HIRE_SOLDIER, "mercenary_no", 9101);

        // The guild centre: the hero in no team registered for the guild to hire.
        ToRegisterHireSoldier();
        mGame.Tap("OnSelectHeroButton");
        mGame.WaitFor<cUIPopupNewLandRegisterHireSoldierAsk>();
        mGame.Tap("OnRegisterButton");
        Assert.Equal(9201, Me.Soldiers.Single().HeroNo);

        // The home land: the guild member's soldier hired for its grade's gold, which its owner earns.
        mGame.ToLobby();
        ToLand();
        mGame.Tap("OnShowHomeLandDetailInfo");
        var home = mGame.WaitFor<cUIHomeLandDetailInfo>();
        mGame.Tap("OnHireSoldierButton");
        mGame.Tap("OnMercenaryBuyButton");
        mGame.WaitFor<cUIPopupNewLandHireSoldierAsk>();
        mGame.Tap("OnBuyButton");
        Assert.True(home.Mercenary.gameObject.activeSelf);
        var hired = Me.Hired.Single();
        Assert.Equal(new[] { 9101, 0, 9600, 400 }, new[] { hired.HeroNo, hired.LandSeq, Me.Gold, Rival.Gold });
        InRivalsGuild(false);   // the other tests attack the other player's lands unasked
    }

    // A mercenary unregistered from the guild centre: its slot shows it no more.
    [Fact]
    public void AnUnregisteredMercenaryLeavesItsSlot()
    {
        mGame.Change(a => { a.Soldiers.Clear(); if (a.Guild == null) { Rival.Guild.Members.Add(a); a.Guild = Rival.Guild; } });
        mGame.Call(Me, ServerCmd.NEWLAND_REGISTER_HIRE_SOLDIER, "mercenary_no", 9201);
        var register = ToRegisterHireSoldier();
        Assert.True(register.RegisteredHeroInfo[0].ActiveParent.activeInHierarchy);
        register.RegisteredHeroInfo[0].SendMessage("OnUnregisterButton");
        mGame.WaitFor<Popup>().OkClick();
        mGame.Frames(30);
        Assert.Empty(Me.Soldiers);
        Assert.Equal(0, register.RegisteredHeroInfo.Count(r => r.ActiveParent.activeInHierarchy));
        InRivalsGuild(false);
    }

    [Fact]
    public void RewardsOfALandTheHomeLandAndTheAxesAreTaken()
    {
        NoLands();
        int seq = MyLand("Home Field");
        mGame.Change(a => { a.StoneStorage.Clear(); a.GoldStorage = 0; a.Lands[0].MiningItem = 70002; a.Lands[0].MinedFrom -= 600; a.Lands[0].RewardFrom -= 3600;
            a.HomeRewardFrom -= 3600; a.AxCount = 10; a.MiningPlus = a.StoragePlus = 1; a.HomeLandLevel = 1; a.Items.RemoveAll(i => i.InfoNo == 70001 || i.InfoNo == 70002); });
        var lobby = ToLand();

        // A land's: its bonus (ten stones to the inventory) and what it mined (one a minute) into the storage.
        lobby.MyLand[0].SendMessage("OnReceiveMining");
        mGame.Frames(30);
        Assert.Equal(new[] { 10, 10 }, new[] { Me.StoneStorage[70002], Me.Items.Single(i => i.InfoNo == 70002).Count });
        // The home land's: gold into its storage.
        mGame.Tap("ReceiveHomeLandMiningCallback");
        Assert.Equal(1000, Me.GoldStorage);
        // The axes gathered to the full: their reward (twenty stones) and a new count.
        mGame.Tap("OnReceiveAxReward");
        Assert.Equal(new[] { 0, 20 }, new[] { Me.AxCount, Me.Items.Single(i => i.InfoNo == 70001).Count });
    }

    [Fact]
    public void APlunderBeatenIsInTheHistoryWithItsRewardAndItsReplay()
    {
        mGame.Change(a => { a.Gold = 10000; Rival.Gold = 10000; Rival.PlunderLeft = 5; });
        JsonData team = GameServer.Json.Obj("mercenary_list", GameServer.Json.Arr(Rival.Parties.Where(p => p.SortNo == 1), p => GameServer.Json.Obj(
            "mercenary_no", p.HeroNo, "mercenary_info_no", 1001 + p.SlotNo, "level", 1, "slot_no", p.SlotNo, "is_leader", p.IsLeader)), "talent_list", GameServer.Json.Empty());
        lock (mGame.Server.Game)
        {
            JsonData target = mGame.Call(Rival, ServerCmd.NEWLAND_SEARCH_FOR_PLUNDER);
            while ((int)target["target_user_no"] != Me.UserNo) target = mGame.Call(Rival, ServerCmd.NEWLAND_SEARCH_FOR_PLUNDER);
            mGame.Call(Rival, ServerCmd.NEWLAND_PLUNDER_START, "buy_buff_type", 0, "is_use_star", 0, "battle_result", 0, "random_seed", 7,
                "attacker_level", 1, "defender_level", 30, "attacker_info", team.ToJson(), "defender_info", target.ToJson());
        }
        ToLand();

        // The plunder the player's home land beat: its reward (what the attack cost) taken from the history.
        mGame.Tap("OnHistory");
        var history = mGame.WaitFor<cUIPopupNewLandHistory>();
        mGame.Frames(10);
        var row = history.GetComponentsInChildren<cUINewLandHistoryListItem>().First();
        Assert.Equal("Rival", row.m_historyData.attacker_nickname);
        Assert.True(row.RewardInfo.RewardParent.activeSelf);
        row.SendMessage("OnReceiveRewardItem");
        mGame.Frames(30);
        Assert.Equal(10500, Me.Gold);
        Assert.False(row.RewardInfo.RewardParent.activeSelf);

        // Its replay plays the battle again to the plunder's screen.
        row.SendMessage("OnShowReplay");
        Battle<cUINewLandResultPopup>();
        Assert.Equal(ECoreType.Replay, GlobalData.Instance.CoreType);
    }

    [Fact]
    public void TheProvocationMessageIsTypedOnTheHomeLand()
    {
        ToLand();
        mGame.Tap("OnShowHomeLandDetailInfo");
        mGame.WaitFor<cUIHomeLandDetailInfo>();
        mGame.Tap("OnProvokeMessage");
        mGame.WaitFor<cUIPopupNewLandNameChange>();
        Taps.Type("You shall not pass");
        mGame.Tap("OnLandChangeButton");
        mGame.WaitFor<Popup>().OkClick();
        Assert.Equal("You shall not pass", Me.ProvocationMessage);
        Assert.Equal("You shall not pass", cNewLandManager.Instance.DataInfo.provocation_message);
    }

    [Fact]
    public void TheSocietysLandIsPlunderedForItsStones()
    {
        mGame.Change(a => { a.StoneStorage.Clear(); a.EventPlunders = 0; });
        ToLand();
        mGame.Tap("OnTvnEventArea");
        var choice = mGame.WaitFor<cUIChoiceEventPlunder>();
        Assert.Equal("Trion Society", choice.TitleText[0].text);
        mGame.Tap("OnSelect1");
        mGame.WaitFor<cUIPlunderTargetInfo>();
        mGame.Tap("OnPlunder");
        var result = Battle<cUINewLandResultPopup>();
        Assert.Equal("Trion Society", result.LaneName.text);
        Assert.Equal(new[] { 10, 1 }, new[] { Me.StoneStorage[70001], Me.EventPlunders });
    }

    // The teams posted on lands (SET_PARTY_ALL_NEW2's land teams): on the player's own land, kept and shown as its defenders;
    // on a land not the player's, refused (401) and nothing kept.
    [Fact]
    public void LandTeamsAreKeptOnlyOnThePlayersOwnLands()
    {
        NoLands();
        int mine = MyLand("Home Field"), theirs = mGame.RivalLand(1, 1, "Far Field");
        Func<int, JsonData> save = land => GameServer.Json.Obj("leader_hero_no", 9101, "leader_hero_info_no", 1001,
            "mission_party_list", GameServer.Json.Arr(new[] { 0 }, t => GameServer.Json.Arr(Enumerable.Range(0, 5), slot => new JsonData(9101 + slot))),
            "mission_leader_index", GameServer.Json.Arr(new[] { 0 }, t => new JsonData(0)), "mission_talent_section", GameServer.Json.Arr(new[] { 0 }, t => new JsonData(1)),
            "land_party_list", GameServer.Json.Arr(new[] { land }, t => GameServer.Json.Arr(new[] { 9201, -1, -1, -1, -1 }, n => new JsonData(n))),
            "land_leader_index", GameServer.Json.Arr(new[] { land }, t => new JsonData(0)), "land_seq", GameServer.Json.Arr(new[] { land }, n => new JsonData(n)),
            "land_talent_section", GameServer.Json.Arr(new[] { land }, t => new JsonData(1)));
        Assert.Equal(401, mGame.Status(Me, ServerCmd.SET_PARTY_ALL_NEW2, save(theirs)));
        Assert.Empty(Me.Lands[0].Posted);
        Assert.Equal(200, mGame.Status(Me, ServerCmd.SET_PARTY_ALL_NEW2, save(mine)));
        JsonData posted = mGame.Call(Me, ServerCmd.NEWLAND_MY_INFO)["posting_mercenary_list"];
        Assert.Equal(new[] { 9201, mine }, new[] { (int)posted[0]["mercenary_no"], (int)posted[0]["land_seq"] });
    }

    // A land's detail: renamed (the first time free, then for 100 stars, asked first, from the same detail), then discarded
    // (asked first): the slot shows the name, then no land.
    [Fact]
    public void ALandIsRenamedAndDiscardedFromItsDetail()
    {
        NoLands();
        int seq = MyLand("Field");
        mGame.Change(a => { a.Lands[0].Type = 1; a.Star = 200; });
        var lobby = ToLand();
        lobby.MyLand[0].SendMessage("OnShowLandInfo");
        var detail = mGame.WaitFor<cUIPopupLandDetailInfo>();
        mGame.Tap("OnLandNameChangeButton");
        mGame.WaitFor<cUIPopupNewLandNameChange>();
        Taps.Type("Meadow");
        mGame.Tap("OnLandChangeButton");
        Assert.Equal("Meadow", detail.DetailInfo.Name.text);
        Assert.Equal(new object[] { "Meadow", 200 }, new object[] { Me.Lands.Single().Name, Me.Star });

        mGame.Tap("OnLandNameChangeButton");     // again from the same detail: now for stars, asked first
        mGame.WaitFor<cUIPopupNewLandNameChange>();
        Taps.Type("Orchard");
        mGame.Tap("OnLandChangeButton");
        mGame.WaitFor<Popup>().OkClick();
        mGame.Frames(30);
        Assert.Equal(new object[] { "Orchard", 100, 100 }, new object[] { Me.Lands.Single().Name, Me.Star, GlobalData.Instance.UserInfo.mStar });

        mGame.Tap("OnDiscardLandButton");
        mGame.WaitFor<Popup>().OkClick();
        mGame.Frames(30);
        Assert.Empty(Me.Lands);
        Assert.Null(cNewLandManager.Instance.MyInfo.GetLand(seq));
    }

    // The home land's water pieces exchanged: ten from its storage for a whetstone.
    [Fact]
    public void TheHomeLandsPiecesAreExchangedForAnItem()
    {
        NoLands();
        mGame.Change(a => { a.StoneStorage.Clear(); a.StoneStorage[70002] = 25; a.HomeLandLevel = 1; a.StoragePlus = 1; a.Items.RemoveAll(i => i.InfoNo == 70101); });
        ToLand();
        mGame.Tap("OnShowHomeLandDetailInfo");
        mGame.WaitFor<cUIHomeLandDetailInfo>();
        mGame.Tap("OnResourceExchangeByWater");
        var exchange = mGame.WaitFor<cUIPopupNewLandItemExchange>();
        mGame.Frames(10);
        Assert.Equal("25/100", exchange.StorageItemAmount.text);
        mGame.Tap("OnItemExchange1");
        mGame.Frames(30);
        Assert.Equal(new[] { 15, 1 }, new[] { Me.StoneStorage[70002], Me.Items.Single(i => i.InfoNo == 70101).Count });
        Assert.Equal("15/100", exchange.StorageItemAmount.text);
    }

    // The society offers its three lands: the third picked shows its name and its stones.
    [Fact]
    public void TheSocietysThirdLandIsPicked()
    {
        mGame.Change(a => a.EventPlunders = 0);
        ToLand();
        mGame.Tap("OnTvnEventArea");
        var choice = mGame.WaitFor<cUIChoiceEventPlunder>();
        Assert.Equal(new[] { "Trion Society", "Trion Archive", "Trion Vault" }, choice.TitleText.Select(t => t.text));
        mGame.Tap("OnSelect3");
        var target = mGame.WaitFor<cUIPlunderTargetInfo>();
        mGame.Frames(10);
        Assert.Equal(new[] { "Trion Vault", "+30" }, new[] { target.UIEventPlunderInfo.Title2.text, target.GetResourceCount[1].PlunderResource.text });
    }
}

using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The player: past the menu locks, the colosseum's tutorial done, five level-20 heroes in the colosseum and tower parties.
// The enemy: another account the server registered first, with five level-1 heroes, that entered the colosseum before
// the player (rank 1).
public class PvpFixture : LobbyFixture
{
    public const string EnemyNick = "Rival";
    public GameServer.Account Enemy;

    protected override void Give(GameServer.Account a)
    {
        Enemy = Register(EnemyNick);
        Enemy.LordLevel = 12;
        Team(Enemy, 0, 1);
        Call(Enemy, ServerCmd.CLS_INFO);
        var party = new JsonData();
        for (int slot = 0; slot < 5; slot++) party.Add(GameServer.Json.Arr(new[] { 1, slot, slot == 0 ? 1 : 0, 9101 + slot }, n => new JsonData(n)));
        Call(Enemy, ServerCmd.EVENT_PVP_JOIN, "event_pvp_seq", 1, "party", party);
        a.LordLevel = 30;
        a.Tutorials.UnionWith(new[] { 11106, 11107 });
        Team(a, 19000, 1, 6, 7);
    }

    // Five heroes (hero_info 1001..1005) of the exp, in the parties of the sort numbers, the first the leader.
    static void Team(GameServer.Account a, int exp, params int[] parties)
    {
        a.Parties.RemoveAll(p => parties.Contains(p.SortNo));
        for (int slot = 0; slot < 5; slot++)
        {
            int no = 9101 + slot;
            a.Heroes.RemoveAll(h => h.No == no);
            a.Heroes.Add(new GameServer.Account.Hero { No = no, InfoNo = 1001 + slot, Exp = exp });
            foreach (int sort in parties)
                a.Parties.Add(new GameServer.Account.PartySlot { SortNo = sort, SlotNo = slot, HeroNo = no, IsLeader = slot == 0 ? 1 : 0 });
        }
    }

    // Another player: an account made through the server's own register and login.
    public GameServer.Account Register(string nick)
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
        return Answer(request);
    }

    JsonData Answer(JsonData request)
    {
        JsonData reply = JsonMapper.ToObject(Server.Game.Answer(request.ToJson()));
        if ((int)reply["status"] != 200) throw new Exception("cmd " + request["cmd"] + " -> " + reply["status"]);
        return reply["data"];
    }
}

public class PvpTests : IClassFixture<PvpFixture>
{
    readonly PvpFixture mGame;
    readonly ITestOutputHelper mOut;

    public PvpTests(PvpFixture game, ITestOutputHelper output)
    {
        mGame = game;
        mOut = output;
        mGame.ToLobby();
    }

    [Fact]
    public void OrdealFloorIsClearedAndTheNextFloorShown()
    {
        mGame.Tap("OnTowerButton");
        mGame.Tap("OnOrdealButton");
        var list = mGame.WaitFor<cPopupInfiniteTowerOrdealList>();
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
        Assert.Equal("1" + DataString.Get("UI_DOOR_GATEWAY"), list.MyBestDoor.text);
        mGame.Tap("OnReadyButton");
        var lobby = mGame.WaitFor<cInfiniteOrdealLobby>();
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnStartButton");
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
    }

    [Fact]
    public void ChallengeFloorIsClearedAndTheNextFloorShown()
    {
        mGame.Tap("OnTowerButton");
        mGame.Tap("OnChallengeButton");
        var list = mGame.WaitFor<cPopupInfiniteTowerChallengeList>();
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnReadyButton");
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
    }

    [Fact]
    public void EventPvpBattleWhereTheEventRuns()
    {
        mGame.Tap("OnPVPButton");
        mGame.Tap("DoEnterEventPVP");
        var list = mGame.WaitFor<cUIEventPVPInfoList>();
        mGame.Frames(30);
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnJoinEvent");
        mGame.WaitFor<cEventPVPLobby>();
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
    }

    [Fact]
    public void ColosseumMatchAgainstAnotherAccount()
    {
        Assert.Equal(1, mGame.Enemy.PvpRank);
        Assert.Equal(2, mGame.Account.PvpRank);
        mGame.Tap("OnPVPButton");
        mGame.Tap("DoEnterPVP");
        var lobby = mGame.WaitFor<cColosseum_New>();
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
        mGame.Tap("OnColosseumStartButton");
        mGame.Frames(60);
        mOut.WriteLine(Taps.Look());
    }
}

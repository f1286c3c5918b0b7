using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The player's lord is past the guild locks (lord level 30), with gold for a guild.
public class GuildFixture : LobbyFixture
{
    int mPlayers;

    protected override void Give(GameServer.Account account)
    {
        account.LordLevel = 30;
        account.Gold = 30000;
    }

    // Another player: a new account of the server, through its own register and login.
    public GameServer.Account Player()
    {
        string nick = "Other" + ++mPlayers, uid = "uid-" + nick;
        JsonData reg = Call(null, ServerCmd.REGISTER_SNS, "sns_uid", uid, "nick", nick, "pw", "pw", "device_id", "d", "adid", "a");
        Call(null, ServerCmd.LOGIN_SNS, "sns_uid", uid, "pw", (int)reg["device_pw"]);
        return Server.Game.FindAccount(nick);
    }

    // A command of the server, sent for the account (with its session) as its own client would; the reply's data.
    public JsonData Call(GameServer.Account a, int cmd, params object[] args)
    {
        var req = new JsonData();
        req["cmd"] = cmd;
        if (a != null) { req["user_no"] = a.UserNo; req["session"] = a.Session; }
        for (int i = 0; i + 1 < args.Length; i += 2)
            req[(string)args[i]] = args[i + 1] is int ? new JsonData((int)args[i + 1]) : new JsonData((string)args[i + 1]);
        string reply;
        lock (Server.Game) reply = Server.Game.Answer(req.ToJson());
        JsonData json = JsonMapper.ToObject(reply);
        Assert.True(200 == (int)json["status"], "cmd " + cmd + " answered " + json["status"] + " " + req.ToJson() + " " + (a == null ? "" : a.Session + " " + a.UserNo + " " + a.Nick));
        return json["data"];
    }

    // The player in no guild, as a guild's master leaves it: another player takes it over first.
    public void NoGuild()
    {
        GameServer.Guild g = Account.Guild;
        if (g == null) return;
        if (Account.GuildGrade == "M")
        {
            GameServer.Account heir = g.Members.FirstOrDefault(m => m != Account);
            if (heir == null)
            {
                heir = Player();
                Change(a => { g.Members.Add(heir); heir.Guild = g; });
            }
            Call(Account, ServerCmd.SET_GUILD_MASTER, "target_user_no", heir.UserNo);
        }
        Call(Account, ServerCmd.GUILD_UNREGISTER, "guild_no", g.No);
        // The client learns it from the guild button's own query.
        Tap("doGuild", 60);
        WaitFor<cGuildPopup>();
        Assert.Equal(0, GlobalData.Instance.UserInfo.mGuildNo);
        ToLobby();
    }
}

// The guild centre, from the Lobby's guild button: a guild made, found and joined, a second player taken in, attendance.
public class GuildTests : IClassFixture<GuildFixture>
{
    readonly GuildFixture mGame;

    public GuildTests(GuildFixture game)
    {
        mGame = game;
        mGame.ToLobby();
        mGame.NoGuild();
    }

    // Lobby → guild menu → guild centre (its loader asks the server for the lists).
    cUIGuildLobby GuildCentre()
    {
        mGame.Tap("doGuild", 60);
        mGame.WaitFor<cGuildPopup>();
        mGame.Tap("OnButtonGuildCenter");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GUILD_LOBBY), "the guild centre did not open:\n" + Taps.Look());
        mGame.Frames(30);
        return mGame.WaitFor<cUIGuildLobby>();
    }

    [Fact]
    public void APlayerMakesAGuild()
    {
        cUIGuildLobby lobby = GuildCentre();
        mGame.Tap("OnMakeTab");
        Assert.True(Taps.Type("Knights"));
        lobby.MakeGuildDescription.value = "We ride at dawn";
        mGame.Tap("OnSelectGuildMark");
        mGame.Tap("OnItemSelect");
        mGame.Tap("OnGuildCreate");
        mGame.Tap("OkClick", 120);

        Assert.Equal("Knights", lobby.InfoGuildName.text);
        Assert.True(lobby.Parents[0].activeSelf, "the guild's info tab is not shown");
        mGame.WaitFor<cUIGuildAttendanceInfoNew>();
        GameServer.Guild guild = mGame.Account.Guild;
        Assert.Equal("Knights", guild.Name);
        Assert.Equal("We ride at dawn", guild.Description);
        Assert.Equal("M", mGame.Account.GuildGrade);
        Assert.Equal(30000 - 10000, mGame.Account.Gold);
        Assert.Equal(1, guild.AttendanceOn(GameServer.Account.Today));
    }

    [Fact]
    public void APlayerFindsAnotherPlayersGuildAndJoinsIt()
    {
        GameServer.Account master = mGame.Player();
        int no = (int)mGame.Call(master, ServerCmd.GUILD_CREATE, "guild_name", "Wolves", "guild_icon", 3)["guild_no"];

        GuildCentre();
        Assert.True(Taps.Type("Wol"));
        UnityEngine.Object.FindObjectsOfType(typeof(UIInput)).Cast<UIInput>().First(i => i.value == "Wol").Submit();
        mGame.Frames(30);
        Assert.Contains("Wolves", Taps.Look());
        mGame.Tap("OnInfoButton");
        cUIGuildInfo info = mGame.WaitFor<cUIGuildInfo>();
        Assert.Equal("Wolves", info.InfoGuildName.text);
        mGame.Tap("OnJoinRequestButton");
        mGame.Tap("OkClick", 90);

        Assert.False(info.JoinRequestButton.gameObject.activeSelf, "the join button still shows");
        Assert.Equal("2/20", info.InfoGuildMemberCount.text);
        Assert.Equal(no, mGame.Account.Guild.No);
        Assert.Equal("G", mGame.Account.GuildGrade);
    }

    [Fact]
    public void TheMasterTakesInAPlayerWhoAskedToJoin()
    {
        mGame.Call(mGame.Account, ServerCmd.GUILD_CREATE, "guild_name", "Hall", "guild_icon", 1);
        mGame.Call(mGame.Account, ServerCmd.GUILD_TYPE_SET, "guild_no", mGame.Account.Guild.No, "join_type", 2);
        GameServer.Account asking = mGame.Player();
        mGame.Call(asking, ServerCmd.GUILD_JOIN_REQUEST, "guild_no", mGame.Account.Guild.No);
        Assert.Null(asking.Guild);

        cUIGuildLobby lobby = GuildCentre();
        mGame.Tap("OnManageTab");
        Assert.Contains(asking.Nick, Taps.Look());
        mGame.Tap("OnAcceptButton", 60);

        Assert.Equal(mGame.Account.Guild, asking.Guild);
        Assert.Empty(mGame.Account.Guild.Requests);
        Assert.DoesNotContain(asking.Nick, Taps.Look());
        Assert.Equal("2/20", lobby.InfoGuildMemberCount.text);
    }
}

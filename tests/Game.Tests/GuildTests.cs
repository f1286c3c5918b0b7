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
        account.Gold = 1000000;
        account.AddItem(22001, 10);     // siege timber, a raid weapon's material
        // Five level-20 heroes (hero_info 1001..1005) for the guild's battles; the first teams are made of them.
        for (int slot = 0; slot < 5; slot++)
            account.Heroes.Add(new GameServer.Account.Hero { No = 9101 + slot, InfoNo = 1001 + slot, Exp = 19000 });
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

    // The player in no guild: it leaves from the guild centre (a master hands the guild to another member first; a master
    // alone ends it).
    public void NoGuild()
    {
        GameServer.Guild g = Account.Guild;
        if (g == null) return;
        GameServer.Account heir = g.Members.FirstOrDefault(m => m != Account);
        if (Account.GuildGrade == "M" && heir != null)
            Call(Account, ServerCmd.SET_GUILD_MASTER, "target_user_no", heir.UserNo);
        GuildCentre();
        Tap("OnUnregisterButton");
        Tap("OkClick", 60);
        Assert.Null(Account.Guild);
        ToLobby();
    }

    // The player's own guild, made by its own command (the client learns it at the guild button).
    public GameServer.Guild MyGuild(string name)
    {
        Call(Account, ServerCmd.GUILD_CREATE, "guild_name", name, "guild_icon", 2);
        return Account.Guild;
    }

    // Lobby → guild menu → guild centre (its loader asks the server for the lists).
    public cUIGuildLobby GuildCentre()
    {
        GuildMenu();
        Tap("OnButtonGuildCenter");
        Assert.True(RunUntil(() => Scene == SceneLevel.GUILD_LOBBY), "the guild centre did not open:\n" + Taps.Look());
        Frames(30);
        return WaitFor<cUIGuildLobby>();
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

    cUIGuildLobby GuildCentre() { return mGame.GuildCentre(); }

    GameServer.Guild MyGuild(string name) { return mGame.MyGuild(name); }

    [Fact]
    public void APlayerMakesAGuild()
    {
        int gold = mGame.Account.Gold;
        cUIGuildLobby lobby = GuildCentre();
        mGame.Tap("OnMakeTab");
        Assert.True(Taps.Type("Knights"));
        Assert.True(Taps.Type("We ride at dawn", 2));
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
        Assert.Equal(gold - 10000, mGame.Account.Gold);
        Assert.Equal(1, guild.AttendanceOn(GameServer.Account.Today));
    }

    [Fact]
    public void APlayerFindsAnotherPlayersGuildAndJoinsIt()
    {
        GameServer.Account master = mGame.Player();
        int no = (int)mGame.Call(master, ServerCmd.GUILD_CREATE, "guild_name", "Wolves", "guild_icon", 3)["guild_no"];

        GuildCentre();
        Assert.True(Taps.Type("Wol"));
        mGame.Tap("OnGuildSearchSubmit");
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
    public void APlayerTakesBackItsRequestToAGuildThatFilledUp()
    {
        GameServer.Account master = mGame.Player();
        int no = (int)mGame.Call(master, ServerCmd.GUILD_CREATE, "guild_name", "Lions", "guild_icon", 4)["guild_no"];
        mGame.Call(master, ServerCmd.GUILD_TYPE_SET, "guild_no", no, "join_type", 2);
        mGame.Call(mGame.Account, ServerCmd.GUILD_JOIN_REQUEST, "guild_no", no);
        while (master.Guild.Members.Count < 20)     // others are taken in until the guild is full
        {
            GameServer.Account other = mGame.Player();
            mGame.Call(other, ServerCmd.GUILD_JOIN_REQUEST, "guild_no", no);
            mGame.Call(master, ServerCmd.GUILD_JOIN_ACCEPT, "guild_no", no, "request_type", 1, "target_user_no", other.UserNo);
        }

        GuildCentre();
        Assert.True(Taps.Type("Lio"));
        mGame.Tap("OnGuildSearchSubmit");
        mGame.Tap("OnInfoButton");
        cUIGuildInfo info = mGame.WaitFor<cUIGuildInfo>();
        Assert.Equal("20/20", info.InfoGuildMemberCount.text);
        Assert.Equal("Join request cancel", info.JoinRequestText.text);
        mGame.Tap("OnJoinRequestButton");
        mGame.Tap("OkClick", 90);

        Assert.Equal("Join request", info.JoinRequestText.text);
        Assert.DoesNotContain(mGame.Account, master.Guild.Requests);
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

    [Fact]
    public void TheMasterSetsTheNoticeDescriptionAndJoinType()
    {
        GameServer.Guild guild = MyGuild("Manor");
        cUIGuildLobby lobby = GuildCentre();
        mGame.Tap("OnManageTab");
        lobby.ManageNotice.value = "Raid at nine";
        mGame.Tap("OnGuildNotice");
        lobby.ManageDescription.value = "Friendly folk";
        mGame.Tap("OnGuildDescription");
        mGame.Tap("OnGuildTypeSelectionParent");
        Assert.True(Taps.Tap("OnGuildTypeSelectionChange", 2));
        mGame.Frames(30);

        Assert.Equal("Raid at nine", lobby.InfoNotice.text);
        Assert.Equal("Friendly folk", lobby.InfoDescription.text);
        Assert.Equal("Joining on request", lobby.ManageJoinType.text);
        Assert.Equal("Raid at nine", guild.Notice);
        Assert.Equal("Friendly folk", guild.Description);
        Assert.Equal(2, guild.JoinType);
    }

    [Fact]
    public void AMemberLeavesTheGuild()
    {
        GameServer.Account master = mGame.Player();
        mGame.Call(master, ServerCmd.GUILD_CREATE, "guild_name", "Inn", "guild_icon", 4);
        mGame.Call(mGame.Account, ServerCmd.GUILD_JOIN_REQUEST, "guild_no", master.Guild.No);
        cUIGuildLobby lobby = GuildCentre();
        mGame.Tap("OnUnregisterButton");
        mGame.Tap("OkClick", 60);

        Assert.True(lobby.Tabs[2].activeSelf, "the make tab of a player in no guild is not shown");
        Assert.Null(mGame.Account.Guild);
        Assert.DoesNotContain(mGame.Account, master.Guild.Members);
    }

    [Fact]
    public void TheMasterAloneEndsTheGuild()
    {
        GameServer.Guild guild = MyGuild("Camp");
        cUIGuildLobby lobby = GuildCentre();
        mGame.Tap("OnUnregisterButton");
        mGame.Tap("OkClick", 60);

        Assert.True(lobby.Tabs[2].activeSelf, "the make tab of a player in no guild is not shown");
        Assert.Null(mGame.Account.Guild);
        Assert.DoesNotContain(guild, mGame.Server.Game.Guilds);
    }

    [Fact]
    public void TheGuildRanksShowTheGuildBehindItsRival()
    {
        GameServer.Account rival = mGame.Player();
        mGame.Call(rival, ServerCmd.GUILD_CREATE, "guild_name", "Rivals", "guild_icon", 5);
        GameServer.Account member = mGame.Player();
        mGame.Call(member, ServerCmd.GUILD_JOIN_REQUEST, "guild_no", rival.Guild.No);
        foreach (GameServer.Account one in new[] { rival, member }) mGame.Call(one, ServerCmd.GUILD_SET_ATTENDANCE);
        GameServer.Guild guild = MyGuild("Behind");
        mGame.Tap("doGuild", 60);
        mGame.WaitFor<cGuildPopup>();
        PopupBase.DestroyAllPopup();
        mGame.Frames(5);
        mGame.GuildMenu();
        mGame.Tap("OnButtonGuildRanking", 60);
        cUIGuildRanking ranking = mGame.WaitFor<cUIGuildRanking>();

        // By this week's guild points: the rival is the guild just above.
        var ranked = mGame.Server.Game.Guilds.OrderByDescending(g => g.Gp).ThenBy(g => g.No).ToList();
        Assert.Equal("Behind", ranking.RankingReward.MyName.text);
        Assert.Equal(ranked[ranked.IndexOf(guild) - 1].Name, ranking.RankingReward.RivalName.text);
        Assert.True(rival.Guild.Gp > guild.Gp);
    }

    [Fact]
    public void TheGuildGoesUpALevelWhenAMemberAttends()
    {
        GameServer.Guild guild = MyGuild("Rising");
        mGame.Call(mGame.Account, ServerCmd.GUILD_SET_ATTENDANCE);
        mGame.Tap("doGuild", 60);
        Assert.Equal("1", mGame.WaitFor<cGuildPopup>().mLabelLevel.text);
        mGame.ToLobby();
        // A second member's attendance brings the guild's fame to the next level's need (guild_info level 2).
        mGame.Change(a => { guild.FameExp = 90; guild.PeaceExp = 50; guild.ResearchExp = 50; });
        GameServer.Account member = mGame.Player();
        mGame.Call(member, ServerCmd.GUILD_JOIN_REQUEST, "guild_no", guild.No);
        mGame.Call(member, ServerCmd.GUILD_SET_ATTENDANCE);
        Assert.Equal(2, guild.Level);

        mGame.Tap("doGuild", 60);
        cUIGuildLevelUpPopup levelUp = mGame.WaitFor<cUIGuildLevelUpPopup>();
        Assert.Equal("2", mGame.WaitFor<cGuildPopup>().mLabelLevel.text);
    }

    [Fact]
    public void TheMasterSendsAMessageToEveryMember()
    {
        GameServer.Guild guild = MyGuild("Post");
        GameServer.Account member = mGame.Player();
        mGame.Call(member, ServerCmd.GUILD_JOIN_REQUEST, "guild_no", guild.No);
        int gold = mGame.Account.Gold;
        cUIGuildLobby lobby = GuildCentre();
        mGame.Tap("OnManageTab");
        lobby.ManageGuildMessage.value = "Meet at the gate";
        mGame.Tap("OnGuildMessage");
        mGame.Tap("OkClick", 60);

        Assert.Equal("", lobby.ManageGuildMessage.value);
        Assert.Equal(gold - int.Parse(lobby.SendMessageCost.text.Replace(",", "")), mGame.Account.Gold);
        Assert.Contains(member.Mails, m => m.Msg == "Meet at the gate" && m.SendUserNo == mGame.Account.UserNo);
        Assert.Contains(mGame.Account.Mails, m => m.Msg == "Meet at the gate");
    }

    [Fact]
    public void AMemberTakesTheRewardOfYesterdaysAttendance()
    {
        GameServer.Guild guild = MyGuild("Watch");
        // The player has been in the guild since yesterday, when one member came (guild_attendance_reward_info: level 1, one member).
        mGame.Change(a => { a.GuildJoinDay = GameServer.Account.Today - 1; guild.Attendance[GameServer.Account.Today - 1] = 1; });
        mGame.Tap("doGuild", 60);
        cUIGuildAttendanceInfoNew attendance = mGame.WaitFor<cUIGuildAttendanceInfoNew>();
        Assert.True(attendance.RewardButton.activeSelf, "the reward cannot be taken");
        mGame.Tap("OnReceiveReward", 60);

        Assert.False(attendance.RewardButton.activeSelf, "the reward can be taken again");
        Assert.True(attendance.RewardNoneButton.activeSelf, "the reward is not shown as taken");
        // The reward's popup (one at a time for the whole game: a popup destroyed unclosed holds the next back) is closed.
        if (UnityEngine.Object.FindObjectOfType(typeof(cUIPopupSimpleRewardAlram)) != null) mGame.Tap("doClose");
        Assert.Equal(1, mGame.Account.Items.First(i => i.InfoNo == 20001).Count);
        Assert.Equal(GameServer.Account.Today, mGame.Account.GuildRewardDay);
    }

    [Fact]
    public void AMemberMakesACatapultFromTimber()
    {
        MyGuild("Forge");
        int gold = mGame.Account.Gold, timber = mGame.Account.ItemOf(22001).Count;
        mGame.GuildMenu();
        mGame.Tap("OnButtonWeaponMake");
        cUIWeaponMakeListItem row = mGame.WaitFor<cUIWeaponMakePopup>().Items[0];
        Assert.Equal(timber + " / 5", row.MaterialOwnCount.text);
        mGame.Tap("OnMakeButton");
        mGame.WaitFor<cUIAskWeaponMake>();
        mGame.Tap("doMake", 60);

        mGame.WaitFor<cUIWeaponReceipt>();
        Assert.Equal((timber - 5) + " / 5", row.MaterialOwnCount.text);
        Assert.Equal(1, mGame.Account.ItemOf(23001).Count);
        Assert.Equal(timber - 5, mGame.Account.ItemOf(22001).Count);
        Assert.Equal(gold - 2000, mGame.Account.Gold);
        Assert.Equal(10, mGame.Account.Guild.ResearchExp);
    }

    [Fact]
    public void TheMasterMakesAMemberAnElderOnTheirPage()
    {
        GameServer.Guild guild = MyGuild("Order");
        GameServer.Account member = mGame.Player();
        mGame.Call(member, ServerCmd.GUILD_JOIN_REQUEST, "guild_no", guild.No);
        cUIGuildLobby lobby = GuildCentre();
        cUIGuildMemberListItem row = lobby.GuildMemberScrollView.GetComponentsInChildren<cUIGuildMemberListItem>().First(r => r.NickName.text == member.Nick);
        row.SendMessage("OnVisitButton");
        cLobbyVisitFriend page = mGame.WaitFor<cLobbyVisitFriend>();
        Assert.True(page.mElderAppointObject.activeSelf, "the master cannot appoint the member");
        mGame.Tap("doAppointElder");
        mGame.Tap("OkClick", 60);

        Assert.True(page.mElderDismissalObject.activeSelf, "the elder cannot be dismissed");
        Assert.False(page.mElderAppointObject.activeSelf, "the elder can be appointed again");
        Assert.Equal("E", member.GuildGrade);
    }
}

// The player of GuildFixture, the master of a guild from the start (the server's own guild state, set at register).
public class GuildMemberFixture : GuildFixture
{
    protected override void Give(GameServer.Account account)
    {
        base.Give(account);
        Server.Game.NewGuild(account, "Founders", 1);
    }
}

// The guild's battles and the raids, from the Lobby: the guild battle, the guild's raid boss, the nether gate's boss.
public class GuildBattleTests : IClassFixture<GuildMemberFixture>
{
    readonly GuildMemberFixture mGame;

    public GuildBattleTests(GuildMemberFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    [Fact]
    public void AGuildMemberStartsTheGameInTheGuild()
    {
        // The title's steps of a member (GuildInfo, GuildStruggleMyInfo, GuildStruggleCheckReward) led to the Lobby.
        Assert.Equal(mGame.Account.Guild.No, GlobalData.Instance.UserInfo.mGuildNo);
        Assert.Equal(mGame.Account.StruggleAp, cGuildStruggleManager.Instance.MyInfo.curr_battle_ap);
    }

    [Fact]
    public void AMemberFightsTheGuildBattleForTheGuildsScore()
    {
        GameServer.Guild guild = mGame.Account.Guild;
        int gold = mGame.Account.Gold, gp = guild.Gp, before = guild.BattleScores.Where(x => x.Member == mGame.Account).Sum(x => x.Score);
        mGame.Tap("OnSuppernssion");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GUILD_BATTLE_TEAM_LOBBY), "the guild battle's lobby did not open:\n" + Taps.Look());
        mGame.WaitFor<cGuildBattleTeamLobby>();
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandFriendChoice>();
        mGame.Tap("doBattleStart");
        cUIGuildBattlePopup result = mGame.WaitFor<cUIGuildBattlePopup>(6000);
        mGame.Frames(30);

        int score = guild.BattleScores.Where(x => x.Member == mGame.Account).Sum(x => x.Score) - before;
        Assert.True(score > 0, "the battle gave no score");
        Assert.Equal("+" + score.ToString("#,##0"), result.CurrentScore.text);
        Assert.Equal(gp + score, guild.Gp);
        Assert.True(mGame.Account.Gold > gold, "the monsters gave no gold");
        Assert.Null(mGame.Account.GuildBattle);
    }

    [Fact]
    public void TheGuildCallsItsRaidBossAndAMemberFightsIt()
    {
        GameServer.Guild guild = mGame.Account.Guild;
        mGame.GuildMenu();
        mGame.Change(a => guild.Gp = 100);     // the points the call costs
        mGame.Tap("OnGuildRaid");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GUILD_RAID_SELECT), "the guild's raids did not open:\n" + Taps.Look());
        mGame.WaitFor<cUIGuildRaidList>();
        mGame.Frames(30);
        mGame.Tap("doSummonGuildRaid");
        Assert.Contains("(Lv20 Easy)", mGame.WaitFor<cUIGlobalRaidSummon>().SummonDesc.text);
        mGame.Tap("DoSummonRaidBoss");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GUILD_RAID_TEAM_LOBBY), "the raid's lobby did not open:\n" + Taps.Look());
        mGame.WaitFor<cGuildRaidTeamLobby>();
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandWeaponChoice>();
        mGame.Tap("doBattleStart");
        cUIGuildRaidWinPopup result = mGame.WaitFor<cUIGuildRaidWinPopup>(9000);
        mGame.Frames(30);

        GameServer.Raid raid = mGame.Server.Game.Raids.Single(x => x.Guild == guild);
        GameServer.Raid.Score mine = raid.Scores[mGame.Account];
        Assert.True(mine.Damage > 0, "the battle dealt the boss no damage");
        Assert.Equal(1, mine.Battles);
        Assert.Equal(raid.MaxHp - mine.Damage, raid.Hp);
        Assert.Equal(0, guild.Gp);
        Assert.Equal(mine.Damage.ToString("#,##0"), result.TotalDamage.text);
    }

    [Fact]
    public void APlayerFightsTheNetherGatesBoss()
    {
        int ap = mGame.Account.Ap;
        mGame.Tap("OnRaidButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.RAID_SELECT), "the raids did not open:\n" + Taps.Look());
        cUIRaidList list = mGame.WaitFor<cUIRaidList>();
        mGame.Frames(30);
        // The nether gate's boss: level 25 (boss_Battle_info 902).
        list.RaidScrollView.GetComponentsInChildren<cUIRaidBossListItem>().First(r => r.Name.text.StartsWith("Lv25")).SendMessage("doJoinRaid");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GLOBAL_BOSS_TEAM_LOBBY), "the raid's lobby did not open:\n" + Taps.Look());
        mGame.WaitFor<cGlobalRaidTeamLobby>();
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandWeaponChoice>();
        mGame.Tap("doBattleStart");
        cUIGlobalRaidWinPopup result = mGame.WaitFor<cUIGlobalRaidWinPopup>(9000);
        mGame.Frames(30);

        GameServer.Raid raid = mGame.Server.Game.Raids.Single(x => x.Guild == null && x.Scores.ContainsKey(mGame.Account));
        GameServer.Raid.Score mine = raid.Scores[mGame.Account];
        Assert.True(mine.Damage > 0, "the battle dealt the boss no damage");
        Assert.Equal(raid.MaxHp - mine.Damage, raid.Hp);
        Assert.Equal(ap - raid.NeedAp, mGame.Account.Ap);
        Assert.Equal(mine.Damage.ToString("#,##0"), result.TotalDamage.text);
    }
}

// A lord past the menu locks with five level-20 heroes in the mission party, Riverlands cleared (Pinewood, where the hidden boss
// of boss_Battle_info 101 appears, is open).
public class FriendRaidFixture : GuildFixture
{
    protected override void Give(GameServer.Account account)
    {
        base.Give(account);
        for (int slot = 0; slot < 5; slot++)
            account.Parties.Add(new GameServer.Account.PartySlot { SortNo = 2, SlotNo = slot, HeroNo = 9101 + slot, IsLeader = slot == 0 ? 1 : 0 });
        for (int stage = 10101; stage <= 10108; stage++)
        {
            account.ClearedStages.Add(stage);
            account.Stage(stage).BestStar = 3;
            account.Stage(stage).ClearCount = 1;
        }
    }
}

// The hidden boss (the friend raid): found after a stage won, fought from the Lobby.
public class FriendRaidTests : IClassFixture<FriendRaidFixture>
{
    readonly FriendRaidFixture mGame;

    public FriendRaidTests(FriendRaidFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    [Fact]
    public void AHiddenBossIsFoundAfterAStageWon()
    {
        // The world map, Pinewood's tile (world 2), its first stage.
        mGame.Tap("doGoBattleField");
        mGame.Tap("OnMission");
        c3DMapWorldItem world = null;
        Assert.True(mGame.RunUntil(() => (world = UnityEngine.Object.FindObjectsOfType(typeof(c3DMapWorldItem)).Cast<c3DMapWorldItem>()
            .FirstOrDefault(w => w.mWorldNo == 2)) != null, 600), "no Pinewood on the map:\n" + Taps.Look());
        mGame.Frames(60);
        world.SendMessage("doSelectItem");
        c3DMapStageInfoItem stage = null;
        Assert.True(mGame.RunUntil(() => (stage = UnityEngine.Object.FindObjectsOfType(typeof(c3DMapStageInfoItem)).Cast<c3DMapStageInfoItem>()
            .FirstOrDefault(i => i.mForm != null && i.mForm.stage_info_no == 10201)) != null, 600), "no stage 10201 on the map:\n" + Taps.Look());
        mGame.Frames(30);
        stage.SendMessage("doSelectItem");
        mGame.WaitFor<cUIStageInfo>();
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 600), "no mission lobby:\n" + Taps.Look());
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandFriendChoice>();
        mGame.Tap("doBattleStart");
        mGame.WaitFor<cUIMissionSuccessPopupNew>(9000);
        mGame.WaitFor<cUILordLevelUp>();
        mGame.CloseOverResult();
        mGame.Tap("OnGotoFieldButton");
        cFriendBossFound found = mGame.WaitFor<cFriendBossFound>();
        mGame.Frames(30);

        // Pinewood's hidden boss (boss_Battle_info 101), the player's, fought on the stage's map.
        GameServer.Raid raid = mGame.Server.Game.Raids.Single(x => x.Owner == mGame.Account);
        Assert.Equal(101, raid.BossBattleInfoNo);
        Assert.Equal("map_field_102", raid.Map);
        Assert.Equal("LV.10", found.BossLevel.text);
        mGame.Tap("OnFight");
        cUIFriendRaidBossListItem row = mGame.WaitFor<cUIFriendRaidBossListItem>();
        mGame.Frames(30);
        Assert.Equal(mGame.Account.Nick, row.Detect_Player.text);
        Assert.Equal(raid.Hp + "/" + raid.MaxHp, row.HP_Text.text);
    }

    [Fact]
    public void AFriendsHiddenBossIsFoughtFromTheLobby()
    {
        GameServer.Account friend = mGame.Player();
        mGame.Change(a => { a.Friends.Add(friend.UserNo); friend.Friends.Add(a.UserNo); });
        int seq = (int)mGame.Call(friend, ServerCmd.FRIEND_BOSS_CREATE, "map_name", "map_field_102", "world_no", 2, "stage_info_no", 10201)["raid_boss_seq"];
        mGame.Change(a => a.Ap = GameServer.Account.ApMax);     // full: none comes back during the test
        mGame.Tap("OnFriendBossButton");
        mGame.WaitFor<cUIFriendRaidBossListItem>();
        mGame.Frames(30);
        cUIFriendRaidBossListItem row = mGame.WaitFor<cUIFriendRaidList>().RaidScrollView.GetComponentsInChildren<cUIFriendRaidBossListItem>().Single(r => r.Detect_Player.text == friend.Nick);
        row.SendMessage("OnSelectButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.FRIEND_BOSS_TEAM_LOBBY), "the raid's lobby did not open:\n" + Taps.Look());
        mGame.Frames(30);
        mGame.Tap("OnBattleStartButton");
        mGame.WaitFor<cCommandFriendChoice>();
        mGame.Tap("doBattleStart");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == "BattleNormal", 900), "no battle:\n" + Taps.Look());
        mGame.WaitFor<cUIBattleMain>();
        if (cBattleTimer.Speed == 0) mGame.Tap("OnSpeedButton");
        cUIFriendRaidWinPopup result = mGame.WaitFor<cUIFriendRaidWinPopup>(9000);
        mGame.Frames(30);

        // The boss hurt by the player's damage; the party fell in the player's first battle against it, which gave its AP back.
        GameServer.Raid raid = mGame.Server.Game.Raids.Single(x => x.Seq == seq);
        GameServer.Raid.Score mine = raid.Scores[mGame.Account];
        Assert.True(mine.Damage > 0, "the battle dealt the boss no damage");
        Assert.Equal(raid.MaxHp - mine.Damage, raid.Hp);
        Assert.Equal(mine.Damage.ToString("#,##0"), result.TotalDamage.text);
        Assert.Equal(GameServer.Account.ApMax, mGame.Account.Ap);
    }
}

// The guild struggle, from the Lobby's siege button: the castles' spaces fought over by the guilds' members.
public class GuildStruggleFixture : GuildMemberFixture
{
    protected override void Give(GameServer.Account account)
    {
        base.Give(account);
        // The guild's heroes at their kinds' most and strengthened: the castle's stand-ins are the same kinds at their most.
        foreach (GameServer.Account.Hero hero in account.Heroes) { hero.Exp = 78000; hero.Strengthen = 5; }
        account.Heroes.Add(new GameServer.Account.Hero { No = 9106, InfoNo = 1001, Exp = 78000, Strengthen = 5 });    // in no team
    }

    // From the Lobby's siege button to the attack on the field's first space (space 1 of Stonekeep, held by no one: the castle's
    // stand-ins defend it), its team placed and kept, at the start's helper choice.
    public void ToAttack()
    {
        Tap("OnSiegeButton");
        Assert.True(RunUntil(() => LobbyFixture.Scene == SceneLevel.GUILD_STRUGGLE_LOBBY), "the struggle did not open:\n" + Taps.Look());
        WaitFor<cUIGuildStruggleLobby>();
        BeforeCountingHours();
        Tap("OnEnterGuildStruggle");
        WaitFor<cUIGuildStruggleMap>();
        Tap("OnCityInfo");
        WaitFor<cUIGuildStruggleCityInfo>();
        Tap("OnGotoSpaceStage");
        WaitFor<cUIGuildStruggleSpaceField>();
        Frames(30);
        UnityEngine.Object.FindObjectsOfType(typeof(cUI3DMapStruggleSpaceItem)).Cast<cUI3DMapStruggleSpaceItem>().First().SendMessage("OnSelectItem");
        WaitFor<cUIGuildStruggleSpaceInfo>();
        Tap("OnOccupySpace");
        var team = WaitFor<cUIGuildStruggleTeamLobby>().HeroManagementController.TeamUI;
        Frames(30);
        for (int slot = 0; slot < 5; slot++)     // the first a hero of no other team: its place is the attack's slot
        {
            UnityEngine.Object.FindObjectsOfType(typeof(cUIHeroManagementHeroListItem)).Cast<cUIHeroManagementHeroListItem>()
                .First(r => r.Hero != null && r.Hero.hero_no == (slot == 0 ? 9106 : 9101 + slot)).SendMessage("OnHeroClickButton");
            team.HeroItems[slot].SendMessage("OnItemClick");
            Frames(5);
        }
        Tap("OnTeamBatchButton");     // the attack team kept (the team management it opens is closed again)
        Tap("ClosePopup");
        Tap("OnStartButton");
        WaitFor<cCommandFriendChoice>();
    }
}

public class GuildStruggleTests : IClassFixture<GuildStruggleFixture>
{
    readonly GuildStruggleFixture mGame;

    public GuildStruggleTests(GuildStruggleFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    [Fact]
    public void AMemberTakesASpaceOfACastle()
    {
        int ap = mGame.Account.StruggleAp;
        mGame.ToAttack();
        mGame.Tap("doBattleStart");
        // The battle simulated, sent, then shown (cGuildStruggleBCLoader) to its result.
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == "BattleNormal", 3000), "no battle:\n" + Taps.Look());
        var win = mGame.WaitFor<cUIResultWinGuildStruggle>(6000);
        Assert.Equal("Stonekeep space 1", win.CastleSpaceName.text);
        GameServer.StruggleSpace held = mGame.Server.Game.StruggleSpaces.Single();
        Assert.Same(mGame.Account, held.Holder);
        Assert.Equal(new[] { 1001, 1 }, new[] { held.CastleNo, held.SpaceNum });
        Assert.Equal(5, held.Party.Count);
        Assert.Equal(ap - 1, mGame.Account.StruggleAp);

        // Ten minutes later the space has made its tokens (1 a minute) and the guild's points at the castle (2 a minute).
        mGame.Change(a => held.StartDt -= 600);
        mGame.Tap("OnGuildStruggleMap");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GUILD_STRUGGLE_LOBBY, 3000), "not back to the struggle:\n" + Taps.Look());
        cUIGuildStruggleMap map = mGame.WaitFor<cUIGuildStruggleMap>();
        mGame.Frames(30);
        Assert.Equal("Stonekeep", map.MyOccupySpace[0].mCastleName.text);
        Assert.Equal("10", map.MyOccupySpace[0].mOksaePoint.text);
        var castle = UnityEngine.Object.FindObjectsOfType(typeof(cUICityOccupyListItem)).Cast<cUICityOccupyListItem>().Single();     // the lobby's castles of the guild
        Assert.Equal("20", castle.OccupyPoint.text);
        mGame.Tap("ClosePopup");
        mGame.Tap("OnOccupyPointRank");     // the members by their points: the space's holder first
        mGame.Frames(30);
        var member = UnityEngine.Object.FindObjectsOfType(typeof(cUIStruggleOccupyPointRankListItem)).Cast<cUIStruggleOccupyPointRankListItem>()
            .Single(i => i.Score.text == "20");
        Assert.EndsWith(mGame.Account.Nick, member.Nickname.text);
        mGame.Tap("OnCloseOccupyPointRank");

        // The guild's battles (the lobby's history), the attack played again from what was sent.
        mGame.Tap("OnBattleHistory");
        mGame.WaitFor<cUIGuildStruggleHistory>();
        mGame.Tap("OnTabOffence");
        var battle = UnityEngine.Object.FindObjectsOfType(typeof(cUIGuildStruggleHistoryListItem)).Cast<cUIGuildStruggleHistoryListItem>().Single();
        battle.SendMessage("OnShowReplay");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == "BattleNormal", 3000), "no replay:\n" + Taps.Look());
        Assert.Equal(ECoreType.GuildStruggleReplay, GlobalData.Instance.CoreType);
        win = mGame.WaitFor<cUIResultWinGuildStruggle>(6000);
        Assert.True(win.obj_NoRewardInReplayRoot.activeSelf);
        Assert.Equal(ap - 1, mGame.Account.StruggleAp);
    }
}

// The guild struggle's start with no battle point left, on a server of its own (a space taken by the class above closes its
// castle to a second attack).
public class GuildStruggleNoPointFixture : GuildStruggleFixture
{
    protected override void Give(GameServer.Account account)
    {
        base.Give(account);
        account.StruggleAp = 0;
    }
}

public class GuildStruggleNoPointTests : IClassFixture<GuildStruggleNoPointFixture>
{
    readonly GuildStruggleNoPointFixture mGame;

    public GuildStruggleNoPointTests(GuildStruggleNoPointFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    // The start asks to buy a battle point for stars; the player says no, and the next tap on the start asks again.
    [Fact]
    public void TheStartAsksAgainForTheBattlePointRefused()
    {
        mGame.ToAttack();
        string ask = "Not enough battle stamina. Buy more for ";
        mGame.Tap("doBattleStart");
        Assert.Contains(ask, Taps.Look());
        mGame.Tap("CancelClick");
        Assert.DoesNotContain(ask, Taps.Look());
        mGame.Tap("doBattleStart");
        Assert.Contains(ask, Taps.Look());
        Assert.Equal(0, mGame.Account.StruggleAp);
    }
}

// The guild struggle's spaces given up and its seasons closed, on a server of their own (the spaces they take would stand in the
// history of the struggle's battles above).
public class GuildStruggleSeasonTests : IClassFixture<GuildStruggleFixture>
{
    readonly GuildStruggleFixture mGame;

    public GuildStruggleSeasonTests(GuildStruggleFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    // A space of Stonekeep held by the player, taken by the server's own command as its client sends it (a test's own call).
    int Hold()
    {
        lock (mGame.Server.Game)
        {
            mGame.Account.StruggleAp = Math.Max(1, mGame.Account.StruggleAp);
            int space = new[] { 1, 2, 3 }.First(n => !mGame.Server.Game.StruggleSpaces.Any(x => x.SpaceNum == n));
            JsonData req = GameServer.Json.Obj("cmd", ServerCmd.START_GUILD_STRUGGLE, "user_no", mGame.Account.UserNo, "session", mGame.Account.Session,
                "castle_info_no", 1001, "space_num", space, "is_win", 1, "talent_section", 1, "random_seed", 1, "sequence_data", "", "attacker_info", "{}",
                "defender_info", "{}", "enemy_user_no", 0, "mercenary_list", GameServer.Json.Arr(Enumerable.Range(0, 5), n => GameServer.Json.Obj("mercenary_no", 9101 + n,
                "slot_no", n, "is_leader", n == 0 ? 1 : 0)));
            Assert.Contains("\"status\":200", mGame.Server.Game.Answer(req.ToJson()));
            return space;
        }
    }

    void ToStruggle()
    {
        mGame.Tap("OnSiegeButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GUILD_STRUGGLE_LOBBY), "the struggle did not open:\n" + Taps.Look());
        mGame.WaitFor<cUIGuildStruggleLobby>();
        mGame.Frames(30);
    }

    // The space management's give up, asked first: the space is left empty, guarded for a while against a new attack.
    [Fact]
    public void AMemberGivesUpASpace()
    {
        int space = Hold(), spaces = mGame.Server.Game.StruggleSpaces.Count(x => x.Holder == mGame.Account);
        ToStruggle();
        mGame.BeforeCountingHours();
        mGame.Tap("OnEnterGuildStruggle");
        mGame.WaitFor<cUIGuildStruggleMap>();
        mGame.Tap("OnSpaceManagement");
        var management = mGame.WaitFor<cUIGuildStruggleSpaceManagement>();
        mGame.Frames(10);
        string name = management.SpaceName.text;
        mGame.Tap("OnGiveUpSpace");
        mGame.WaitFor<Popup>().OkClick();
        mGame.Frames(60);
        Assert.Equal(spaces - 1, mGame.Server.Game.StruggleSpaces.Count(x => x.Holder == mGame.Account));
        Assert.Equal(spaces - 1, cGuildStruggleManager.Instance.MyInfo.space_party_list.Count);
        Assert.True(spaces > 1 || Find<cUIGuildStruggleSpaceManagement>() == null, name);
    }

    // A season closed (its week over, as a test's own call sets it): the guild's rank at the castle and the space held give their
    // rewards, taken at the struggle's lobby.
    [Fact]
    public void ASeasonClosedGivesItsRewards()
    {
        Hold();
        int spaces = mGame.Server.Game.StruggleSpaces.Count(x => x.Holder == mGame.Account);
        int tokens = mGame.Account.Items.Where(x => x.InfoNo == 60002).Sum(x => x.Count);
        mGame.Change(a => mGame.Server.Game.StruggleSeason--);
        ToStruggle();
        Assert.Empty(mGame.Server.Game.StruggleSpaces);
        // The title's check (GUILD_STRUGGLE_CHECK_REWARD) finds them waiting, until they are taken.
        Assert.Equal(1, (int)mGame.Call(mGame.Account, ServerCmd.GUILD_STRUGGLE_CHECK_REWARD)["is_reward_flag"]);
        mGame.Tap("OnGetReward");
        var rewards = mGame.WaitFor<cUIGuildStruggleRewardAcquistion>();
        mGame.Frames(10);
        Assert.Equal(new[] { spaces, 1 }, new[] { rewards.IndividualRewardScrollView.GetComponentsInChildren<cUIRewardSystemDetailItem>().Length,
            rewards.GuildRewardScrollView.GetComponentsInChildren<cUIRewardSystemDetailItem>().Length });
        Assert.StartsWith("Guild Token", rewards.GuildRewardScrollView.GetComponentsInChildren<cUIRewardSystemDetailItem>()[0].Name.text);
        Assert.Equal(tokens + 30 + 5 * spaces, mGame.Account.Items.Where(x => x.InfoNo == 60002).Sum(x => x.Count));
        Assert.Equal(0, (int)mGame.Call(mGame.Account, ServerCmd.GUILD_STRUGGLE_CHECK_REWARD)["is_reward_flag"]);
    }

    // A space held ranks the guild at its castle: the castle's info shows that rank.
    [Fact]
    public void TheCastlesInfoShowsTheGuildsRankThere()
    {
        Hold();
        ToStruggle();
        mGame.BeforeCountingHours();
        mGame.Tap("OnEnterGuildStruggle");
        mGame.WaitFor<cUIGuildStruggleMap>();
        mGame.Tap("OnCityInfo");
        var info = mGame.WaitFor<cUIGuildStruggleCityInfo>();
        mGame.Frames(30);
        Assert.Equal("Rank 1", info.MyGuildRank.text);
    }

    static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
}

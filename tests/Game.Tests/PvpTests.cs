using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// The player: past the menu locks and the colosseum's stage, the colosseum's tutorial done, five level-20 heroes in the first,
// colosseum and tower parties (the leader in a coat), sixty stars.
// The other players: two accounts the server registered first, each with five level-1 heroes, that entered the colosseum
// (ranks 1 and 2) and joined the running event before the player; a third with a hero in no party.
public class PvpFixture : LobbyFixture
{
    public GameServer.Account Rival, Rival2;

    protected override void Give(GameServer.Account a)
    {
        Rival = Enemy("Rival");
        Rival2 = Enemy("Rival2");
        Register("Loner").Heroes.Add(new GameServer.Account.Hero { No = 9301, InfoNo = 1002 });     // a player with a hero in no party
        a.LordLevel = 30;
        a.Star = 60;
        // Riverlands cleared with three stars a stage: the 24 stars that open its secret stage, which the colosseum asks for.
        for (int stage = 10101; stage <= 10108; stage++)
        {
            a.ClearedStages.Add(stage);
            a.Stage(stage).ClearCount = 1;
            a.Stage(stage).BestStar = 3;
        }
        a.Tutorials.UnionWith(new[] { 11106, 11107 });
        Team(a, 19000, 1, 2, 6, 7);
        a.Costumes.Add(new GameServer.Account.Costume { No = 1, InfoNo = 9101, HeroNo = 9101 });     // the leader's coat
    }

    // From the Lobby to the colosseum's lobby. The colosseum asks for Riverlands' secret stage open, which the client knows once
    // the world map has shown it the field's stars: the player opens the map on Riverlands first.
    public void ToColosseum()
    {
        Func<bool> open = () => GlobalData.Instance.UserInfo.mField.IsOpenStage(GameData.Instance.mStages.GetStage(10111));
        if (!open())
        {
            Tap("doGoBattleField");
            Tap("OnMission");
            c3DMapWorldItem riverlands = null;
            Assert.True(RunUntil(() => (riverlands = UnityEngine.Object.FindObjectsOfType(typeof(c3DMapWorldItem)).Cast<c3DMapWorldItem>()
                .FirstOrDefault(w => w.mFieldInfoNo == 101)) != null && UnityEngine.Object.FindObjectOfType(typeof(cBattleField)) != null));
            Frames(30);
            riverlands.SendMessage("doSelectItem");
            Assert.True(RunUntil(open));
            ToLobby();
        }
        Tap("OnPVPButton");
        Tap("DoEnterPVP");
        WaitFor<cColosseum_New>();
        Frames(30);
    }

    GameServer.Account Enemy(string nick)
    {
        GameServer.Account e = Register(nick);
        e.LordLevel = 12;
        Team(e, 0, 1);
        Call(e, ServerCmd.CLS_INFO);
        var party = new JsonData();
        for (int slot = 0; slot < 5; slot++) party.Add(GameServer.Json.Arr(new[] { 1, slot, slot == 0 ? 1 : 0, 9101 + slot }, n => new JsonData(n)));
        Call(e, ServerCmd.EVENT_PVP_JOIN, "event_pvp_seq", 1, "party", party);
        return e;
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
        JsonData reply;
        lock (Server.Game) reply = JsonMapper.ToObject(Server.Game.Answer(request.ToJson()));
        if ((int)reply["status"] != 200) throw new Exception("cmd " + request["cmd"] + " -> " + reply["status"]);
        return reply["data"];
    }

    // The colosseum battles the server keeps of the player (attacks and defences), newest first.
    public JsonData History()
    {
        return Call(Account, ServerCmd.BATTLE_HISTORY, "battle_type", 3, "user_no", Account.UserNo, "page", 1, "page_size", 20, "last_seq", 0)["history_list"];
    }
}

public class PvpTests : IClassFixture<PvpFixture>
{
    readonly PvpFixture mGame;

    public PvpTests(PvpFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    // The row of a shown list that matches, the list scrolled as a player would drag it until the row shows.
    static T Row<T>(Func<T, bool> match) where T : Component
    {
        foreach (UIDraggablePanel2 list in UnityEngine.Object.FindObjectsOfType(typeof(UIDraggablePanel2)).Cast<UIDraggablePanel2>().Where(l => l.gameObject.activeInHierarchy))
            for (float ratio = 0f; ratio <= 1f; ratio += 0.05f)
            {
                list.ScrollRatio = ratio;
                T row = list.GetComponentsInChildren<T>().FirstOrDefault(match);
                if (row != null) return row;
            }
        throw new Exception("no such " + typeof(T).Name + ":\n" + Taps.Look());
    }

    static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    // A battle until its end shows, at the double speed a player picks with the battle's speed button (the choice stays).
    void Fight(Func<bool> end)
    {
        Assert.True(mGame.RunUntil(end, 6000, f =>
        {
            if (cBattleTimer.Speed == 0 && !cBattleTimer.LockSpeed && cBattleTimer.ElapseTime > 0 && Find<cUIBattleMain>() != null) Taps.Tap("OnSpeedButton");
        }), Taps.Look());
    }


    // A match from the Lobby against the first enemy offered (the weakest); the name of the enemy beaten.
    string FightColosseum()
    {
        mGame.Change(a => a.PvpRestartAt = 0);    // the restart wait an earlier match may have left (a test's own call)
        mGame.ToColosseum();
        mGame.Tap("OnColosseumStartButton");
        var list = mGame.WaitFor<cPopupPVPGetEnemyList>();
        mGame.Frames(30);
        mGame.Tap("OnSelectEnemy1");
        string enemy = list.mEnemyNickname.text;
        mGame.Tap("doStartPVP");
        Fight(() => Find<cUIColosseumWinPopup_New>() != null);
        return enemy;
    }

    [Fact]
    public void ColosseumMatchAgainstAnotherAccountTakesItsRankAndIsKept()
    {
        GameServer.Account me = mGame.Account;
        int battles = mGame.History().Count, wins = me.PvpWin, rank = me.PvpRank;
        GameServer.Account[] enemies = { mGame.Rival, mGame.Rival2 };
        int[] ranks = enemies.Select(e => e.PvpRank).ToArray();

        string enemy = FightColosseum();

        var win = mGame.WaitFor<cUIColosseumWinPopup_New>();
        Assert.Equal(enemy, win.ListItem[0].Name.text);
        GameServer.Account beaten = enemies.Single(e => e.Nick == enemy);
        int beatenRank = ranks[Array.IndexOf(enemies, beaten)];
        Assert.Equal(Math.Min(rank, beatenRank), me.PvpRank);
        Assert.Equal(Math.Max(rank, beatenRank), beaten.PvpRank);
        Assert.Equal(wins + 1, me.PvpWin);
        JsonData history = mGame.History();
        Assert.Equal(battles + 1, history.Count);
        Assert.Equal(enemy, (string)history[0]["defense_user_name"]);
        Assert.Equal(1, (int)history[0]["result"]);
    }

    [Fact]
    public void ColosseumRankingAndRewardsShowAndTheRestartWaitIsBoughtWithStars()
    {
        // A match's restart wait of five minutes (a test's own call): two stars of 180 seconds each.
        mGame.Change(a => a.PvpRestartAt = GameServer.Account.Now + 300);
        mGame.ToColosseum();
        mGame.Tap("doShowRankInfo");
        mGame.WaitFor<cPopupPVPRankInfo>();
        mGame.Frames(10);
        var ranked = mGame.Server.Game.Accounts.Where(x => x.PvpRank > 0).OrderBy(x => x.PvpRank).Select(x => x.Nick);
        Assert.Equal(ranked.OrderBy(n => n), UnityEngine.Object.FindObjectsOfType(typeof(cUIPVPRankInfoListItem)).Cast<cUIPVPRankInfoListItem>()
            .Where(r => r.gameObject.activeInHierarchy).Select(r => r.Nickname.text).OrderBy(n => n));
        mGame.Tap("doClose");
        // The ranking's rewards: a row a band of ranks of ranking_reward_info (ranking type 1).
        mGame.Tap("doShowRewardInfo");
        Assert.Equal(3, mGame.WaitFor<cPVPRewardInfo>().InfoScrollView.GetComponentsInChildren<cRewardInfoListItem>().Length);
        mGame.Tap("doClose");

        int stars = mGame.Account.Star;
        mGame.Tap("OnColosseumStartButton");
        mGame.WaitFor<cUIPVPRestartAsk>();
        mGame.Tap("doRestartTime");
        mGame.WaitFor<cPopupPVPGetEnemyList>();
        Assert.Equal(stars - 2, mGame.Account.Star);
        Assert.Equal(0, mGame.Account.PvpRestartAt);
        Assert.Equal(stars - 2, GlobalData.Instance.UserInfo.mStar);
    }

    [Fact]
    public void ColosseumReplayPlaysAKeptBattle()
    {
        if (mGame.History().Count == 0)
        {
            FightColosseum();
            mGame.ToLobby();
        }
        mGame.ToColosseum();
        mGame.Tap("doShowHistory");
        var history = mGame.WaitFor<cPopupPVPHistory>();
        mGame.Frames(10);
        mGame.Tap("OnReplayView");
        Fight(() => Find<cUIColosseumWinPopup_New>() != null);
        var win = Find<cUIColosseumWinPopup_New>();
        Assert.Equal(ECoreType.Replay, GlobalData.Instance.CoreType);
        Assert.Equal((string)mGame.History()[0]["defense_user_name"], win.ListItem[0].Name.text);
    }

    [Fact]
    public void OrdealFloorIsClearedAndTheNextFloorShown()
    {
        int floor = mGame.Account.OrdealStage;
        mGame.Tap("OnTowerButton");
        mGame.Tap("OnOrdealButton");
        var list = mGame.WaitFor<cPopupInfiniteTowerOrdealList>();
        mGame.Frames(30);
        Assert.Equal(floor + DataString.Get("UI_DOOR_GATEWAY"), list.MyBestDoor.text);
        mGame.Tap("OnSelectRewardOrdeal");
        mGame.Tap("OnReadyButton");
        mGame.WaitFor<cInfiniteOrdealLobby>();
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandFriendChoice>();
        mGame.Tap("doBattleStart");
        Fight(() => LobbyFixture.Scene == SceneLevel.INFINITE_ORDEAL && Find<cPopupInfiniteTowerOrdealList>() != null);
        list = mGame.WaitFor<cPopupInfiniteTowerOrdealList>();
        mGame.Frames(30);
        Assert.Equal(floor + 1, mGame.Account.OrdealStage);
        Assert.Equal(floor + 1 + DataString.Get("UI_DOOR_GATEWAY"), list.MyBestDoor.text);
    }

    [Fact]
    public void OrdealBattleIsLeftFromItsPause()
    {
        int floor = mGame.Account.OrdealStage;
        mGame.Tap("OnTowerButton");
        mGame.Tap("OnOrdealButton");
        mGame.WaitFor<cPopupInfiniteTowerOrdealList>();
        mGame.Frames(30);
        mGame.Tap("OnSelectRewardOrdeal");
        mGame.Tap("OnReadyButton");
        mGame.WaitFor<cInfiniteOrdealLobby>();
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandFriendChoice>();
        mGame.Tap("doBattleStart");
        Assert.True(mGame.RunUntil(() => Find<cUIBattleMain>() != null && cBattleTimer.ElapseTime > 0, 3000), Taps.Look());
        mGame.Tap("OnPauseButton");
        mGame.WaitFor<cUIPopupPause>();
        mGame.Tap("OnInfiniteOrdealButton");
        var list = mGame.WaitFor<cPopupInfiniteTowerOrdealList>(3000);
        mGame.Frames(30);
        Assert.Equal(floor + DataString.Get("UI_DOOR_GATEWAY"), list.MyBestDoor.text);
    }

    [Fact]
    public void ChallengeFloorIsClearedAndTheNextFloorShown()
    {
        int floor = mGame.Account.ChallengeStage;
        mGame.BeforeCountingHours();
        mGame.Tap("OnTowerButton");
        mGame.Tap("OnChallengeButton");
        mGame.WaitFor<cPopupInfiniteTowerChallengeList>();
        mGame.Frames(30);
        mGame.Tap("OnReadyButton");
        var lobby = mGame.WaitFor<cInfiniteChallengeLobby>();
        mGame.Frames(30);
        Assert.Equal("-" + GlobalData.Instance.NeedAP, lobby.NeedAP.text);    // the lobby's start ran past the floor's rewards
        mGame.Tap("OnStartButton");
        Fight(() => LobbyFixture.Scene == SceneLevel.INFINITE_CHALLENGE && Find<cPopupInfiniteTowerChallengeList>() != null);
        var list = mGame.WaitFor<cPopupInfiniteTowerChallengeList>();
        mGame.Frames(30);
        Assert.Equal(floor + 1, mGame.Account.ChallengeStage);
        Assert.Contains(" " + (floor + 1) + DataString.Get("UI_DOOR_GATEWAY"), list.MyBestFloor.text);
        Assert.Contains(mGame.Account.Items, i => i.InfoNo == 60003);
    }

    // The visited player's team beaten on the screen (each of its heroes down, inside the play time).
    [Fact]
    public void FriendlyMatchAgainstAVisitedPlayer()
    {
        Visit("Lv12 Rival");
        mGame.Tap("doMatch");
        Fight(() => Find<cUIFriendMatchPopupBase>() != null);
        Assert.NotNull(Find<cUIFriendMatchWinPopup>());
        Assert.Equal("face_1001", Find<cUIFriendMatchInfo>().RightIcon.mainTexture.name);    // the rival's leader's own face, not the coat
        Assert.True(Find<cBattleController>().Core.EnemyTeam.IsAllDead);
        Assert.InRange(cBattleTimer.ElapseTime, 1f, cDataUtil.GetConstant("colosseum_play_time"));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(cFriendMatchBCLoader)));
        Assert.Equal(mGame.Rival.UserNo, GlobalData.Instance.FriendInfo.mUserNo);
        Assert.Equal(mGame.Rival.Heroes.Select(h => h.InfoNo).OrderBy(n => n), GlobalData.Instance.FriendInfo.mMercenaries.Values.Select(h => h.hero_info_no).OrderBy(n => n));
    }

    // A player with no party can't be fought: the match is refused, no battle starts.
    [Fact]
    public void FriendlyMatchAgainstAPlayerWithNoPartyIsRefused()
    {
        Visit("Lv1 Loner");
        mGame.Tap("doMatch");
        var refused = mGame.WaitFor<Popup>();
        Assert.Equal("That player has no team to fight.", refused.Content.text);
        refused.OkClick();
        mGame.Frames(60);
        Assert.Equal(SceneLevel.LOBBY, LobbyFixture.Scene);
        Assert.NotNull(Find<cLobbyVisitFriend>());
    }

    // From the Lobby's friends, a found player's visit.
    void Visit(string row)
    {
        mGame.Tap("doFriend");
        mGame.WaitFor<cUILobbyFriends>();
        mGame.Tap("doTabClickFindFriend");
        Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == row).SendMessage("doVisit");
        mGame.WaitFor<cLobbyVisitFriend>();
        mGame.Frames(30);
    }

    [Fact]
    public void EventPvpIsJoinedAndFoughtWhereTheEventRuns()
    {
        GameServer.Account me = mGame.Account;
        int gold = me.Gold;
        mGame.Tap("OnPVPButton");
        mGame.Tap("DoEnterEventPVP");
        var events = mGame.WaitFor<cUIEventPVPInfoList>();
        mGame.Frames(30);
        Assert.Equal(" Lords from level 10 may take part.", events.Limit.text);
        Assert.EndsWith(" h left", Find<cUIEventPVPInfoListItem>().RemainTime[1].text);
        mGame.Tap("OnJoinEvent");
        var team = mGame.WaitFor<cEventPVPLobby>().HeroManagementController.TeamUI;
        mGame.Frames(30);
        // The event's team: each hero picked from the list into its slot, kept as the player closes the team screen.
        for (int slot = 0; slot < 5; slot++)
        {
            Row<cUIHeroManagementHeroListItem>(r => r.Hero != null && r.Hero.hero_no == 9101 + slot).SendMessage("OnHeroClickButton");
            team.HeroItems[slot].SendMessage("OnItemClick");
            mGame.Frames(5);
        }
        mGame.Tap("OnTeamBatchButton");
        mGame.Tap("ClosePopup");
        mGame.Tap("OnEventPVPJoin");
        Assert.True(mGame.RunUntil(() => me.EventRanks.ContainsKey(1)));
        Assert.Equal(gold - 1000, me.Gold);
        Assert.Equal(Enumerable.Range(9101, 5), me.EventParties[1].OrderBy(p => p.SlotNo).Select(p => p.HeroNo));

        int rank = me.EventRanks[1];
        mGame.Tap("OnEventPVPReady");
        var list = mGame.WaitFor<cUIEventPVPGetEnemyList>();
        mGame.Frames(30);
        string enemy = list.mEnemyNickname.text;
        GameServer.Account beaten = enemy == mGame.Rival.Nick ? mGame.Rival : mGame.Rival2;
        int beatenRank = beaten.EventRanks[1];
        mGame.Tap("doStartEventPVP");
        Fight(() => Find<cUIResultWinEventPVP>() != null);
        var win = Find<cUIResultWinEventPVP>();
        // The win the hidden simulation reported is the battle the screen played: the enemy down inside the play time.
        Assert.True(Find<cBattleController>().Core.EnemyTeam.IsAllDead);
        Assert.InRange(cBattleTimer.ElapseTime, 1f, cDataUtil.GetConstant("colosseum_play_time"));
        Assert.Equal(enemy, win.ListItem[0].Name.text);
        Assert.Equal(Math.Min(rank, beatenRank), me.EventRanks[1]);
        Assert.Equal(Math.Max(rank, beatenRank), beaten.EventRanks[1]);
    }

    // A VIP player past the day's free plays: the list offers a play for stars, asked first, and the match takes them.
    [Fact]
    public void AVipPlayerPlaysPastTheFreePlaysForStars()
    {
        mGame.Change(a =>
        {
            a.VipLevel = 1;
            a.PvpPlays = 5;
            a.PvpPaidPlays = 0;
            a.PvpPlayDay = GameServer.Account.Today;
            a.PvpRestartAt = 0;
            if (a.PvpRank == 1) { a.PvpRank = mGame.Rival.PvpRank; mGame.Rival.PvpRank = 1; }
        });
        int stars = mGame.Account.Star;
        mGame.ToColosseum();
        mGame.Tap("OnColosseumStartButton");
        var list = mGame.WaitFor<cPopupPVPGetEnemyList>();
        mGame.Frames(30);
        Assert.True(list.SpendJewelParent.activeSelf);
        Assert.Equal("50", list.JewelCost.text);
        mGame.Tap("OnSelectEnemy1");
        mGame.Tap("doStartPVP");
        mGame.WaitFor<Popup>().OkClick();
        Fight(() => Find<cUIColosseumWinPopup_New>() != null);
        Assert.Equal(new[] { stars - 50, 1, 5 }, new[] { mGame.Account.Star, mGame.Account.PvpPaidPlays, mGame.Account.PvpPlays });
        Assert.Equal(stars - 50, GlobalData.Instance.UserInfo.mStar);
        mGame.Change(a => { a.VipLevel = 0; a.PvpPlays = a.PvpPaidPlays = 0; });     // the day's plays back for the other matches
    }

    // The challenge's run started again from its first floor, once a day: the second reset is refused on the screen.
    [Fact]
    public void ChallengeIsResetOnceADay()
    {
        mGame.Change(a => { a.ChallengeDay = GameServer.Account.Today; a.ChallengeStage = 2; a.ChallengeStatus = 0; a.ChallengeResets = 0; a.ChallengeTarget = null; });
        mGame.Tap("OnTowerButton");
        mGame.Tap("OnChallengeButton");
        var list = mGame.WaitFor<cPopupInfiniteTowerChallengeList>();
        mGame.Frames(30);
        list.DetailItems[1].SendMessage("OnResetButton");
        mGame.WaitFor<Popup>().OkClick();
        mGame.Frames(60);
        Assert.Equal(new[] { 1, 1 }, new[] { mGame.Account.ChallengeStage, mGame.Account.ChallengeResets });
        list.DetailItems[1].SendMessage("OnResetButton");
        Assert.Contains(DataString.Get("UI_TEXT_INFINITE_CHALLENGE_RESET_IMPOSSIBLE"), Taps.Look());
    }
}

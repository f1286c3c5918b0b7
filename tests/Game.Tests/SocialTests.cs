using System.Linq;
using UnityEngine;
using Xunit;

// The social area's jobs, from the Lobby.
public class SocialFixture : LobbyFixture
{
    // What the attendance board the Lobby opened at its entry showed (its start chain), before the tests close it.
    public readonly string EntryBoardDesc;
    public readonly bool EntryBoardDay1Stamped;
    public readonly int[] EntryMailItems;

    // Two heroes of the monster book's first set and a lord past the friends' menu lock (a test's own call, at register).
    protected override void Give(GameServer.Account account)
    {
        account.LordLevel = 3;
        account.Heroes.Add(new GameServer.Account.Hero { No = 2, InfoNo = 1001 });
        account.Heroes.Add(new GameServer.Account.Hero { No = 3, InfoNo = 1002 });
    }

    public SocialFixture()
    {
        EntryMailItems = Account.Mails.Select(m => m.InfoNo).ToArray();
        cAttendanceBoard board = (cAttendanceBoard)Object.FindObjectOfType(typeof(cAttendanceBoard));
        if (board == null) return;
        EntryBoardDesc = board.mLblDesc.text;
        cAttendanceListItem day1 = board.GetComponentsInChildren<cAttendanceListItem>().First(r => r.mLblDayN.text == "1");
        EntryBoardDay1Stamped = day1.mClearObject.activeSelf;
    }
}

public class SocialTests : IClassFixture<SocialFixture>
{
    readonly SocialFixture mGame;

    public SocialTests(SocialFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    [Fact]
    public void TheLobbyEntryMarksAttendanceAndMailsTheDaysReward()
    {
        Assert.Equal("Attendance: day 1", mGame.EntryBoardDesc);
        Assert.True(mGame.EntryBoardDay1Stamped);
        Assert.Equal(1, mGame.Account.AttendanceCount);
        Assert.Equal(new[] { 20001 }, mGame.EntryMailItems);
    }

    [Fact]
    public void AMailsRewardIsTakenAndATextIsRead()
    {
        mGame.Change(a => { a.SendMail(11, null, "A gift", 1, 20002, 2); a.SendMail(1, null, "Welcome", 0, 0, 0); });
        int scrolls = Count(20002);
        mGame.Tap("doMessage");
        mGame.WaitFor<cUIMessage>();
        mGame.Frames(30);
        cUIMessageListItem gift = Row<cUIMessageListItem>(r => r.mMessageItem.msg == "A gift");
        Assert.Equal("x200", gift.mRewardCount.text);
        gift.SendMessage("doClick");
        Assert.Contains("Skill Scroll x2", mGame.WaitFor<cUIPopupRewardItem>().mLblDesc.text);
        Assert.Equal(scrolls + 2, Count(20002));
        Assert.DoesNotContain(mGame.Account.Mails, m => m.Msg == "A gift");

        mGame.WaitFor<cUIPopupRewardItem>().ClosePopup();
        mGame.Frames(30);
        mGame.Tap("doMessage");
        cUIMessageListItem text = Row<cUIMessageListItem>(r => r.mMessageItem.msg == "Welcome");
        text.SendMessage("doClick");
        mGame.Frames(30);
        Assert.DoesNotContain(Rows<cUIMessageListItem>(), r => r.mMessageItem.msg == "Welcome");
        Assert.DoesNotContain(mGame.Account.Mails, m => m.Msg == "Welcome");
    }

    [Fact]
    public void TheMonsterBookListsItsBooksAndGivesACompleteSetsReward()
    {
        mGame.Tap("doMonBook");
        mGame.WaitFor<cMonBook>();
        mGame.Frames(30);
        Assert.Equal("  <9ce123>1 <ffffff>/ 5", Row<cUIMonBookItem_All>(r => r.mIndex == cMonBook.mDividValue).mLblInfo.text);
        Assert.True(Row<cUIMonBookItem_All>(r => r.mIndex == cMonBook.mDividValue + 1).mMonBookItemBtn.Count(b => b.gameObject.activeSelf) == 5);
        mGame.Tap("doEquip");
        Assert.EndsWith("/ " + GameData.Instance.mEquip.toList().Count(e => e.mType == 0), Row<cUIMonBookEquipItem_All>(r => r.mIndex == 0).mLblInfo.text);

        mGame.Tap("doSet");
        int scrolls = Count(20002);
        cUIMonBookSetItem set = Row<cUIMonBookSetItem>(r => r.mGroupIndex == 1);
        Assert.True(set.mImgBtnReward.GetComponent<BoxCollider>().enabled);
        set.SendMessage("doGetReward");
        mGame.WaitFor<cUIPopupSimpleRewardAlram>();
        mGame.Frames(30);
        Assert.True(set.mRewardComplete.activeSelf);
        Assert.Equal(scrolls + 3, Count(20002));
        Assert.Equal(new[] { 1 }, mGame.Account.BookRewards);
        Assert.False(Row<cUIMonBookSetItem>(r => r.mGroupIndex == 2).mImgBtnReward.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void AnInvitationIsAcceptedAndTheNewFriendHonoured()
    {
        OtherPlayer ally = Register("Ally");
        Assert.Equal(200, ally.Send(ServerCmd.FRIEND_INVITE, "friend_user_no", mGame.Account.UserNo).Status);
        mGame.Tap("doFriend");
        mGame.WaitFor<cUILobbyFriends>();
        mGame.Tap("doTabClickFindFriend");
        Row<cUILobbyFriendsListItem2_1>(r => r.mLblName.text == "Lv1 Ally").SendMessage("doAccept");
        mGame.Frames(30);
        Assert.Contains(ally.UserNo, mGame.Account.Friends);
        Assert.Contains(mGame.Account.UserNo, ally.Account.Friends);

        mGame.Tap("doTabClickFriends");
        cUILobbyFriendsListItem1 friend = Row<cUILobbyFriendsListItem1>(r => r.mLblName.text == "Lv1 Ally");
        friend.SendMessage("doGift");
        mGame.Frames(30);
        Assert.True(friend.WaitHonor.activeSelf);
        Assert.Equal(10, Count(10601));
        Assert.Contains(ally.Account.Mails, m => m.SendUserNo == mGame.Account.UserNo && m.InfoNo == 10601 && m.Count == 10);
        // Once a day a friend.
        Assert.Equal(200, ally.Send(ServerCmd.MESSAGE_SEND_HONOR, "recv_user_no", mGame.Account.UserNo).Status);
        Assert.Equal(403, ally.Send(ServerCmd.MESSAGE_SEND_HONOR, "recv_user_no", mGame.Account.UserNo).Status);
    }

    [Fact]
    public void APlayerFoundByNickIsInvitedOnce()
    {
        OtherPlayer seeker = Register("Seeker");
        mGame.Tap("doFriend");
        mGame.WaitFor<cUILobbyFriends>();
        mGame.Tap("doTabClickFindFriend");
        Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == "Lv1 Seeker");
        Assert.True(Taps.Type("Seeker"));
        mGame.Tap("doSearch");
        Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == "Lv1 Seeker").SendMessage("doInviteFriend");
        mGame.Frames(30);
        Assert.Equal(new[] { mGame.Account.UserNo }, seeker.Account.Invites);

        // Invited already: the client's 403 says so and drops the row.
        mGame.Tap("OkClick");
        mGame.Tap("doSearch");
        Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == "Lv1 Seeker").SendMessage("doInviteFriend");
        mGame.Frames(30);
        Assert.Empty(Rows<cUILobbyFriendsListItem2_2>());
        Assert.Equal(new[] { mGame.Account.UserNo }, seeker.Account.Invites);
    }

    [Fact]
    public void AnInvitationRefusedAndAFriendDeletedLeaveBothAccounts()
    {
        OtherPlayer pal = Register("Pal"), rival = Register("Rival");
        pal.Send(ServerCmd.FRIEND_INVITE, "friend_user_no", mGame.Account.UserNo);
        rival.Send(ServerCmd.FRIEND_INVITE, "friend_user_no", mGame.Account.UserNo);
        mGame.Tap("doFriend");
        mGame.WaitFor<cUILobbyFriends>();
        mGame.Tap("doTabClickFindFriend");
        Row<cUILobbyFriendsListItem2_1>(r => r.mLblName.text == "Lv1 Rival").SendMessage("doRefuse");
        mGame.Frames(30);
        Row<cUILobbyFriendsListItem2_1>(r => r.mLblName.text == "Lv1 Pal").SendMessage("doAccept");
        mGame.Frames(30);
        Assert.Empty(mGame.Account.Invites);
        Assert.DoesNotContain(rival.UserNo, mGame.Account.Friends);

        mGame.Tap("doTabClickFriends");
        Row<cUILobbyFriendsListItem1>(r => r.mLblName.text == "Lv1 Pal").SendMessage("doDelete");
        mGame.Tap("OkClick");
        Assert.DoesNotContain(Rows<cUILobbyFriendsListItem1>(), r => r.mLblName.text == "Lv1 Pal");
        Assert.DoesNotContain(pal.UserNo, mGame.Account.Friends);
        Assert.DoesNotContain(mGame.Account.UserNo, pal.Account.Friends);
    }

    [Fact]
    public void AVisitShowsThePlayersHeroes()
    {
        OtherPlayer host = Register("Host");
        mGame.Tap("doFriend");
        mGame.WaitFor<cUILobbyFriends>();
        mGame.Tap("doTabClickFindFriend");
        Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == "Lv1 Host").SendMessage("doVisit");
        cLobbyVisitFriend visit = mGame.WaitFor<cLobbyVisitFriend>();
        mGame.Frames(30);
        Assert.Equal(host.UserNo, cLobbyVisitFriend.mFriendInfo.mUserNo);
        Assert.Equal(new[] { 1003 }, visit.GetComponentsInChildren<cActor>().Select(x => x.HeroInfo.hero_info_no).ToArray());
        Assert.True(visit.mInviteObject.activeSelf);
        mGame.Tap("doHero");
        Assert.True(visit.mFriendHeroManage.activeSelf);
        Assert.Equal("Dorak", visit.mVisitFriendHeroManage.mName.text);
        mGame.Tap("doInviteFriend");
        Assert.Equal(new[] { mGame.Account.UserNo }, host.Account.Invites);
    }

    // Another player: an account registered and logged in through the server's own commands (a test's own call).
    class OtherPlayer
    {
        public GameServer.Game Game;
        public int UserNo;
        public string Session;
        public GameServer.Account Account { get { return Game.FindAccount(Nick); } }
        public string Nick;

        // A command as this player's client would send it: its status and data.
        public (int Status, LitJson.JsonData Data) Send(int cmd, params object[] pairs)
        {
            LitJson.JsonData req = GameServer.Json.Obj(pairs);
            req["cmd"] = cmd;
            req["user_no"] = UserNo;
            req["session"] = Session;
            return Answer(Game, req);
        }
    }

    OtherPlayer Register(string nick)
    {
        GameServer.Game game = mGame.Server.Game;
        LitJson.JsonData reg = Answer(game, GameServer.Json.Obj("cmd", ServerCmd.REGISTER_SNS, "sns_uid", "sns-" + nick, "nick", nick, "pw", "pw-" + nick,
            "device_id", "device-" + nick, "adid", "")).Data;
        LitJson.JsonData login = Answer(game, GameServer.Json.Obj("cmd", ServerCmd.LOGIN_SNS, "sns_uid", "sns-" + nick, "pw", (int)reg["device_pw"])).Data;
        OtherPlayer player = new OtherPlayer { Game = game, Nick = nick, UserNo = (int)login["user_no"], Session = (string)login["session"] };
        lock (game) player.Account.Heroes.Add(new GameServer.Account.Hero { No = 2, InfoNo = 1003 });	// the hero it shows others
        return player;
    }

    static (int Status, LitJson.JsonData Data) Answer(GameServer.Game game, LitJson.JsonData req)
    {
        string reply;
        lock (game) reply = game.Answer(req.ToJson());
        LitJson.JsonData json = LitJson.JsonMapper.ToObject(reply);
        return ((int)json["status"], json["data"]);
    }

    int Count(int itemInfoNo)
    {
        GameServer.Account.Item item = mGame.Account.Items.FirstOrDefault(i => i.InfoNo == itemInfoNo);
        return item == null ? 0 : item.Count;
    }

    // The row of a shown list that matches, the list scrolled as a player would drag it until the row shows.
    static T Row<T>(System.Func<T, bool> match) where T : Component
    {
        foreach (UIDraggablePanel2 list in Object.FindObjectsOfType(typeof(UIDraggablePanel2)).Cast<UIDraggablePanel2>().Where(l => l.gameObject.activeInHierarchy))
            for (float ratio = 0f; ratio <= 1f; ratio += 0.05f)
            {
                list.ScrollRatio = ratio;
                T row = list.GetComponentsInChildren<T>().FirstOrDefault(match);
                if (row != null) return row;
            }
        throw new System.Exception("no such " + typeof(T).Name + ":\n" + Taps.Look());
    }

    // The rows a screen shows (active).
    static T[] Rows<T>() where T : Component
    {
        return Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(r => r.gameObject.activeInHierarchy).ToArray();
    }
}

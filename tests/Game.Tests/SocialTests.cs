/*
 * Drives the game client through the Lobby's social screens against the in-process game server,
 * then checks both what the screens show and what the server's accounts hold. SocialFixture
 * prepares one account. Its constructor records what the Lobby's start chain showed and closes
 * that chain, so the entry tests read stored values instead of live screens. SocialTests cases
 * share that fixture and go back to the Lobby in their constructor. They make other accounts
 * through Register, which answers raw commands on the server's Game under a lock, and they act on
 * screens through Tap, Row and SendMessage. Three smaller fixture-and-test pairs cover starter
 * sets after the start chain, the colosseum damage meter, and a returning player's attendance.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The social area's jobs, from the Lobby.
public class SocialFixture : LobbyFixture
{
    // What the new player's attendance and the attendance board the Lobby opened at its entry showed (its start chain), before
    // the tests close it.
    public readonly string EntryBoardDesc, EntryNewDesc;
    /// <summary>
    /// Each entry joins the day label, a space and the reward's name, then adds " stamped" when
    /// that day's stamp animation is active, as in "1 day Stamina Bread stamped".
    /// </summary>
    public readonly string[] EntryNewDays;
    /// <summary>
    /// Read from the attendance board after the daily window was closed: whether day 1's clear
    /// marker and the new-attendance button were active.
    /// </summary>
    public readonly bool EntryBoardDay1Stamped, EntryBoardNewButton;
    /// <summary>
    /// Info numbers of the mails the account held when the fixture was built, in the account's
    /// order, taken before any test adds or removes mail.
    /// </summary>
    public readonly int[] EntryMailItems;

    // Two heroes of the monster book's first set (the mission party), a lord past the friends' menu lock (a test's own call, at register).
    protected override void Give(GameServer.Account account)
    {
        // Level 3 is what TheLobbysMenusShowTheirLocksForTheLordsLevel checks against, with one
        // menu open and one still locked.
        account.LordLevel = 3;
        // No is the hero's number within this account, and the party slots below point at it
        // through HeroNo; InfoNo picks the hero's data row.
        account.Heroes.Add(new GameServer.Account.Hero { No = 2, InfoNo = 1001 });
        account.Heroes.Add(new GameServer.Account.Hero { No = 3, InfoNo = 1002 });
        // Both in the mission party; past the tutorial's own battle helpers and its battle without pause.
        account.Parties.Add(new GameServer.Account.PartySlot { SortNo = 2, SlotNo = 0, HeroNo = 2, IsLeader = 1 });
        account.Parties.Add(new GameServer.Account.PartySlot { SortNo = 2, SlotNo = 1, HeroNo = 3 });
        account.Tutorials.Add(10227);
        account.Tutorials.Add(10417);
    }

    /// <summary>
    /// xUnit builds this once for the SocialTests class. The order is fixed: the daily attendance
    /// window comes first, and closing it is what brings up the board, so the board is only waited
    /// for after doClose.
    /// </summary>
    public SocialFixture()
    {
        // Read before the windows are waited on, so the list is not affected by later tests that
        // send or take mail through the same shared account.
        EntryMailItems = Account.Mails.Select(m => m.InfoNo).ToArray();
        cAttendanceDaily daily = WaitFor<cAttendanceDaily>();
        // Ten frames pass before the labels are read, so the window has run before its texts are
        // taken.
        Frames(10);
        EntryNewDesc = daily.mLblMessage.text;
        EntryNewDays = daily.mGrid.GetComponentsInChildren<cAttendanceDailyItem>().Select(d => d.RewardDay.text + " "
            + d.TargetReward.RewardName.text + (d.AttendanceStampAni.activeSelf ? " stamped" : "")).ToArray();
        // Closes the daily window; the board that follows is the next step of the same chain.
        Tap("doClose");
        cAttendanceBoard board = WaitFor<cAttendanceBoard>();
        Frames(10);
        EntryBoardDesc = board.mLblDesc.text;
        EntryBoardNewButton = board.NewAttendanceButton.activeSelf;
        // First throws when no row is labelled "1", which fails the fixture and so every test in
        // the class.
        cAttendanceListItem day1 = board.GetComponentsInChildren<cAttendanceListItem>().First(r => r.mLblDayN.text == "1");
        EntryBoardDay1Stamped = day1.mClearObject.activeSelf;
    }
}

/// <summary>
/// xUnit makes a new instance for each test but passes the same fixture, so server state such as
/// friends, mails, items and rewards builds up across tests in one run.
/// </summary>
public class SocialTests : IClassFixture<SocialFixture>
{
    readonly SocialFixture mGame;

    public SocialTests(SocialFixture game)
    {
        mGame = game;
        // Each test starts from the Lobby, wherever the previous test left the client.
        mGame.ToLobby();
    }

    [Fact]
    public void TheLobbyEntryMarksAttendanceAndMailsTheDaysReward()
    {
        Assert.Equal("Attendance: day 1", mGame.EntryBoardDesc);
        Assert.True(mGame.EntryBoardDay1Stamped);
        Assert.Equal(1, mGame.Account.AttendanceCount);
        // Exactly these two mails, in this order, were on the account before any test ran.
        Assert.Equal(new[] { 20001, 20003 }, mGame.EntryMailItems);
    }

    [Fact]
    public void ANewPlayersFirstDayIsStampedBeforeTheBoard()
    {
        // Only day 1 carries the stamp; days 2 and 3 are listed without it.
        Assert.Equal(new[] { "1 day Stamina Bread stamped", "2 day Small Exp Potion", "3 day River Upgrade Stone" }, mGame.EntryNewDays);
        Assert.Equal("Attendance: day 1", mGame.EntryNewDesc);
        Assert.True(mGame.EntryBoardNewButton);
        // One new-player attendance was counted on entry, while the attendance board shows its own
        // day 1.
        Assert.Equal(1, mGame.Account.AttendanceNewCount);
    }

    [Fact]
    public void AMailsRewardIsTakenAndATextIsRead()
    {
        // Three mails are sent in one Change. The gift carries two of item 20002, which the row
        // shows as "x2" and which raises Count(20002) by two. "Welcome" names no item and is read
        // as a text. "A note" names one of item 20002.
        mGame.Change(a => { a.SendMail(11, null, "A gift", 1, 20002, 2); a.SendMail(1, null, "Welcome", 0, 0, 0); a.SendMail(1, null, "A note", 1, 20002, 1); });
        // Taken before the gift is claimed, so the check below measures only what the gift adds.
        int scrolls = Count(20002);
        mGame.Tap("doMessage");
        mGame.WaitFor<cUIMessage>();
        mGame.Frames(30);
        // Row scrolls the active list until a row matches, so the gift is found even when it
        // starts off screen.
        cUIMessageListItem gift = Row<cUIMessageListItem>(r => r.mMessageItem.msg == "A gift");
        Assert.Equal("x2", gift.mRewardCount.text);
        // Unity's SendMessage calls the row's doClick handler by name, the same handler a tap
        // reaches.
        gift.SendMessage("doClick");
        Assert.Equal("Skill Scroll x2", mGame.WaitFor<cUIPopupRewardItem>().mLblDesc.text);	// two scrolls, not two times an amount
        Assert.Equal(scrolls + 2, Count(20002));
        // Taking the reward removes the mail from the server's account, not only from the list.
        Assert.DoesNotContain(mGame.Account.Mails, m => m.Msg == "A gift");

        // The reward popup is closed before the message list is opened again; the thirty frames
        // let it go first.
        mGame.WaitFor<cUIPopupRewardItem>().ClosePopup();
        mGame.Frames(30);
        mGame.Tap("doMessage");
        cUIMessageListItem text = Row<cUIMessageListItem>(r => r.mMessageItem.msg == "Welcome");
        text.SendMessage("doClick");
        mGame.Frames(30);
        // A text mail is deleted when it is clicked: it leaves both the shown rows and the server.
        Assert.DoesNotContain(Rows<cUIMessageListItem>(), r => r.mMessageItem.msg == "Welcome");
        Assert.DoesNotContain(mGame.Account.Mails, m => m.Msg == "Welcome");

        // A text that names a reward is listed on the ALL tab too: deleted from the message tab, it leaves both.
        Row<cUIMessageListItem>(r => r.mMessageItem.msg == "A note").SendMessage("doClick");
        mGame.Frames(30);
        // After the switch to the ALL tab, Rows looks at every active row, so "A note" must be
        // gone from that tab as well.
        mGame.Tap("doAll");
        Assert.DoesNotContain(Rows<cUIMessageListItem>(), r => r.mMessageItem.msg == "A note");
    }

    [Fact]
    public void TheMonsterBookListsItsBooksAndGivesACompleteSetsReward()
    {
        mGame.Tap("doMonBook");
        mGame.WaitFor<cMonBook>();
        mGame.Frames(30);
        // The water heroes (one of them the account's), nine a row; the weapons (the count of those owned is kept by the
        // rows for the whole run).
        int water = GameData.Instance.mHeros.list.Values.Count(h => h.battleType == 1 && h.heroInfoNo < 10000 && h.monbook_sort_no != 0);
        int weapons = GameData.Instance.mEquip.list.Values.Count(e => e.mType == 0 || e.mType == 3);
        // The row at mDividValue carries the set's count label, markup included: one owned out of
        // the computed total. The row after it shows at most nine hero buttons, so a total of 12
        // expects 9 active buttons and a total of 4 expects 4.
        Assert.Equal("  <9ce123>1 <ffffff>/ " + water, Row<cUIMonBookItem_All>(r => r.mIndex == cMonBook.mDividValue).mLblInfo.text);
        Assert.Equal(System.Math.Min(9, water), Row<cUIMonBookItem_All>(r => r.mIndex == cMonBook.mDividValue + 1).mMonBookItemBtn.Count(b => b.gameObject.activeSelf));
        mGame.Tap("doEquip");
        // Only the end is checked, because the owned count before the slash changes over the run.
        Assert.EndsWith(" <ffffff>/ " + weapons, Row<cUIMonBookEquipItem_All>(r => r.mIndex == 0).mLblInfo.text);

        mGame.Tap("doSet");
        int scrolls = Count(20002);
        // Group 1's reward button has its collider enabled, meaning it can be tapped, while group
        // 2's is disabled at the end of the test.
        cUIMonBookSetItem set = Row<cUIMonBookSetItem>(r => r.mGroupIndex == 1);
        Assert.True(set.mImgBtnReward.GetComponent<BoxCollider>().enabled);
        // Claiming shows the simple reward popup, marks the set complete, adds three of item 20002
        // and records group 1 in BookRewards.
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
        // Each test registers its own nick, so its rows are matched by that name among the players
        // earlier tests left on the server; a new account shows as "Lv1".
        OtherPlayer ally = Register("Ally");
        Assert.Equal(200, ally.Send(ServerCmd.FRIEND_INVITE, "friend_user_no", mGame.Account.UserNo).Status);
        mGame.Tap("doFriend");
        mGame.WaitFor<cUILobbyFriends>();
        // This tab holds both the invitation rows (cUILobbyFriendsListItem2_1, with accept and
        // refuse) and the search rows (cUILobbyFriendsListItem2_2, with invite and visit).
        mGame.Tap("doTabClickFindFriend");
        Row<cUILobbyFriendsListItem2_1>(r => r.mLblName.text == "Lv1 Ally").SendMessage("doAccept");
        mGame.Frames(30);
        // Accepting adds each player to the other's friend list on the server.
        Assert.Contains(ally.UserNo, mGame.Account.Friends);
        Assert.Contains(mGame.Account.UserNo, ally.Account.Friends);

        mGame.Tap("doTabClickFriends");
        cUILobbyFriendsListItem1 friend = Row<cUILobbyFriendsListItem1>(r => r.mLblName.text == "Lv1 Ally");
        // Honouring a friend shows the wait marker on the row, gives this account ten of item
        // 10601, and mails the friend ten of the same item from this account.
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
        // Row throws when the row is absent, so this checks that Seeker is already listed before
        // any search.
        Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == "Lv1 Seeker");
        // Taps.Type returns whether the text could be typed into the screen's input.
        Assert.True(Taps.Type("Seeker"));
        mGame.Tap("doSearch");
        Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == "Lv1 Seeker").SendMessage("doInviteFriend");
        mGame.Frames(30);
        // The invitation is stored on the invited account, holding the inviter's user number once.
        Assert.Equal(new[] { mGame.Account.UserNo }, seeker.Account.Invites);

        // Invited already: the client's 403 says so and drops the row.
        mGame.Tap("OkClick");
        mGame.Tap("doSearch");
        Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == "Lv1 Seeker").SendMessage("doInviteFriend");
        mGame.Frames(30);
        // After the repeated invite gets its 403, no search row stays active, and the invited
        // account still holds just one invitation.
        Assert.Empty(Rows<cUILobbyFriendsListItem2_2>());
        Assert.Equal(new[] { mGame.Account.UserNo }, seeker.Account.Invites);
    }

    // The invitations' and the search's rows tell the whole days since a player was last seen (the invitation then refused).
    [Fact]
    public void TheInvitationsAndTheSearchsRowsTellTheDaysSinceAPlayerWasSeen()
    {
        OtherPlayer elder = Register("Elder");
        elder.Send(ServerCmd.FRIEND_INVITE, "friend_user_no", mGame.Account.UserNo);
        // The last connect is set to 2 days and 1 hour ago: 2 × 86400 + 3600 = 176400 seconds. In
        // whole days that is 2, which both row types show as "2 day".
        mGame.Change(a => elder.Account.LastConnect = GameServer.Account.Now - 2 * 86400 - 3600);
        mGame.Tap("doFriend");
        mGame.WaitFor<cUILobbyFriends>();
        mGame.Tap("doTabClickFindFriend");
        Assert.Equal("2 day", Row<cUILobbyFriendsListItem2_1>(r => r.mLblName.text == "Lv1 Elder").mLblLastLoginTime.text);
        Assert.True(Taps.Type("Elder"));
        mGame.Tap("doSearch");
        Assert.Equal("2 day", Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == "Lv1 Elder").mLblLastLoginTime.text);
        // The invitation row is still on screen after the search, and refusing it removes Elder
        // from this account's invitations.
        Row<cUILobbyFriendsListItem2_1>(r => r.mLblName.text == "Lv1 Elder").SendMessage("doRefuse");
        mGame.Frames(30);
        Assert.DoesNotContain(elder.UserNo, mGame.Account.Invites);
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
        // Refusing one invitation and accepting the other both remove their invitation, so none
        // are left.
        Assert.Empty(mGame.Account.Invites);
        Assert.DoesNotContain(rival.UserNo, mGame.Account.Friends);

        mGame.Tap("doTabClickFriends");
        Row<cUILobbyFriendsListItem1>(r => r.mLblName.text == "Lv1 Pal").SendMessage("doDelete");
        // Confirms the delete. The friendship is then gone from the list and from both server
        // accounts.
        mGame.Tap("OkClick");
        Assert.DoesNotContain(Rows<cUILobbyFriendsListItem1>(), r => r.mLblName.text == "Lv1 Pal");
        Assert.DoesNotContain(pal.UserNo, mGame.Account.Friends);
        Assert.DoesNotContain(mGame.Account.UserNo, pal.Account.Friends);
    }

    [Fact]
    public void AVisitShowsThePlayersHeroes()
    {
        OtherPlayer host = Register("Host");
        // Locked because the game's requests are answered on the same Game object, which Answer
        // also locks.
        lock (mGame.Server.Game) mGame.Server.Game.NewGuild(host.Account, "Wayfarers", 1);
        mGame.Tap("doFriend");
        mGame.WaitFor<cUILobbyFriends>();
        mGame.Tap("doTabClickFindFriend");
        Row<cUILobbyFriendsListItem2_2>(r => r.mLblName.text == "Lv1 Host").SendMessage("doVisit");
        cLobbyVisitFriend visit = mGame.WaitFor<cLobbyVisitFriend>();
        mGame.Frames(30);
        // The visit screen keeps the visited player in a static field, read here without an
        // instance.
        Assert.Equal(host.UserNo, cLobbyVisitFriend.mFriendInfo.mUserNo);
        // The player's card: its nick, its lord's level, its guild.
        Assert.Equal("Host", visit.mUIFriendUserInfo.mUserName.text);
        Assert.Equal("Lv1", visit.mUIFriendUserInfo.mUserLevel.text);
        Assert.Equal("Wayfarers", visit.mUIFriendUserInfo.mGuildName.text);
        // 1003 is the hero Register gives every other player, so the visit shows that one actor.
        Assert.Equal(new[] { 1003 }, visit.GetComponentsInChildren<cActor>().Select(x => x.HeroInfo.hero_info_no).ToArray());
        Assert.True(visit.mInviteObject.activeSelf);
        // Opens the hero panel, whose name label then shows the visited hero.
        mGame.Tap("doHero");
        Assert.True(visit.mFriendHeroManage.activeSelf);
        Assert.Equal("Dorak", visit.mVisitFriendHeroManage.mName.text);
        // Inviting from the visit screen stores this account's number on the host's account, as
        // the search row does.
        mGame.Tap("doInviteFriend");
        Assert.Equal(new[] { mGame.Account.UserNo }, host.Account.Invites);
    }

    [Fact]
    public void AChatLineIsHandedToTheChannelsClients()
    {
        OtherPlayer pen = Register("Pen");
        cChatManager chat = cChatManager.Instance;
        // RunUntil keeps the game running until both the chat manager and its NORMAL channel
        // report connected, and returns false if that never happens.
        Assert.True(mGame.RunUntil(() => chat.IsConnected() && chat.GetChatInfo(cChatManager.EChatType.NORMAL).IsConnected));
        string channel = chat.GetChatInfo(cChatManager.EChatType.NORMAL).Channel;
        Assert.Contains(mGame.Account.UserNo, mGame.Server.Chat.UsersIn(channel));
        // The using block disposes the second client's socket at the end of the test.
        using (ChatClient penChat = new ChatClient(pen, channel))
        {
            Assert.True(mGame.RunUntil(() => mGame.Server.Chat.UsersIn(channel).Contains(pen.UserNo)));
            cUINormalChat window = chat.chat.NormalChat;
            chat.ShowChat(true);
            Assert.Equal("Channel", window.ChatType.text);     // the chat type's name, though the window was made before the strings
            window.Message.value = "Hello there";
            // Calls the window's send handler directly, as the send button would, with the text
            // set just before.
            window.SendMessage("OnSendMessage");
            // The chat's word filter lowercases what is sent.
            Assert.True(mGame.RunUntil(() => penChat.Lines.Contains("Tester: hello there")));
            // Said with chat type 3, the same type this account's chat view is then searched for
            // in its lines.
            penChat.Say(channel, "Hi Tester");
            Assert.True(mGame.RunUntil(() => window.ChatView.GetComponentsInChildren<cChattingLine_New>().Any(l => l.mNormalMsg.text.Contains("Hi Tester"))));
        }
    }

    // Another player's rare summon (its free try) draws a hero of grade 4: the game's line on the obtain channel shows in the
    // chat, and a tap on it shows the hero.
    [Fact]
    public void AnotherPlayersRareHeroShowsInTheChatAndATapShowsIt()
    {
        OtherPlayer lucky = Register("Lucky");
        cChatManager chat = cChatManager.Instance;
        Assert.True(mGame.RunUntil(() => chat.GetChatInfo(cChatManager.EChatType.OBTAIN).IsConnected));
        // A 200 status means the server accepted the purchase; the drawn hero is then the last one
        // in the account's list.
        Assert.Equal(200, lucky.Send(ServerCmd.BUY_SHOP_ITEM, "shop_item_info_no", 10003, "buy_cnt", 1, "buy_straight", 0, "order_id", "", "auth_key", "").Status);
        // The draw can give either of two heroes, so the expected name follows whichever InfoNo
        // the account actually got.
        string hero = lucky.Account.Heroes.Last().InfoNo == 1004 ? "Hana" : "Kestrel";
        chat.ShowChat(true);
        cChattingLine_New line = null;
        // The lambda assigns line, so the matching row is kept once RunUntil succeeds; Taps.Look()
        // supplies the failure message.
        Assert.True(mGame.RunUntil(() => (line = chat.chat.NormalChat.ChatView.GetComponentsInChildren<cChattingLine_New>()
            .FirstOrDefault(l => l.mObtainChat.activeSelf)) != null), Taps.Look());
        // Both labels carry colour markup around the text, closed by "<->": the player's nick in
        // one, the hero's name in the other.
        Assert.Equal("<ff5050>Lucky<->", line.mObtainID.text);
        Assert.Equal("<92d050>" + hero + "<->", line.mObtainItem.text);
        line.SendMessage("DoSelectItem");
        Assert.Equal(hero, mGame.WaitFor<cUISimpleHeroInfo>().Name.text);
    }

    // A chat client of another player, as the game's client talks to the chat end (the socket.io stand-in, the chat key).
    class ChatClient : System.IDisposable
    {
        /// <summary>
        /// Connects to the address named by the GAME_HOST_MAP environment variable.
        /// </summary>
        readonly SocketIOClient.Client mSocket = new SocketIOClient.Client(System.Environment.GetEnvironmentVariable("GAME_HOST_MAP"));
        /// <summary>
        /// Uses the same encryption key as the game's client, so this client's packets read and are
        /// read like the game's.
        /// </summary>
        readonly string mKey = cNetworkManager.Instance.GetChatEncryptKey();
        /// <summary>
        /// A concurrent bag, because the packet handler adds lines while the test's RunUntil reads
        /// them.
        /// </summary>
        public readonly System.Collections.Concurrent.ConcurrentBag<string> Lines = new System.Collections.Concurrent.ConcurrentBag<string>();

        public ChatClient(OtherPlayer player, string channel)
        {
            // Each "packet" event carries a JSON string whose "data" field is AES-encrypted JSON
            // holding a cmd. A cmd 1 gets a cmd 2 reply with the user number, and a cmd 2 gets a
            // cmd 3 joining the channel with chat type 1. A cmd 3 of chat type 3 is kept as "nick:
            // message". The handler is set before Connect so the first packet is not missed.
            mSocket.On("packet", m =>
            {
                LitJson.JsonData p = LitJson.JsonMapper.ToObject(Crypto.AES_decrypt((string)LitJson.JsonMapper.ToObject((string)m.Json.args[0])["data"], mKey));
                int cmd = (int)p["cmd"];
                if (cmd == 1) Emit(GameServer.Json.Obj("cmd", 2, "data", GameServer.Json.Obj("user_no", player.UserNo)));
                else if (cmd == 2) Emit(GameServer.Json.Obj("cmd", 3, "data", GameServer.Json.Obj("chat_type", 1, "user_no", player.UserNo, "channel", channel)));
                else if (cmd == 3 && (int)p["data"]["chat_type"] == 3) Lines.Add((string)p["data"]["nick_name"] + ": " + (string)p["data"]["message"]);
            });
            mSocket.Connect();
        }

        public void Say(string channel, string message)
        {
            // Sent with chat type 3, the type the handler records and the type the game's chat
            // view shows.
            Emit(GameServer.Json.Obj("cmd", 3, "data", GameServer.Json.Obj("chat_type", 3, "channel", channel, "message", message)));
        }

        void Emit(LitJson.JsonData packet)
        {
            // The reverse of the handler's decoding: the packet's JSON is AES-encrypted under
            // "data", and that object is sent as a JSON string.
            mSocket.Emit("packet", GameServer.Json.Obj("data", Crypto.AES_encrypt(packet.ToJson(), mKey)).ToJson());
        }

        /// <summary>
        /// Disposing the socket closes this client's connection.
        /// </summary>
        public void Dispose() { mSocket.Dispose(); }
    }

    [Fact]
    public void ACompleteAchievementsRewardIsTakenAndAnIncompleteOneRefused()
    {
        mGame.Tap("doAchievement");
        mGame.WaitFor<cUIAchieve>();
        mGame.Tap("doBattle");
        // Found on the battle tab, with its reward button showing because the achievement is
        // complete.
        cUIAchieveListItem lord = Row<cUIAchieveListItem>(r => r.mAchieveItem.Name == "Young Lord");
        Assert.True(lord.mRewardButtonObject.activeSelf);
        int bread = Count(20003);
        lord.SendMessage("doClick");
        mGame.WaitFor<cUIPopupSimpleRewardAlram>().ClosePopup();
        mGame.Frames(30);
        Assert.Equal(bread + 1, Count(20003));
        // The account's level for achievement key 2 rises to 2 once its reward is taken.
        Assert.Equal(2, mGame.Account.AchieveLevels[2]);
        Assert.True(Row<cUIAchieveListItem>(r => r.mAchieveItem.Name == "Young Lord").mGOComplete.activeSelf);

        // Two heroes of three: the server's 408, which the client tells.
        mGame.Tap("doHero");
        Row<cUIAchieveListItem>(r => r.mAchieveItem.Name == "A Small Company").SendMessage("doClick");
        mGame.Frames(30);
        // Taps.Look returns the text shown on screen, where the client reports the server's
        // refusal.
        Assert.Contains("No achievement is complete yet.", Taps.Look());
        Assert.False(mGame.Account.AchieveLevels.ContainsKey(20));
    }

    [Fact]
    public void AStageBattleStartsWithAPickedHelper()
    {
        OtherPlayer aide = Register("Aide");
        // Runs the whole path to battle with this player picked as helper.
        StartStage(aide.UserNo);
        Assert.True(mGame.Account.HelperUsed.ContainsKey(aide.UserNo));
        // The helper's reuse wait is 3600 seconds, the time the next assertion stays inside.
        Assert.Equal(3600, GlobalData.Instance.mHelperInfo.use_friend_left_sec);

        // Resting after the battle: no helper again within the reuse time.
        Assert.Equal(411, OtherStart(aide.UserNo));
    }

    [Fact]
    public void TheBattlesHelpShowsItsModeAndTheBuffs()
    {
        // 0 leaves the helper to the pick the screen makes itself.
        StartStage(0);
        mGame.WaitFor<cUIBattleMain>();
        mGame.Tap("OnPauseButton");
        mGame.WaitFor<cUIPopupPause>();
        mGame.Tap("OnHelpButton");
        cUIBattleHelpPopup help = mGame.WaitFor<cUIBattleHelpPopup>();
        mGame.Frames(10);
        // The help popup opens on its normal-mode page.
        Assert.True(help.BattleNormalObject.activeSelf);
        mGame.Tap("doClose");
        // The popup is still read after doClose, and its buff page is active, listing buffs and
        // debuffs in separate views.
        Assert.True(help.BattleHelpBuffObject.activeSelf);
        Assert.Equal("Life Drain", help.BuffScrollView.GetComponentsInChildren<cUIScrollItemAddIcon>()[0].AdditiveNameLabel.text);
        Assert.Equal("Dark Weakness", help.DebuffScrollView.GetComponentsInChildren<cUIScrollItemAddIcon>()[0].AdditiveNameLabel.text);
    }

    [Fact]
    public void ALobbyHeroSaysItsLineInABubble()
    {
        cSpeechBubble bubble = null;
        // Searches every active bubble with text until one appears, with a limit of 1800.
        Assert.True(mGame.RunUntil(() => (bubble = Object.FindObjectsOfType(typeof(cSpeechBubble)).Cast<cSpeechBubble>()
            .FirstOrDefault(b => b.gameObject.activeInHierarchy && !string.IsNullOrEmpty(b.mLbl.text))) != null, 1800), Taps.Look());
        string[] lines = { "What a quiet day.", "Shall we head out?", "I am ready when you are." };
        Assert.Contains(bubble.mLbl.text, lines);
    }

    [Fact]
    public void AHeroInBattleCallsOutInTheBattlesBubble()
    {
        StartStage(0);
        string[] lines = { "Take this!", "For the lord!", "Ouch!", "Is that all?" };
        cSpeechBubble bubble = null;
        Assert.True(mGame.RunUntil(() => (bubble = Object.FindObjectsOfType(typeof(cSpeechBubble)).Cast<cSpeechBubble>()
            .FirstOrDefault(b => b.gameObject.activeInHierarchy && lines.Contains(b.mLbl.text))) != null, 3000), Taps.Look());
        // The battle's own bubble, sized for the battle's HUD camera.
        Assert.True(bubble.transform.localScale.x < 0.01f);
    }

    [Fact]
    public void TheEventDungeonsHelpPageOpensOnItsMapAndTheLoaderShowsATip()
    {
        mGame.Tap("doGoBattleField");
        mGame.Tap("OnEvent", 0);
        string tip = null;
        // The callback reads the loader's tip while the game runs, because the loader may be gone
        // by the time the battle field exists.
        Assert.True(mGame.RunUntil(() => Object.FindObjectOfType(typeof(cBattleField)) != null, 900, f =>
        {
            cLoadingPPL loader = (cLoadingPPL)Object.FindObjectOfType(typeof(cLoadingPPL));
            if (loader != null && loader.mLblTip != null) tip = loader.mLblTip.text;
        }), Taps.Look());
        mGame.Frames(60);
        // The tip must match one of tip rows 1 to 3 with "Tip: " in front.
        Assert.Contains(tip, new[] { "1", "2", "3" }.Select(n => "Tip: " + TipRow(n)));
        mGame.Tap("doHelpCall");
        cHelpDsc help = mGame.WaitFor<cHelpDsc>();
        Assert.Equal("The Harvest Festival", help.mLblTitle.text);
        Assert.Equal("Festival monsters grow stronger each wave.", help.mLblDesc.text);
    }

    static string TipRow(string no)
    {
        // Each line of tip.txt reads "number|text", and the text after the number and its bar is
        // returned; "2|Go" gives "Go". The bar also keeps "1" from matching "10|". First throws if
        // no row has that number.
        return System.IO.File.ReadAllLines(System.IO.Path.Combine(Application.dataPath, "bundles", "db", "tip.txt")).First(l => l.StartsWith(no + "|")).Substring(no.Length + 1);
    }

    [Fact]
    public void TheLordsNoticeOfAnInvitationLeadsToTheInvitations()
    {
        OtherPlayer caller = Register("Caller");
        caller.Send(ServerCmd.FRIEND_INVITE, "friend_user_no", mGame.Account.UserNo);
        // Back in the Lobby from the world map: its start chain tells of the invitation.
        mGame.Tap("doGoBattleField");
        mGame.Tap("OnMission");
        Assert.True(mGame.RunUntil(() => Object.FindObjectOfType(typeof(cBattleField)) != null), Taps.Look());
        mGame.Frames(60);
        mGame.Tap("doBack");
        // The notice can take a while to come, hence the longer wait of 900.
        cUIPlunderNotice notice = mGame.WaitFor<cUIPlunderNotice>(900);
        Assert.Equal("Someone asked to be your friend.", notice.Desc.text);
        // The notice's navigation opens the friends screen directly.
        mGame.Tap("OnNavigation");
        mGame.WaitFor<cUILobbyFriends>();
        mGame.Frames(30);
        Row<cUILobbyFriendsListItem2_1>(r => r.mLblName.text == "Lv1 Caller").SendMessage("doRefuse");
        mGame.Frames(30);
        Assert.DoesNotContain(caller.UserNo, mGame.Account.Invites);
    }

    [Fact]
    public void TheOptionsRecommenderPageOpensAndCloses()
    {
        mGame.Tap("doOption");
        mGame.WaitFor<cGameOption>();
        mGame.Tap("doRecommender");
        mGame.WaitFor<cGameOptionRecommenderNew>();
        mGame.Tap("OnCancel");
        // Cancel closes only the recommender page; the options screen stays open.
        Assert.True(mGame.RunUntil(() => Object.FindObjectOfType(typeof(cGameOptionRecommenderNew)) == null));
        Assert.NotNull(Object.FindObjectOfType(typeof(cGameOption)));
    }

    [Fact]
    public void TheLobbysMenusShowTheirLocksForTheLordsLevel()
    {
        cLobby lobby = (cLobby)Object.FindObjectOfType(typeof(cLobby));
        // A lord of level 3: the friends (level 3) open, the daily dungeon (level 10) locked.
        Assert.Equal(3, mGame.Account.LordLevel);
        // The menus are picked by info_no: 22 has no lock showing, and 2 still shows its lock.
        Assert.False(lobby.LockMenu.First(m => m.info_no == 22).LockObject.activeSelf);
        Assert.True(lobby.LockMenu.First(m => m.info_no == 2).LockObject.activeSelf);
    }

    // From the Lobby to the first stage's battle, through the world map, the stage, the mission lobby and the helper pick (the
    // player's user number, or 0 for the pick the screen makes itself).
    void StartStage(int helper)
    {
        // Path to battle: the world map, stage 10101's map item, the stage info, the mission lobby
        // scene, the helper choice, then the battle scene. Each step waits for the one before it.
        mGame.Tap("doGoBattleField");
        mGame.Tap("OnMission");
        c3DMapStageInfoItem stage = null;
        // Items are skipped until their mForm is set, since the stage number can only be read from
        // it.
        Assert.True(mGame.RunUntil(() => (stage = Object.FindObjectsOfType(typeof(c3DMapStageInfoItem)).Cast<c3DMapStageInfoItem>()
            .FirstOrDefault(i => i.mForm != null && i.mForm.stage_info_no == 10101)) != null, 600), Taps.Look());
        mGame.Frames(60);
        stage.SendMessage("doSelectItem");
        mGame.WaitFor<cUIStageInfo>();
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 600), Taps.Look());
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandFriendChoice>();
        mGame.Frames(30);
        if (helper > 0)
        {
            // Rows without a friend are skipped before the user number is compared, and the choice
            // must then show in GlobalData's helper info.
            Row<cFriendListItem>(r => r.mFriend != null && r.mFriend.mUserNo == helper).SendMessage("selectHeroItem");
            Assert.Equal(helper, GlobalData.Instance.mHelperInfo.mUserNo);
        }
        mGame.Tap("doBattleStart");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == "BattleNormal", 900), Taps.Look());
    }

    // A stage start with the helper, as the client sends it (the account's own session).
    int OtherStart(int helper)
    {
        // Sends the battle start as this account's client, with an empty party, and returns only
        // the status; 411 is what the helper test expects within the reuse time.
        return Me().Send(ServerCmd.BATTLE_START, "stage_info_no", 10101, "party", GameServer.Json.Empty(), "friend_user_no", helper).Status;
    }

    // The test account's own client, for a command the screen sends otherwise.
    OtherPlayer Me()
    {
        // Uses the test account's own user number and session, so the server treats the command as
        // coming from the game's client.
        return new OtherPlayer { Game = mGame.Server.Game, Nick = LobbyFixture.Nick, UserNo = mGame.Account.UserNo, Session = mGame.Account.Session };
    }

    [Fact]
    public void TheLordLevelEventsRewardsReachedAreMailed()
    {
        mGame.Tap("doRewardPopup");
        mGame.WaitFor<cPopupReward>();
        mGame.Tap("OnLordLevelRewardMenu");
        Assert.NotEmpty(Rows<cUILordLevelRewardListItem>());
        mGame.Tap("OnReceiveAllButton");
        // Rewards for levels 2 and 3, the levels a lord of level 3 has reached, are recorded and
        // mailed, 20001 and 20002 each with a count of 2.
        Assert.Equal(new[] { 2, 3 }, mGame.Account.EventRewards.OrderBy(x => x).ToArray());
        Assert.Contains(mGame.Account.Mails, m => m.InfoNo == 20001 && m.Count == 2);
        Assert.Contains(mGame.Account.Mails, m => m.InfoNo == 20002 && m.Count == 2);
        Assert.Contains("The reward was received.", Taps.Look());
        // Level 5 is not reached, and level 3's is taken: the client's 401.
        Assert.Equal(401, Me().Send(ServerCmd.RECEIVE_EVENT_REARD, "attendance_type", 5, "idx", 5).Status);
        Assert.Equal(401, Me().Send(ServerCmd.RECEIVE_EVENT_REARD, "attendance_type", 5, "idx", 3).Status);
    }

    // Another player: an account registered and logged in through the server's own commands (a test's own call).
    class OtherPlayer
    {
        public GameServer.Game Game;
        public int UserNo;
        public string Session;
        /// <summary>
        /// Looked up by Nick on every read, so Nick must be set; Register takes the Game lock
        /// around its own changes.
        /// </summary>
        public GameServer.Account Account { get { return Game.FindAccount(Nick); } }
        public string Nick;

        // A command as this player's client would send it: its status and data.
        public (int Status, LitJson.JsonData Data) Send(int cmd, params object[] pairs)
        {
            // Builds the request from alternating keys and values, then sets cmd, user_no and
            // session, overwriting any pair with the same key.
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
        // The SNS id, password and device are all derived from the nick, so each nick gets its own
        // account.
        LitJson.JsonData reg = Answer(game, GameServer.Json.Obj("cmd", ServerCmd.REGISTER_SNS, "sns_uid", "sns-" + nick, "nick", nick, "pw", "pw-" + nick,
            "device_id", "device-" + nick, "adid", "")).Data;
        // Logs in with the device_pw number the registration returned, not with the pw sent at
        // registration.
        LitJson.JsonData login = Answer(game, GameServer.Json.Obj("cmd", ServerCmd.LOGIN_SNS, "sns_uid", "sns-" + nick, "pw", (int)reg["device_pw"])).Data;
        OtherPlayer player = new OtherPlayer { Game = game, Nick = nick, UserNo = (int)login["user_no"], Session = (string)login["session"] };
        // Locked because the account is changed directly while the game may be answering requests.
        lock (game) player.Account.Heroes.Add(new GameServer.Account.Hero { No = 2, InfoNo = 1003 });	// the hero it shows others
        return player;
    }

    static (int Status, LitJson.JsonData Data) Answer(GameServer.Game game, LitJson.JsonData req)
    {
        string reply;
        // Every request is answered under the Game lock, the same lock Register and the guild
        // setup take.
        lock (game) reply = game.Answer(req.ToJson());
        LitJson.JsonData json = LitJson.JsonMapper.ToObject(reply);
        // Returns the reply's status and its data object, split apart.
        return ((int)json["status"], json["data"]);
    }

    int Count(int itemInfoNo)
    {
        GameServer.Account.Item item = mGame.Account.Items.FirstOrDefault(i => i.InfoNo == itemInfoNo);
        // An item the account does not hold counts as 0.
        return item == null ? 0 : item.Count;
    }

    // The row of a shown list that matches, the list scrolled as a player would drag it until the row shows.
    static T Row<T>(System.Func<T, bool> match) where T : Component
    {
        // Each active draggable list is scrolled in steps of 0.05 starting from 0, and the first
        // matching row found is returned. If no list holds a match, the exception carries the
        // screen's text.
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
        // Unlike Row, nothing is scrolled: only rows already active anywhere in the scene are
        // returned, and an empty array is returned when none are.
        return Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(r => r.gameObject.activeInHierarchy).ToArray();
    }
}

// The Lobby's start chain on an account past the tutorial that opens the starter sets: the new player's attendance, the
// attendance board, then the sets.
public class EntryChainFixture : LobbyFixture
{
    protected override void Give(GameServer.Account account)
    {
        account.Tutorials.Add(11604);
    }
}

/// <summary>
/// No ToLobby here: the single test relies on the start chain that runs when the fixture's account
/// enters the Lobby.
/// </summary>
public class EntryChainTests : IClassFixture<EntryChainFixture>
{
    readonly EntryChainFixture mGame;

    public EntryChainTests(EntryChainFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheAttendanceBoardClosedTheStarterSetsFollowAndOneIsTaken()
    {
        // The chain's order: the daily window, then the board, then the starter sets, each shown
        // only once the one before it is closed.
        mGame.WaitFor<cAttendanceDaily>();
        mGame.Tap("doClose");
        mGame.WaitFor<cAttendanceBoard>();
        mGame.Tap("doClose");
        mGame.WaitFor<cUIJumpingReward>();
        mGame.Frames(30);
        // First throws if no row is titled "Hunter's Set".
        cUIJumpingRewardListItem hunter = Object.FindObjectsOfType(typeof(cUIJumpingRewardListItem)).Cast<cUIJumpingRewardListItem>()
            .First(r => r.lblTitle.text == "Hunter's Set");
        // Touching the set asks for confirmation, which OkClick gives.
        hunter.SendMessage("OnTouch");
        mGame.Tap("OkClick");
        // Each item of the set is shown in turn; the sets close after the last.
        for (int i = 0; i < 2; i++)
        {
            cUIPopupRewardItem got = mGame.WaitFor<cUIPopupRewardItem>();
            mGame.Frames(30);
            got.ClosePopup();
            mGame.Frames(30);
        }
        Assert.True(mGame.RunUntil(() => Object.FindObjectOfType(typeof(cUIJumpingReward)) == null));
        Assert.True(mGame.Account.JumpingRewardTaken);
        // After taking the set, the account holds 5 of item 20001 and 3 of item 20003.
        Assert.Equal(5, mGame.Account.Items.First(x => x.InfoNo == 20001).Count);
        Assert.Equal(3, mGame.Account.Items.First(x => x.InfoNo == 20003).Count);
        // The tutorial manager marks the starter reward as received on the client side too.
        Assert.Equal(cTutorialManager.EReceiveReward.Received, cTutorialManager.Instance.JumpingRewardFlag);
    }
}

// The damage meter after a battle that keeps one (the colosseum's), on the PvP jobs' account and its rivals.
public class DamageMeterTests : IClassFixture<PvpFixture>
{
    readonly PvpFixture mGame;

    public DamageMeterTests(PvpFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    [Fact]
    public void TheDamageMeterAfterAColosseumMatchShowsEachSidesHeroes()
    {
        // PvpRestartAt is set to 0 on the server before the colosseum is entered.
        mGame.Change(a => a.PvpRestartAt = 0);
        mGame.ToColosseum();
        mGame.Tap("OnColosseumStartButton");
        mGame.WaitFor<cPopupPVPGetEnemyList>();
        mGame.Frames(30);
        mGame.Tap("OnSelectEnemy1");
        mGame.Tap("doStartPVP");
        // The match plays out before the win popup shows, hence the wait of 6000.
        mGame.WaitFor<cUIColosseumWinPopup_New>(6000);
        mGame.Frames(60);
        mGame.Tap("OnDamageMeter");
        cUIDamageMeter meter = mGame.WaitFor<cUIDamageMeter>();
        cDamageMeterManager damage = cDamageMeterManager.Instance;
        Assert.NotEqual(0, damage.GetAttackerTeamTotalDamage());
        // The label uses "#,##0" formatting, so a total of 12345 reads "12,345".
        Assert.Equal(damage.GetAttackerTeamTotalDamage().ToString("#,##0"), meter.AttackerResultInfo.TotalDamage.text);
        Assert.Equal("Lv30 " + LobbyFixture.Nick, meter.AttackerResultInfo.LevelName.text);
        // Five hero rows show for each side.
        Assert.Equal(5, meter.AttackerDamageUI.Count(d => d.InfoParent.activeSelf));
        Assert.Equal(5, meter.DefenderDamageUI.Count(d => d.InfoParent.activeSelf));
    }
}

// A player back after weeks away, past its first days (its last login set long ago by the test's own call, at register).
public class ReturnFixture : LobbyFixture
{
    protected override void Give(GameServer.Account account)
    {
        // Set to 30 days ago, 30 × 86400 = 2592000 seconds before now.
        account.LastLogin = GameServer.Account.Now - 30 * 86400;
        account.AttendanceNewCount = -1;
    }
}

/// <summary>
/// No ToLobby, so the test meets the return attendance that the Lobby entry opens first.
/// </summary>
public class ReturnAttendanceTests : IClassFixture<ReturnFixture>
{
    readonly ReturnFixture mGame;

    public ReturnAttendanceTests(ReturnFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void AReturningPlayersFirstDayIsStampedAndMailedBeforeTheBoard()
    {
        cUIAttendanceReturn back = mGame.WaitFor<cUIAttendanceReturn>();
        mGame.Frames(10);
        cUIAttendanceReturnItem[] days = back.mGrid.GetComponentsInChildren<cUIAttendanceReturnItem>();
        // Three days are listed; only the first is stamped and framed as the current day.
        Assert.Equal(3, days.Length);
        Assert.True(days[0].AttendanceStampAni.activeSelf);
        Assert.True(days[0].CurrentDayFrame.activeSelf);
        Assert.Equal("Skill Scroll", days[0].TargetReward.RewardName.text);
        Assert.False(days[1].AttendanceStampAni.activeSelf || days[1].AttendanceStamp.activeSelf);
        Assert.Equal("Attendance: day 1", back.mLblMessage.text);
        Assert.Equal(1, mGame.Account.AttendanceReturnCount);
        // The first day's reward, one of item 20002, is mailed when the stamp is made.
        Assert.Contains(mGame.Account.Mails, m => m.InfoNo == 20002 && m.Count == 1);

        mGame.Tap("doClose");
        // Closing the return window leads to the board, which then shows its return-attendance
        // button.
        Assert.True(mGame.WaitFor<cAttendanceBoard>().ReturnAttendanceButton.activeSelf);
    }
}

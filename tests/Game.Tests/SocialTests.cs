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

    // Two heroes of the monster book's first set (a test's own call, at register).
    protected override void Give(GameServer.Account account)
    {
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
        Assert.Equal("  <9ce123>0 <ffffff>/ 2", Row<cUIMonBookEquipItem_All>(r => r.mIndex == 0).mLblInfo.text);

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

using System.Linq;
using UnityEngine;
using Xunit;

// The social area's jobs, from the Lobby.
public class SocialFixture : LobbyFixture
{
    // What the attendance board the Lobby opened at its entry showed (its start chain), before the tests close it.
    public readonly string EntryBoardDesc;
    public readonly bool EntryBoardDay1Stamped;

    public SocialFixture()
    {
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
    }

    [Fact]
    public void TheLobbyEntryMarksAttendanceAndMailsTheDaysReward()
    {
        Assert.Equal("Attendance: day 1", mGame.EntryBoardDesc);
        Assert.True(mGame.EntryBoardDay1Stamped);
        Assert.Equal(1, mGame.Account.AttendanceCount);
        Assert.Contains(mGame.Account.Mails, m => m.InfoNo == 20001 && m.Count == 1);
    }
}

using System.Linq;
using UnityEngine;
using Xunit;

// A new player: the account exactly as register leaves it (no hero given; the tutorial's practice hero leads its teams), then
// as its own taps change it.
public class NewPlayerFixture : LobbyFixture { }

public class NewPlayerTests : IClassFixture<NewPlayerFixture>
{
    readonly NewPlayerFixture mGame;

    public NewPlayerTests(NewPlayerFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

    [Fact]
    public void TheFirstTwoSummonsJoinTheTeamAndWinTheFirstStage()
    {
        // The summon shop's two free summons: the rare one, then the normal one.
        mGame.Tap("OnSummonShop");
        foreach (string summon in new[] { "OnNormalGacha1", "OnNormalGacha2" })
        {
            mGame.Tap(summon);
            mGame.Tap("doPlay", 200);
            mGame.WaitFor<cRoulleteCharacter>();
            mGame.Tap("OnClick");
            mGame.Tap("ClosePopup");
        }
        GameServer.Account.Hero[] heroes;
        lock (mGame.Server.Game) heroes = mGame.Account.Heroes.ToArray();
        Assert.Equal(2, heroes.Length);

        // Riverlands 1's team lobby: auto placement puts the normal hero in (the rare one may be of the practice hero's kind);
        // on the team screen the rare hero takes the practice hero's slot by hand, and the screen saves as it closes.
        mGame.ToLobby();
        BattleJobTests.PickStage(mGame, 10101);
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 600), "no mission lobby:\n" + Taps.Look());
        cMissionLobby lobby = mGame.WaitFor<cMissionLobby>();
        mGame.Frames(30);
        mGame.Tap("OnAutoPlacementButton");
        mGame.Tap("OnTeamBatchButton");
        cUIHeroManagementTeam team = mGame.WaitFor<cUIHeroManagement>().HeroManagementController.TeamUI;
        mGame.Frames(30);
        Object.FindObjectsOfType(typeof(cUIHeroManagementHeroListItem)).Cast<cUIHeroManagementHeroListItem>()
            .First(r => r.Hero != null && r.Hero.hero_no == heroes[0].No).SendMessage("OnHeroClickButton");
        team.HeroItems[0].SendMessage("OnItemClick");
        mGame.Tap("ClosePopup");
        Assert.True(mGame.RunUntil(() => Find<cUIHeroManagement>() == null), "the team screen stayed open:\n" + Taps.Look());
        mGame.Frames(30);
        Assert.Equal(2, lobby.mTeamUI.HeroItems.Count(h => h.mHefoInfoGroup.activeSelf && h.mLblLevel.text == "Lv1"));

        // The start saves the team and plays the stage to its result; the map shows the stars won.
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == "BattleNormal", 900), "no battle:\n" + Taps.Look());
        mGame.WaitFor<cUIBattleMain>();
        if (cBattleTimer.Speed == 0) mGame.Tap("OnSpeedButton");
        cUIMissionSuccessPopupNew win = mGame.WaitFor<cUIMissionSuccessPopupNew>(9000);
        lock (mGame.Server.Game)
        {
            Assert.Equal(heroes.Select(h => h.No), mGame.Account.Parties.Where(p => p.SortNo == 2 && p.HeroNo > 0).Select(p => p.HeroNo).OrderBy(n => n));
            Assert.Contains(10101, mGame.Account.ClearedStages);
        }
        Assert.Equal("700", win.Gold.text);
        int stars = win.Stars.Count(s => s.activeSelf);
        while (Find<cUILordLevelUp>() != null) mGame.Tap("doClose");
        mGame.Tap("OnGotoFieldButton");
        Assert.True(mGame.RunUntil(() => Find<cBattleField>() != null && Object.FindObjectsOfType(typeof(c3DMapStageInfoItem)).Cast<c3DMapStageInfoItem>()
            .Any(i => i.mForm != null && i.mForm.stage_info_no == 10101 && i.mSprStar.Count(x => x.gameObject.activeSelf) == stars), 900), Taps.Look());
    }

    // The nether gate's boss, fought with the team register made: the practice hero leads it.
    [Fact]
    public void TheNetherRaidIsFoughtWithTheFirstTeam()
    {
        mGame.Tap("OnRaidButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.RAID_SELECT), "the raids did not open:\n" + Taps.Look());
        mGame.WaitFor<cUIRaidList>();
        mGame.Frames(30);
        mGame.Tap("doJoinRaid");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.GLOBAL_BOSS_TEAM_LOBBY), "the raid's lobby did not open:\n" + Taps.Look());
        mGame.WaitFor<cGlobalRaidTeamLobby>();
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandWeaponChoice>();
        mGame.Tap("doBattleStart");
        cUIGlobalRaidWinPopup result = mGame.WaitFor<cUIGlobalRaidWinPopup>(9000);
        mGame.Frames(30);
        GameServer.Raid.Score mine;
        lock (mGame.Server.Game) mine = mGame.Server.Game.Raids.Single(x => x.Scores.ContainsKey(mGame.Account)).Scores[mGame.Account];
        Assert.True(mine.Damage > 0, "the battle dealt the boss no damage");
        Assert.Equal(mine.Damage.ToString("#,##0"), result.TotalDamage.text);
    }
}

// A returning player past the tutorial that opens the starter sets and past its first days (a test's own call at register):
// its Lobby entry shows the returning attendance, then the board, then the starter sets.
public class ReturningPlayerFixture : LobbyFixture
{
    protected override void Give(GameServer.Account account)
    {
        account.Tutorials.Add(11604);
        account.AttendanceReturnCount = 0;
        account.AttendanceNewCount = -1;
    }
}

public class ReturningPlayerTests : IClassFixture<ReturningPlayerFixture>
{
    readonly ReturningPlayerFixture mGame;

    public ReturningPlayerTests(ReturningPlayerFixture game)
    {
        mGame = game;
    }

    // The entry chain offers the starter sets once: the scene resumes once, when the board closes.
    [Fact]
    public void TheEntryOffersTheStarterSetsOnce()
    {
        mGame.WaitFor<cUIAttendanceReturn>();
        mGame.Tap("doClose");
        mGame.WaitFor<cAttendanceBoard>();
        mGame.Tap("doClose");
        mGame.WaitFor<cUIJumpingReward>();
        mGame.Frames(30);
        Assert.Single(PopupBase.PopupStack.OfType<cUIJumpingReward>());
    }
}

using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The account of the PvE battle jobs: five heroes in the mission party, Riverlands played to its seventh stage at three stars
// but for the first, and its secret stage (which opens sweeps), a lord a little short of level 2, 120 jewels.
public class BattleJobFixture : LobbyFixture
{
    protected override void Give(GameServer.Account a)
    {
        a.LordExp = 90;
        a.Star = 120;
        for (int i = 0; i < 5; i++)
        {
            a.Heroes.Add(new GameServer.Account.Hero { No = 9001 + i, InfoNo = 1001 + i });
            a.Parties.Add(new GameServer.Account.PartySlot { SortNo = 2, SlotNo = i, HeroNo = 9001 + i, IsLeader = i == 0 ? 1 : 0 });
        }
        foreach (int stage in new[] { 10102, 10103, 10104, 10105, 10106, 10107, 10111, 80101 })
        {
            a.ClearedStages.Add(stage);
            a.Stage(stage).BestStar = 3;
            a.Stage(stage).ClearCount = 1;
        }
    }
}

public class BattleJobTests : IClassFixture<BattleJobFixture>
{
    readonly BattleJobFixture mGame;

    public BattleJobTests(BattleJobFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    // From the Lobby to the world map (the battle menu's missions), then a tap on the stage: its popup.
    cUIStageInfo PickStage(int stage_info_no) { return PickStage(mGame, stage_info_no); }

    // The battle menu's button: the missions (OnMission), the elite dungeon (OnElite).
    public static cUIStageInfo PickStage(LobbyFixture mGame, int stage_info_no, string menu = "OnMission")
    {
        mGame.Tap("doGoBattleField");
        mGame.Tap(menu);
        c3DMapStageInfoItem item = null;
        Assert.True(mGame.RunUntil(() => (item = UnityEngine.Object.FindObjectsOfType(typeof(c3DMapStageInfoItem)).Cast<c3DMapStageInfoItem>()
            .FirstOrDefault(i => i.mForm != null && i.mForm.stage_info_no == stage_info_no)) != null && Find<cBattleField>() != null, 600), "no stage " + stage_info_no + " on the map:\n" + Taps.Look());
        mGame.Frames(60);
        item.SendMessage("doSelectItem");
        return mGame.WaitFor<cUIStageInfo>();
    }

    // The stage popup's start, the mission lobby's start, then the battle until its result popup T.
    T Fight<T>() where T : UnityEngine.Object { return Fight<T>(mGame); }

    public static T Fight<T>(LobbyFixture mGame) where T : UnityEngine.Object
    {
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 600), "no mission lobby:\n" + Taps.Look());
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == "BattleNormal", 900), "no battle:\n" + Taps.Look());
        // The battle at double speed (the player's choice, kept for later battles).
        mGame.WaitFor<cUIBattleMain>();
        if (cBattleTimer.Speed == 0) mGame.Tap("OnSpeedButton");
        return mGame.WaitFor<T>(9000);
    }

    [Fact]
    public void AStageIsPickedOnTheWorldMapAndWonForItsRewards()
    {
        var a = mGame.Account;
        int gold = a.Gold, ap = a.Ap;
        var stage = PickStage(10101);
        Assert.Contains("Riverlands 1", stage.StageName.text);
        var win = Fight<cUIMissionSuccessPopupNew>();

        // The lord passed level 2: its popup first, then the result with the stars won and the monsters' gold.
        var levelUp = mGame.WaitFor<cUILordLevelUp>();
        Assert.Equal(13, int.Parse(levelUp.mLblMaxAP.text));
        mGame.Tap("doClose");
        int stars = win.Stars.Count(s => s.activeSelf);
        Assert.InRange(stars, 1, 3);
        Assert.Equal("700", win.Gold.text);
        Assert.Equal("+105", win.Exp.text);     // seven level-1 goblins' 70 exp at the schedule's hot time (150%)

        // The account: the stage cleared with those stars, the gold, the AP spent, the lord's and heroes' exp, the first-clear
        // item (2 of 20001) and the wave's drop (20002).
        Assert.Contains(10101, a.ClearedStages);
        Assert.Equal(stars, a.Stage(10101).BestStar);
        Assert.Equal(1, a.Stage(10101).ClearCount);
        Assert.Equal(gold + 700, a.Gold);
        Assert.Equal(ap - 5, a.Ap);
        Assert.Equal(2, a.LordLevel);
        Assert.Equal(195, a.LordExp);
        Assert.All(a.Heroes, h => Assert.True(h.Exp > 0));
        Assert.Equal(2, a.Items.Single(i => i.InfoNo == 20001).Count);
        Assert.Equal(1, a.Items.Single(i => i.InfoNo == 20002).Count);

        // Back on the map, the stage shows its stars.
        mGame.CloseOverResult();
        mGame.Tap("OnGotoFieldButton");
        Assert.True(mGame.RunUntil(() => Find<cBattleField>() != null && UnityEngine.Object.FindObjectsOfType(typeof(c3DMapStageInfoItem)).Cast<c3DMapStageInfoItem>()
            .Any(i => i.mForm != null && i.mForm.stage_info_no == 10101 && i.mSprStar.Count(x => x.gameObject.activeSelf) == stars), 900), Taps.Look());
    }

    [Fact]
    public void ALostBattleContinuesForJewelsThenGoesBackToTown()
    {
        var a = mGame.Account;
        int ap = a.Ap;
        PickStage(10108);
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 600), "no mission lobby:\n" + Taps.Look());
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        // The party goes in at 1 HP (the test's own hand), so the goblins win.
        cBattleCoreBase core = null;
        Assert.True(mGame.RunUntil(() => Find<cBattleController>() != null && (core = Find<cBattleController>().Core) != null && core.UserTeam.GetHeroList().Count > 0, 900), Taps.Look());
        Assert.True(mGame.RunUntil(() => Weaken(core), 9000), Taps.Look());
        Assert.Equal(ap - 5, a.Ap);

        // The continue costs 50 jewels and revives the party; the goblins win again.
        mGame.Tap("OnContinueButton");
        Assert.Equal(70, a.Star);
        Assert.True(mGame.RunUntil(() => Find<cUIMissionFailPopup>() == null && core.UserTeam.GetHeroList().All(h => h.status.HP > 0), 300));
        Assert.True(mGame.RunUntil(() => Weaken(core), 9000), Taps.Look());

        // Back to town reports the loss: the battle ends, the stage stays uncleared.
        mGame.Tap("OnGotoTownButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.LOBBY, 900), Taps.Look());
        Assert.Null(a.CurrentBattle);
        Assert.DoesNotContain(10108, a.ClearedStages);
    }

    // Holds the living heroes at 1 HP until the battle is lost.
    static bool Weaken(cBattleCoreBase core)
    {
        foreach (cHeroInfo hero in core.UserTeam.GetHeroList()) if (hero.status.HP > 1) hero.status.SetHP(1, false);
        return Find<cUIMissionFailPopup>() != null;
    }

    [Fact]
    public void AWorldWithAStageStillToWinShowsNoAllClearMark()
    {
        // Riverlands 8, its last stage before the secret one, is not won: its row on the world list shows no all-clear mark.
        mGame.Tap("doGoBattleField");
        mGame.Tap("OnMission");
        c3DMapWorldItem riverlands = null;
        Assert.True(mGame.RunUntil(() => (riverlands = UnityEngine.Object.FindObjectsOfType(typeof(c3DMapWorldItem)).Cast<c3DMapWorldItem>()
            .FirstOrDefault(w => w.mFieldInfoNo == 101)) != null && Find<cBattleField>() != null, 600), "no Riverlands on the map:\n" + Taps.Look());
        mGame.Frames(30);
        Assert.DoesNotContain(10108, mGame.Account.ClearedStages);
        Assert.False(riverlands.mSprAllClear.gameObject.activeSelf);
    }

    [Fact]
    public void AFieldsClearCountEarnsItsReward()
    {
        // Riverlands' stages were won six times and more: its reward (a Stamina Bread) asks five.
        var a = mGame.Account;
        PickStage(10101);
        mGame.Tap("OnStartButton");
        var info = mGame.WaitFor<cMissionLobby>().MissionInfo;
        mGame.Frames(30);
        Assert.EndsWith("/5", info.ClearCount.text);
        int breads = a.Items.Where(i => i.InfoNo == 20003).Sum(i => i.Count);

        // The reward taken (its popup: GlobalData.RewardSimpleBySingleReward), the next one asks ten.
        mGame.Tap("DoGetFieldClearCountReward");
        Assert.True(mGame.RunUntil(() => info.ClearCount.text.EndsWith("/10"), 300), info.ClearCount.text);
        Assert.Equal(breads + 1, a.Items.Single(i => i.InfoNo == 20003).Count);
        Assert.Equal(1, a.FieldRewardsTaken[101]);
        var shown = BattleJobTests.Find<cUIPopupSimpleRewardAlram>();
        if (shown != null) mGame.Tap("doClose");
    }

    [Fact]
    public void TheOrdealTeamMadeOnFirstUseKeepsTheChosenTeam()
    {
        // The teams as a new process holds them before the party list: 1 to 5, the ordeal's (6) not made yet.
        var manager = typeof(cPlacementGroupManager).GetField("mManager", BindingFlags.NonPublic | BindingFlags.Static);
        object teams = manager.GetValue(null);
        ECoreType core = GlobalData.Instance.CoreType;
        int chosen = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
        try
        {
            manager.SetValue(null, null);
            GlobalData.Instance.CoreType = ECoreType.InfiniteOrdeal;
            Assert.Equal(cPlacementGroupManager.INFINITE_ORDEAL_1, cPlacementGroupManager.Instance.getCurrentGroupInfo().mSortNo);
            GlobalData.Instance.CoreType = core;
            Assert.Equal(chosen, cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo());
        }
        finally
        {
            manager.SetValue(null, teams);
            GlobalData.Instance.CoreType = core;
        }
    }
}

// Sweeps, clear tickets, the nether and expeditions, on an account of their own (their exp would bring the lord of the stage
// battles to the level where battles ask for a helper): a new lord, Riverlands' first stage won too, the nether gauge full, a
// sixth hero in no team.
public class SpecialFieldFixture : BattleJobFixture
{
    protected override void Give(GameServer.Account a)
    {
        base.Give(a);
        a.LordExp = 0;
        a.NetherPoint = 100;
        a.Heroes.Add(new GameServer.Account.Hero { No = 9006, InfoNo = 1002 });
        a.ClearedStages.Add(10101);
        a.Stage(10101).BestStar = 3;
        a.Stage(10101).ClearCount = 1;
    }
}

public class SpecialFieldTests : IClassFixture<SpecialFieldFixture>
{
    readonly SpecialFieldFixture mGame;

    public SpecialFieldTests(SpecialFieldFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    [Fact]
    public void AStageWonAtThreeStarsIsSweptForItsRewards()
    {
        var a = mGame.Account;
        int gold = a.Gold, ap = a.Ap, exp = a.LordExp, clears = a.Stage(10102).ClearCount, heroes = a.Heroes.Count;
        BattleJobTests.PickStage(mGame, 10102);
        mGame.Tap("OnForceClearSmallButton");
        var result = mGame.WaitFor<cUIPopupForceClearResult>();

        // One sweep: the stage's AP, its monsters' gold (700) and exp (seven level-2 goblins: 140), one more clear, one sweep used,
        // a goblin caught.
        Assert.Equal(ap - 5, a.Ap);
        Assert.Equal(gold + 700, a.Gold);
        Assert.Equal(exp + 140, a.LordExp);
        Assert.Equal(clears + 1, a.Stage(10102).ClearCount);
        Assert.Equal(1, a.ForceClearsToday);
        Assert.Equal(2002, a.Heroes.Skip(heroes).Single().InfoNo);
        Assert.Equal("700", result.Gold.text);
        Assert.Equal(1, GlobalData.Instance.UserInfo.ForceClearInfo.forced_clear_stage_use_cnt);
    }

    [Fact]
    public void AnEliteStageWonAtThreeStarsIsClearedWithATicket()
    {
        var a = mGame.Account;
        int gold = a.Gold, clears = a.Stage(80101).ClearCount, exp = a.LordExp;
        BattleJobTests.PickStage(mGame, 80101, "OnElite");
        mGame.Tap("OnClickUseClearTicket");
        mGame.Tap("OkClick");
        var result = mGame.WaitFor<cUIPopupClearTicketResult>();

        // A ticket and a try of today's three: the stage's gold (700) and exp (seven level-1 goblins: 70), one more clear.
        Assert.Equal(1, a.Plays.TicketsUsed);
        Assert.Equal(1, a.Plays.EliteTries[80101]);
        Assert.Equal(gold + 700, a.Gold);
        Assert.Equal(exp + 70, a.LordExp);
        Assert.Equal(clears + 1, a.Stage(80101).ClearCount);
        Assert.Equal(1, GlobalData.Instance.mClearTicket.mUseCount);
        Assert.Equal(2, GlobalData.Instance.SpecialField.GetEliteDungeonData(80101).remain_cnt);
        // The result counts its gold up from 0 (its clip's event) to what the account got.
        Assert.True(mGame.RunUntil(() => result.Gold.text == "700", 300), result.Gold.text);
    }

    [Fact]
    public void TheOpenNetherGateIsFoughtFromTheLobby()
    {
        var a = mGame.Account;
        int gold = a.Gold;
        mGame.Tap("DoNetherDungeon");
        c3DMapStageInfoItem item = null;
        Assert.True(mGame.RunUntil(() => (item = UnityEngine.Object.FindObjectsOfType(typeof(c3DMapStageInfoItem)).Cast<c3DMapStageInfoItem>()
            .FirstOrDefault(i => i.mForm != null && i.mForm.stage_info_no == 40101)) != null, 600), Taps.Look());
        mGame.Frames(60);
        item.SendMessage("doSelectItem");
        mGame.WaitFor<cUIStageInfo>();
        BattleJobTests.Fight<cUIMissionSuccessPopupNew>(mGame);

        // The nether stage won: cleared, its gold.
        Assert.Contains(40101, a.ClearedStages);
        Assert.Equal(gold + 700, a.Gold);
    }

    // No button reaches the expeditions (cGotoNavigationManager.CheckGotoImpossibleExplorer always refuses): they open as
    // GotoExplorer opens them.
    static cExplore OpenExpeditions()
    {
        object go = typeof(cNavigationManager).GetField("mGoto", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cNavigationManager.Instance);
        go.GetType().GetMethod("GotoExplorer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(go, new object[] { cGotoNavigationManager.ENavigationInfo.Explorer });
        return BattleJobTests.Find<cExplore>();
    }

    [Fact]
    public void AHeroOnAnExpeditionBringsItsReward()
    {
        var a = mGame.Account;
        int gold = a.Gold, potions = a.Items.Where(i => i.InfoNo == 20001).Sum(i => i.Count);
        OpenExpeditions();
        mGame.Frames(30);
        mGame.Tap("doArea1");
        mGame.Tap("doLv1");
        var pick = mGame.WaitFor<cExploreStep2>();
        Assert.True(mGame.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(cExploreHeroItem)).Cast<cExploreHeroItem>().Any(h => h.mHeroInfo != null && h.mHeroInfo.hero_no == 9006), 60), Taps.Look());
        UnityEngine.Object.FindObjectsOfType(typeof(cExploreHeroItem)).Cast<cExploreHeroItem>().First(h => h.mHeroInfo != null && h.mHeroInfo.hero_no == 9006).SendMessage("selectHeroItem");
        mGame.Tap("exploreStart");

        // The hero (grade 3) set out on the River Camp's row for its grade, for its 100 gold.
        var x = a.Expeditions.Single();
        Assert.Equal(1103, x.InfoNo);
        Assert.Equal(9006, x.HeroNo);
        Assert.Equal(gold - 100, a.Gold);

        // An hour later (a test's own call) the region has its reward: three potions, the hero's 30 exp.
        mGame.Change(acc => acc.Expeditions[0].Start -= 3600);
        PopupBase.DestroyAllPopup();
        OpenExpeditions();
        mGame.Frames(30);
        mGame.Tap("doArea1");
        mGame.WaitFor<cExploreResult_New>();
        Assert.Empty(a.Expeditions);
        Assert.Equal(potions + 3, a.Items.Single(i => i.InfoNo == 20001).Count);
        Assert.Equal(30, a.Heroes.Single(h => h.No == 9006).Exp);
    }
}

// Battles that start through the helper pick (the daily and elite dungeons always, the missions from lord level 3, the
// auto-repeat): a level 10 lord (the daily dungeon's level), the elite ruins' first stage won.
public class HelperBattleFixture : BattleJobFixture
{
    protected override void Give(GameServer.Account a)
    {
        base.Give(a);
        a.LordLevel = 10;
        a.LordExp = 4500;
        a.ClearedStages.Add(10101);
        a.ClearedStages.Add(80101);
    }
}

public class HelperBattleTests : IClassFixture<HelperBattleFixture>
{
    readonly HelperBattleFixture mGame;

    public HelperBattleTests(HelperBattleFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    // A team lobby's start, the helper pick's start, then the battle until its result popup T.
    T FightWithHelper<T>(string lobby) where T : UnityEngine.Object
    {
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == lobby, 600), "no " + lobby + ":\n" + Taps.Look());
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandFriendChoice>();
        mGame.Frames(30);
        mGame.Tap("doBattleStart");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == "BattleNormal", 900), "no battle:\n" + Taps.Look());
        mGame.WaitFor<cUIBattleMain>();
        if (cBattleTimer.Speed == 0) mGame.Tap("OnSpeedButton");
        return mGame.WaitFor<T>(9000);
    }

    [Fact]
    public void TodaysDailyDungeonIsWonForOneOfItsPlays()
    {
        var a = mGame.Account;
        mGame.Tap("DoDailyDungeon");
        var daily = mGame.WaitFor<cUIDailyDungeon>();
        mGame.Frames(30);
        Assert.EndsWith("3/3", daily.mLblBattleStart.text);
        mGame.Tap("OnStartButton");
        FightWithHelper<cUIMissionSuccessPopupNew>(SceneLevel.DAILY_DUNGEON_LOBBY);
        Assert.Equal(1, a.Plays.DailyPlays);
        Assert.Equal(2, GlobalData.Instance.SpecialField.remain_day_field_play_cnt);
    }

    [Fact]
    public void AnEliteStageIsWonForOneOfTodaysTries()
    {
        var a = mGame.Account;
        BattleJobTests.PickStage(mGame, 80102, "OnElite");
        mGame.Tap("OnStartButton");
        FightWithHelper<cUIMissionSuccessPopupNew>(SceneLevel.ELITE_DUNGEON_LOBBY);
        Assert.Equal(1, a.Plays.EliteTries[80102]);
        Assert.Contains(80102, a.ClearedStages);
        Assert.Equal(2, GlobalData.Instance.SpecialField.GetEliteDungeonData(80102).remain_cnt);
    }

    // A battle won fills the nether gauge by its AP: the one that fills it opens the nether gate, whose button the Lobby shows.
    [Fact]
    public void ABattleWonFillsTheNetherGaugeAndOpensTheGate()
    {
        var a = mGame.Account;
        mGame.Change(x => x.NetherPoint = 95);     // nineteen battles' worth (a test's own call)
        BattleJobTests.PickStage(mGame, 10102);
        mGame.Tap("OnStartButton");
        FightWithHelper<cUIMissionSuccessPopupNew>(SceneLevel.MISSION_LOBBY);
        Assert.Equal(100, a.NetherPoint);
        mGame.ToLobby();
        Assert.True(BattleJobTests.Find<cLobby>().NetherLandButton.activeSelf);
        Assert.Equal(100, GlobalData.Instance.GuildDataInfo.NetherWorldValue.now_point);
        mGame.Change(x => x.NetherPoint = 0);
    }

    [Fact]
    public void TheAutoRepeatPlaysAStageAgainUntilStopped()
    {
        var a = mGame.Account;
        int clears = a.Stage(10101).ClearCount, gold = a.Gold;
        BattleJobTests.PickStage(mGame, 10101);
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 600), Taps.Look());
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        var choice = mGame.WaitFor<cCommandFriendChoice>();
        mGame.Frames(30);
        Assert.Equal("10", choice.LblMacroCost.text);

        // The helper pick's auto-repeat, its setup's OK: the battles follow one another with no tap, each for the repeat's gold.
        mGame.Tap("doMacroAutoPlay");
        mGame.WaitFor<cMacroSetting>();
        mGame.Tap("doOK");
        Assert.True(mGame.RunUntil(() => a.Stage(10101).ClearCount == clears + 2 && BattleJobTests.Find<cUIMissionSuccessPopupNew>() != null, 24000), Taps.Look());

        // Closing the macro's overlay stops it: the second result stays, no third battle starts.
        BattleJobTests.Find<cMacroLoading>().doClose();
        Assert.False(cMacroAutoPlay.Instance.mbEnabled);
        mGame.Frames(300);
        Assert.NotNull(BattleJobTests.Find<cUIMissionSuccessPopupNew>());
        Assert.Equal(clears + 2, a.Stage(10101).ClearCount);
        Assert.Null(a.CurrentBattle);
        Assert.Equal(gold + 2 * 700 - 2 * 10, a.Gold);
    }
}

// The PvE battle jobs' account with its five heroes at their highest level (a test's own call at register): no goblin fells one.
public class PerfectClearFixture : BattleJobFixture
{
    protected override void Give(GameServer.Account a)
    {
        base.Give(a);
        foreach (GameServer.Account.Hero h in a.Heroes) h.Exp = 10000000;
    }
}

public class PerfectClearTests : IClassFixture<PerfectClearFixture>
{
    readonly PerfectClearFixture mGame;

    public PerfectClearTests(PerfectClearFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    [Fact]
    public void AStagesFirstWinWithNoHeroLostGivesItsJewels()
    {
        var a = mGame.Account;
        int stars = a.Star;
        BattleJobTests.PickStage(mGame, 10101);
        var win = BattleJobTests.Fight<cUIMissionSuccessPopupNew>(mGame);
        mGame.WaitFor<cUILordLevelUp>();
        mGame.Tap("doClose");
        Assert.Equal("Perfect clear reward: 10 stars", mGame.WaitFor<cUIPerfectClearRewardNew>().mLblReward.text);
        Assert.Equal(3, win.Stars.Count(s => s.activeSelf));
        Assert.Equal(stars + 10, a.Star);
        Assert.Equal(stars + 10, GlobalData.Instance.UserInfo.mStar);
    }
}

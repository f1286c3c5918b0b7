using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A new player's tutorials, each from where its condition starts it to its completion on the server, tapped as the player
// would: a dialog step's own next, a focus step's target (the button the step points at, through cUITutorialClickEvent).
public class TutorialFixture : LobbyFixture
{
    // The class's first tutorial: those before it are done (a test's own call at register), as the player would have done them;
    // or the class's own tutorials (Open): all the others are done.
    protected virtual int First { get { return 0; } }
    protected virtual int[] Open { get { return null; } }

    protected override IEnumerable<int> Done { get { return Open != null ? base.Done.Except(Open) : base.Done.Where(n => n < First); } }

    // The stages won, from Riverlands 1 to the one given (Riverlands, then Pinewood).
    public static void Cleared(GameServer.Account account, int last)
    {
        foreach (int stage in new[] { 10101, 10102, 10103, 10104, 10105, 10106, 10107, 10108, 10201, 10202 })
        {
            if (stage > last) break;
            account.ClearedStages.Add(stage);
            account.Stage(stage).ClearCount = 1;
        }
    }

    // A guide step: the text it shows by the button it points at (the player taps on when ready).
    public string Guide()
    {
        cUIGuideFocus guide = null;
        Assert.True(RunUntil(() => (guide = (cUIGuideFocus)Object.FindObjectOfType(typeof(cUIGuideFocus))) != null && guide.FocusText.text != ""), Taps.Look());
        return guide.FocusText.text;
    }

    // The running tutorial's overlay, once its step has started.
    public cUITutorial Overlay()
    {
        return WaitFor<cUITutorial>();
    }

    // A dialog step: its line, then its next tapped until the box closes.
    public string Dialog()
    {
        cStoryDialogBox box = WaitFor<cStoryDialogBox>();
        Frames(5);
        string line = box.mTalkOriginal.text;
        for (int i = 0; i < 5 && box != null; i++)
        {
            box.SendMessage("onNextButton");
            Frames(5);
        }
        Assert.True(box == null, "the dialog did not close on its next");
        return line;
    }

    // A focus step: the text the overlay shows by its target, then the tap on the target.
    public string Focus()
    {
        WaitFor<cUITutorialClickEvent>();
        string text = Overlay().FocusText.text;
        Tap("OnTutorialEventClick");
        return text;
    }

    // Another player: an account made through the server's own register and login.
    public GameServer.Account Register(string nick)
    {
        LitJson.JsonData reg = Answer(GameServer.Json.Obj("cmd", ServerCmd.REGISTER_SNS, "sns_uid", "uid-" + nick, "nick", nick, "pw", "pw", "device_id", "device-" + nick, "adid", ""));
        Answer(GameServer.Json.Obj("cmd", ServerCmd.LOGIN_SNS, "sns_uid", "uid-" + nick, "pw", (int)reg["device_pw"]));
        return Server.Game.FindAccount(nick);
    }

    // A command of the account, as its own client would send it.
    public LitJson.JsonData Call(GameServer.Account a, int cmd, params object[] parameters)
    {
        LitJson.JsonData request = GameServer.Json.Obj(parameters);
        request["cmd"] = cmd;
        request["user_no"] = a.UserNo;
        request["session"] = a.Session;
        return Answer(request);
    }

    // A battle until end(), at double speed (the player's choice).
    public void Fight(System.Func<bool> end)
    {
        Assert.True(RunUntil(end, 6000, f =>
        {
            if (cBattleTimer.Speed == 0 && !cBattleTimer.LockSpeed && cBattleTimer.ElapseTime > 0 && Object.FindObjectOfType(typeof(cUIBattleMain)) != null) Taps.Tap("OnSpeedButton");
        }), Taps.Look());
    }

    LitJson.JsonData Answer(LitJson.JsonData request)
    {
        LitJson.JsonData reply;
        lock (Server.Game) reply = LitJson.JsonMapper.ToObject(Server.Game.Answer(request.ToJson()));
        Assert.Equal(200, (int)reply["status"]);
        return reply["data"];
    }

    // The player's heroes of the hero_info numbers (in the social party and the four mission ones, the first the leader), from 2 on.
    public static void Heroes(GameServer.Account account, params int[] infos)
    {
        for (int i = 0; i < infos.Length; i++)
        {
            account.Heroes.Add(new GameServer.Account.Hero { No = 2 + i, InfoNo = infos[i] });
            for (int party = 1; party <= 5; party++)
                account.Parties.Add(new GameServer.Account.PartySlot { SortNo = party, SlotNo = i, HeroNo = 2 + i, IsLeader = i == 0 ? 1 : 0 });
        }
    }

    // The day's attendance, which the Lobby shows at its first entry with no tutorial running, and its board: closed.
    public void CloseAttendance()
    {
        WaitFor<cAttendanceDaily>();
        Tap("doClose");
        WaitFor<cAttendanceBoard>();
        Tap("doClose");
    }

    // From the Lobby to the world map.
    public void ToMap()
    {
        Tap("doGoBattleField");
        Tap("OnMission");
        Assert.True(RunUntil(() => Object.FindObjectOfType(typeof(cBattleField)) != null), Taps.Look());
    }

    // Waits for the server to record the tutorial.
    public void Completed(int tutorial)
    {
        Assert.True(RunUntil(() => { lock (Server.Game) return Account.Tutorials.Contains(tutorial); }, 300), "tutorial " + tutorial + " not completed");
    }
}

// The next stage (10101-10105): after the summon, the team and the first stage's win.
public class NextStageTutorialFixture : TutorialFixture
{
    protected override int[] Open { get { return new[] { 10101, 10103, 10105 }; } }

    protected override void Give(GameServer.Account account)
    {
        Cleared(account, 10101);
        Heroes(account, 1105);
    }
}

public class NextStageTutorialTests : IClassFixture<NextStageTutorialFixture>
{
    readonly NextStageTutorialFixture mGame;

    public NextStageTutorialTests(NextStageTutorialFixture game)
    {
        mGame = game;
    }

    // After the first stage's win: from the Lobby to the world map, its next stage and the stage's start.
    [Fact]
    public void TheNextStageTutorialLeadsFromTheLobbyToTheStagesTeam()
    {
        mGame.ToLobby();
        Assert.Equal("Your first victory! The next stage waits beyond the river. Let us march to the world map.", mGame.Dialog());
        Assert.Equal("Tap here to open the world map.", mGame.Focus());
        mGame.Completed(10101);
        mGame.Tap("OnMission");
        Assert.Equal("Tap the next stage.", mGame.Focus());
        mGame.Completed(10103);
        mGame.WaitFor<cUIStageInfo>();
        Assert.Equal("Tap Start to lead your team into the stage.", mGame.Focus());
        mGame.Completed(10105);
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 900), Taps.Look());
    }
}

// Battle commands (104xx), from the Lobby once commands open (lord level 4) to a command used in a stage battle; then the
// battle's pause. A lord with a mission party.
public class CommandTutorialFixture : TutorialFixture
{
    protected override int First { get { return 10401; } }

    protected override void Give(GameServer.Account account)
    {
        account.LordLevel = 4;
        Heroes(account, 1001, 1002);
    }
}

public class CommandTutorialTests : IClassFixture<CommandTutorialFixture>
{
    readonly CommandTutorialFixture mGame;

    public CommandTutorialTests(CommandTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheCommandTutorialUsesACommandInAStageBattleAndOpensThePause()
    {
        mGame.ToLobby();
        Assert.Equal("Your lord can now call commands in battle. Let me show you in the first stage.", mGame.Dialog());
        Assert.Equal("Tap here to open the world map.", mGame.Focus());
        Assert.Equal("Tap Mission.", mGame.Focus());
        Assert.Equal("Tap Riverlands 1 to fight it once more.", mGame.Dialog());
        mGame.Completed(10411);
        c3DMapStageInfoItem stage = null;
        Assert.True(mGame.RunUntil(() => (stage = Object.FindObjectsOfType(typeof(c3DMapStageInfoItem)).Cast<c3DMapStageInfoItem>()
            .FirstOrDefault(i => i.mForm != null && i.mForm.stage_info_no == 10101)) != null, 600), Taps.Look());
        mGame.Frames(60);
        stage.SendMessage("doSelectItem");
        Assert.Equal("Tap Start.", mGame.Focus());
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 900), Taps.Look());
        Assert.Equal("Tap Start.", mGame.Focus());
        Assert.Equal("Tap Battle Start.", mGame.Focus());
        mGame.Completed(10416);
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.BATTLE_MAIN, 900), Taps.Look());
        Assert.Equal("Your fury gauge is full. Now a command can turn the battle.", mGame.Dialog());
        Assert.Equal("Tap the command.", mGame.Focus());
        Assert.Equal("Well done! From now on you may also pause a battle whenever you need.", mGame.Dialog());
        mGame.Completed(10417);
        mGame.Tap("OnPauseButton");
        mGame.WaitFor<cUIPopupPause>();
    }
}

// The first summon (10201-10205): from the Lobby after the new land's tutorial, the summon shop's rare summon drawn for free on
// the machine, to the world map at the first stage.
public class SummonTutorialFixture : TutorialFixture
{
    protected override int[] Open { get { return new[] { 10201, 10202, 10204, 10205 }; } }
}

public class SummonTutorialTests : IClassFixture<SummonTutorialFixture>
{
    readonly SummonTutorialFixture mGame;

    public SummonTutorialTests(SummonTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheSummonTutorialDrawsTheFirstHeroAndGoesToTheFirstStage()
    {
        mGame.ToLobby();
        Assert.Equal("Welcome to your lands! First, let us call a hero to your side.", mGame.Dialog());
        Assert.Equal("Tap here to open the summon shop.", mGame.Focus());
        Assert.Equal("Tap the rare summon.", mGame.Focus());
        Assert.Equal("Pull the lever: this first summon is on me.", mGame.Dialog());
        int heroes = mGame.Account.Heroes.Count;
        Assert.Equal("Pull the lever.", mGame.Focus());
        mGame.Completed(10204);
        Assert.True(mGame.RunUntil(() => mGame.Account.Heroes.Count == heroes + 1), "no hero drawn");
        Assert.Equal(1105, mGame.Account.Heroes.Last().InfoNo);
        mGame.WaitFor<cRoulleteCharacter>();
        mGame.Tap("OnClick");
        Assert.Equal("Kestrel joins your lands! Let us take her to the first stage.", mGame.Dialog());
        mGame.Completed(10205);
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.FIELD, 900), Taps.Look());
    }
}

// The team (10213-10216): from the world map at the first stage to the summoned hero put in the mission party.
public class TeamTutorialFixture : TutorialFixture
{
    protected override int[] Open { get { return new[] { 10213, 10215, 10216 }; } }

    protected override void Give(GameServer.Account account)
    {
        Heroes(account, 1001, 1002);
        account.Heroes.Add(new GameServer.Account.Hero { No = 9, InfoNo = 1105 });     // the summon's
    }
}

public class TeamTutorialTests : IClassFixture<TeamTutorialFixture>
{
    readonly TeamTutorialFixture mGame;

    public TeamTutorialTests(TeamTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheTeamTutorialPutsTheSummonedHeroInTheMissionParty()
    {
        mGame.ToLobby();
        mGame.ToMap();
        Assert.Equal("Tap the first stage.", mGame.Focus());
        mGame.Completed(10213);
        mGame.WaitFor<cUIStageInfo>();
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 900), Taps.Look());
        Assert.Equal("Kestrel is not in your team yet. Let us add her.", mGame.Dialog());
        Assert.Equal("Tap your team.", mGame.Focus());
        Assert.Equal("Tap Kestrel.", mGame.Focus());
        Assert.Equal("Tap here to put her in the team.", mGame.Focus());
        mGame.Completed(10216);
        mGame.Tap("ClosePopup");
        mGame.Tap("doBack");                // the team lobby saves its parties on the way out
        Assert.True(mGame.RunUntil(() => { lock (mGame.Server.Game) return mGame.Account.Parties.Any(p => p.SortNo == 2 && p.SlotNo == 1 && p.HeroNo == 9); }), "Kestrel is not in the party");
        Assert.DoesNotContain(mGame.Account.Parties, p => p.SortNo == 2 && p.HeroNo == 3);   // in Selin's place
    }
}

// The helpers (10223-10227): from the world map once the friends open (lord level 3, Riverlands 3 won) to the helper picked before a
// battle; the next start asks the server for the recommended helpers (another player).
public class HelperTutorialFixture : TutorialFixture
{
    protected override int First { get { return 10223; } }

    protected override void Give(GameServer.Account account)
    {
        Register("Aide").Heroes.Add(new GameServer.Account.Hero { No = 2, InfoNo = 1003 });
        account.LordLevel = 3;      // the friends open (Riverlands 3's win brings a new player there)
        Cleared(account, 10103);
        Heroes(account, 1001, 1002, 1105);
    }
}

public class HelperTutorialTests : IClassFixture<HelperTutorialFixture>
{
    readonly HelperTutorialFixture mGame;

    public HelperTutorialTests(HelperTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheHelperTutorialPicksAHelperAndTheNextStartAsksForTheRecommendedOnes()
    {
        mGame.ToLobby();
        mGame.ToMap();
        Assert.Equal("Tap the next stage.", mGame.Focus());
        Assert.StartsWith("Riverlands 4 - ", mGame.WaitFor<cUIStageInfo>().StageName.text);
        mGame.Tap("OnStartButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 900), Taps.Look());
        Assert.Equal("Before a battle a friend can lend you a hero. Tap Start when you are ready.", mGame.Dialog());
        mGame.Tap("OnStartButton");
        Assert.Equal("Pick a helper to fight beside you.", mGame.Focus());
        mGame.Completed(10227);
        Assert.Equal(cFriendInfo.EFriendType.Tutorial, GlobalData.Instance.mHelperInfo.mFriendType);
        mGame.Tap("ClosePopup");
        mGame.Frames(30);
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandFriendChoice>();
        mGame.Frames(30);
        Assert.Contains("Aide", Taps.Look());
    }
}

// The first new land (10301-10309): from the Lobby after the helpers to a land explored around the device (no location terms
// asked inside the tutorial) and registered, then the world map at the next stage.
public class LandTutorialFixture : TutorialFixture
{
    protected override int First { get { return 10301; } }

    public LandTutorialFixture()
    {
        Input.location.isEnabledByUser = true;
        Input.location.lastData = new LocationInfo { latitude = 37.5f, longitude = 127.25f };
    }

    protected override void Give(GameServer.Account account)
    {
        account.LordLevel = 3;
        foreach (int stage in new[] { 10101, 10102, 10103, 10104 })
        {
            account.ClearedStages.Add(stage);
            account.Stage(stage).ClearCount = 1;
        }
        Heroes(account, 1001, 1002, 1105);
    }
}

public class LandTutorialTests : IClassFixture<LandTutorialFixture>
{
    readonly LandTutorialFixture mGame;

    public LandTutorialTests(LandTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheLandTutorialExploresARegistersALandAndGoesToTheNextStage()
    {
        mGame.ToLobby();
        Assert.Equal("Free lands lie all around your home. Let us explore one and make it yours.", mGame.Dialog());
        Assert.Equal("Tap here to go to your new lands.", mGame.Focus());
        // The home land's reward button is shown for the tutorial, though its gauge is not full.
        mGame.Frames(30);
        Assert.True(mGame.WaitFor<cUIPlunderLobby>().HomeLand.RewardButton.activeInHierarchy, Taps.Look());
        Assert.Equal("Tap here to explore the land around you.", mGame.Focus());
        Assert.Equal("Your scouts are on their way.", mGame.Dialog());
        mGame.WaitFor<cUIPopupNewLandRegister>(900);
        Assert.Null(Object.FindObjectOfType(typeof(cTermsGPS)));
        mGame.Tap("OnRegisterButton");
        mGame.WaitFor<cUISelectMyLand>();
        mGame.Tap("OnOccupy");
        Assert.Equal("Your land will bring you gold and stones. Now head back to the world map: the next stage waits.", mGame.Dialog());
        mGame.Completed(10307);
        Assert.Single(mGame.Account.Lands);
        mGame.Tap("doBack");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.LOBBY && Object.FindObjectOfType(typeof(cLobby)) != null, 900), Taps.Look());
        mGame.Frames(30);
        mGame.ToMap();
        Assert.Equal("Tap the next stage.", mGame.Focus());
        mGame.Completed(10309);
        Assert.Equal("Riverlands 5", mGame.WaitFor<cUIStageInfo>().StageName.text.Split(new[] { " - " }, System.StringSplitOptions.None)[0]);
    }
}

// The plunder (10601-10607): from the Lobby once the sixth stage is won to the tutorial's plunder played to its result, which
// opens the plunder and the pause in the new land's battles; then a plunder of another player's home land.
public class PlunderTutorialFixture : TutorialFixture
{
    protected override int[] Open { get { return new[] { 10601, 10603, 10605, 10606, 10607 }; } }

    public PlunderTutorialFixture()
    {
        Input.location.isEnabledByUser = true;
        Input.location.lastData = new LocationInfo { latitude = 37.5f, longitude = 127.25f };
    }

    protected override void Give(GameServer.Account account)
    {
        GameServer.Account rival = Register("Rival");
        Heroes(rival, 1001, 1002);
        rival.StoneStorage[70002] = 80;
        rival.GoldStorage = 5000;
        account.LordLevel = 5;
        account.Gold = 10000;
        for (int stage = 10101; stage <= 10106; stage++)
        {
            account.ClearedStages.Add(stage);
            account.Stage(stage).ClearCount = 1;
        }
        Heroes(account, 1001, 1002, 1105);
    }
}

public class PlunderTutorialTests : IClassFixture<PlunderTutorialFixture>
{
    readonly PlunderTutorialFixture mGame;

    public PlunderTutorialTests(PlunderTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void ThePlunderTutorialPlaysItsPlunderAndOpensThePlunder()
    {
        mGame.ToLobby();
        Assert.Equal("Other lords keep stones in their lands. Let us go and take some.", mGame.Dialog());
        Assert.Equal("Tap here to go to your new lands.", mGame.Focus());
        Assert.Equal("My scouts found a land to plunder. Tap Plunder to see it.", mGame.Dialog());
        mGame.Tap("OnPlunder");
        Assert.Equal("Tap Plunder to attack.", mGame.Focus());
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.BATTLE_MAIN, 3000), Taps.Look());
        Assert.Equal("Defeat the defenders to carry off their stones.", mGame.Dialog());
        mGame.WaitFor<cUINewLandResultPopup>(9000);
        // The last line shows behind the result (the battle's scene has no scene script).
        Assert.True(mGame.RunUntil(() => Taps.Look().Contains("Well plundered!"), 300), Taps.Look());
        Assert.Equal("Well plundered! From now on you may plunder the lands you find whenever you like.", mGame.Dialog());
        mGame.Completed(10607);

        // The plunder now searches the other players' home lands.
        mGame.ToLobby();
        mGame.CloseAttendance();
        mGame.Tap("OnNewLandButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.NEWLAND_LOBBY_NEW && Object.FindObjectOfType(typeof(cUIPlunderLobby)) != null, 3000), Taps.Look());
        mGame.Frames(200);
        mGame.Tap("OnPlunder");
        var target = mGame.WaitFor<cUIPlunderTargetInfo>();
        mGame.Frames(30);
        Assert.Equal("Rival", target.UserName.text);
        mGame.Tap("OnPlunder");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.BATTLE_MAIN, 3000), Taps.Look());
        mGame.WaitFor<cUIBattleMain>();
        mGame.Frames(60);
        mGame.Tap("OnPauseButton");
        mGame.WaitFor<cUIPopupPause>();
        mGame.Tap("OnContinueButton");
        Assert.Equal("Rival", mGame.WaitFor<cUINewLandResultPopup>(9000).LaneName.text);
    }
}

// The colosseum (11101-11111): from the Lobby once the arena opens (lord level 8), through the colosseum (open to the tutorial
// before its stage is), to the tutorial's match against its own rivals played to its end; then a match of the player who has
// just finished it against another player, to its result.
public class ColosseumTutorialFixture : TutorialFixture
{
    protected override int First { get { return 11101; } }

    protected override void Give(GameServer.Account account)
    {
        GameServer.Account rival = Register("Rival");
        rival.LordLevel = 8;
        Heroes(rival, 1001, 1002);
        rival.Parties.RemoveAll(p => p.SortNo == 1 && p.SlotNo == 0 && p.HeroNo > 0);     // its colosseum team led by the lent hero (since register)
        Call(rival, ServerCmd.CLS_INFO);
        account.LordLevel = 8;
        Cleared(account, 10201);    // the road's lord reaches level 8 at Pinewood 1: the world map opens on Pinewood
        Heroes(account, 1001, 1002, 1003, 1004, 1105);
        foreach (GameServer.Account.Hero hero in account.Heroes) hero.Exp = 19000;
    }
}

public class ColosseumTutorialTests : IClassFixture<ColosseumTutorialFixture>
{
    readonly ColosseumTutorialFixture mGame;

    public ColosseumTutorialTests(ColosseumTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheColosseumTutorialPlaysItsMatchAndThenAMatchAgainstAnotherPlayerReachesItsResult()
    {
        mGame.ToLobby();
        Assert.Equal("The arena is open: other lords wait to test your team. Open the battles against them and pick the colosseum.", mGame.Dialog());
        Assert.Equal("Tap here for the battles against other lords.", mGame.Focus());
        mGame.WaitFor<cUIChoicePVP>();
        mGame.Tap("DoEnterPVP");
        Assert.Equal("Your first team fights here. Win matches to climb the ranks.", mGame.Dialog());
        Assert.Equal("Tap Start.", mGame.Focus());
        Assert.Equal("Here are your rivals. Let us try the first one.", mGame.Dialog());
        Assert.Equal("Tap Battle Start.", mGame.Focus());
        Assert.Equal("Defeat their team! Your heroes fight on their own here.", mGame.Dialog());
        mGame.Completed(11107);
        mGame.Fight(() => Object.FindObjectOfType(typeof(cStoryDialogBox)) != null);
        Assert.Equal("Well fought! From now on the rivals are real lords.", mGame.Dialog());
        mGame.Completed(11111);
        Assert.True(mGame.RunUntil(() => Object.FindObjectOfType(typeof(cColosseum_New)) != null, 3000), Taps.Look());
        mGame.Frames(30);

        mGame.Tap("OnColosseumStartButton");
        var list = mGame.WaitFor<cPopupPVPGetEnemyList>();
        mGame.Frames(30);
        Assert.Equal("Rival", list.mEnemyNickname.text);
        mGame.Tap("doStartPVP");
        mGame.Fight(() => Object.FindObjectOfType(typeof(cUIColosseumWinPopup_New)) != null || Object.FindObjectOfType(typeof(cUIColosseumLosePopup_New)) != null);
        Assert.True(mGame.Account.PvpWin + mGame.Account.PvpLose > 0);

        // Back on the road.
        mGame.ToLobby();
        mGame.CloseAttendance();
        mGame.ToMap();
        Assert.Equal("The road waits too. Tap a stage.", mGame.Focus());
        mGame.Completed(11123);
    }
}

// The single tutorials: the Lobby's zoom (205); the strong hero lent, first in the hero list (708, 906, 1006) as the stages are
// won.
public class SingleTutorialFixture : TutorialFixture
{
    // (Riverlands 6 won: the lent hero's upgrade, 10624 on, is still to come.)
    protected override int[] Open { get { return new[] { 205, 708, 906, 1006, 10624, 10626, 10627, 10628, 10629 }; } }

    protected override void Give(GameServer.Account account)
    {
        Cleared(account, 10106);
        Heroes(account, 1001, 1002, 1105);
    }
}

public class SingleTutorialTests : IClassFixture<SingleTutorialFixture>
{
    readonly SingleTutorialFixture mGame;

    public SingleTutorialTests(SingleTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheLobbysZoomAndTheLentHerosTutorialsEachShowOnce()
    {
        mGame.ToLobby();
        Assert.Equal("Your heroes wait in your lands. Zoom in to see them up close.", mGame.Dialog());
        Assert.Equal("Tap here to zoom in or out.", mGame.Focus());
        mGame.Completed(205);
        foreach (var line in new[] { new { No = 708, Text = "Hana stands first in your list: a strong hero lent to you while your own heroes grow." },
            new { No = 906, Text = "Keep Hana in your team for the hard stages; she leaves once your lands are safe." },
            new { No = 1006, Text = "Your own heroes are catching up with Hana. Train them well." } })
        {
            mGame.Frames(60);
            mGame.Tap("doHero");
            Assert.Equal(line.Text, mGame.Dialog());
            mGame.Completed(line.No);
            Assert.Equal(-999, mGame.WaitFor<cUIHeroManagementHeroList>().HeroItemList[0].Target.GetComponent<cUIHeroManagementHeroListItem>().Hero.hero_no);
            mGame.ToLobby();
        }
        mGame.Tap("doHero");
        mGame.Frames(60);
        Assert.Null(Object.FindObjectOfType(typeof(cStoryDialogBox)));
    }
}

// The road's tutorials (105, 107): each from the Lobby (a dialog, or a guide to a menu) to the world map's next stage.
public abstract class RoadTutorialFixture : TutorialFixture
{
    protected abstract int Won { get; }
    protected virtual int Level { get { return 5; } }

    protected override void Give(GameServer.Account account)
    {
        account.LordLevel = Level;
        Cleared(account, Won);
        Heroes(account, 1001, 1002, 1105);
    }

    // From the Lobby to the stage the map's step points at: the stage's name as its popup shows it.
    public string ToStage(string focus)
    {
        ToMap();
        Assert.Equal(focus, Focus());
        return WaitFor<cUIStageInfo>().StageName.text.Split(new[] { " - " }, System.StringSplitOptions.None)[0];
    }
}

public class Road105Fixture : RoadTutorialFixture
{
    protected override int[] Open { get { return new[] { 10501, 10504 }; } }
    protected override int Won { get { return 10105; } }
}

public class Road107Fixture : RoadTutorialFixture
{
    protected override int[] Open { get { return new[] { 10701, 10704 }; } }
    protected override int Won { get { return 10108; } }
}

public class RoadTutorialTests : IClassFixture<Road105Fixture>
{
    readonly Road105Fixture mGame;

    public RoadTutorialTests(Road105Fixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheRoadTutorialLeadsToRiverlands6()
    {
        mGame.ToLobby();
        Assert.Equal("The road goes on: Riverlands 6 waits for your team.", mGame.Dialog());
        Assert.Equal("Tap here to open the world map.", mGame.Focus());
        mGame.Tap("OnMission");
        Assert.Equal("Tap the next stage.", mGame.Focus());
        Assert.Equal("Riverlands 6", mGame.WaitFor<cUIStageInfo>().StageName.text.Split(new[] { " - " }, System.StringSplitOptions.None)[0]);
        mGame.Completed(10504);
    }
}

public class MonsterBookTutorialTests : IClassFixture<Road107Fixture>
{
    readonly Road107Fixture mGame;

    public MonsterBookTutorialTests(Road107Fixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheMonsterBooksGuideThenPinewood1()
    {
        mGame.ToLobby();
        Assert.Equal("The monster book keeps every hero and foe you have met, and rewards full sets.", mGame.Guide());
        mGame.Completed(10701);
        Assert.Equal("Pinewood 1", mGame.ToStage("Riverlands is free. Tap the first stage of Pinewood."));
        mGame.Completed(10704);
    }
}

// Sieges (115, lord level 30): the guild's button, then the world map's stage.
public class SiegeTutorialFixture : RoadTutorialFixture
{
    protected override int[] Open { get { return new[] { 11501, 11513 }; } }
    protected override int Won { get { return 10202; } }
    protected override int Level { get { return 30; } }
}

public class SiegeTutorialTests : IClassFixture<SiegeTutorialFixture>
{
    readonly SiegeTutorialFixture mGame;

    public SiegeTutorialTests(SiegeTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheSiegesTutorialOpensTheGuildThenAStage()
    {
        mGame.ToLobby();
        Assert.Equal("Sieges are open: your guild may now take castles.", mGame.Dialog());
        Assert.Equal("Tap here for your guild.", mGame.Focus());
        mGame.Completed(11501);
        mGame.ToLobby();
        Assert.Equal("Pinewood 1", mGame.ToStage("Tap a stage."));
        mGame.Completed(11513);
    }
}

// The starter sets (116, lord level 35): from the Lobby through the world map (the Lobby zoomed out behind) to a stage's start;
// then the Lobby's entry offers the starter sets.
public class StarterTutorialFixture : RoadTutorialFixture
{
    protected override int[] Open { get { return new[] { 11601, 11602, 11604, 11613 }; } }
    protected override int Won { get { return 10202; } }
    protected override int Level { get { return 35; } }
}

public class StarterTutorialTests : IClassFixture<StarterTutorialFixture>
{
    readonly StarterTutorialFixture mGame;

    public StarterTutorialTests(StarterTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheLastTutorialEndsAtAStagesStartAndOffersTheStarterSets()
    {
        mGame.ToLobby();
        Assert.Equal("Your lands have grown. A last word before you go on alone.", mGame.Dialog());
        Assert.Equal("Tap here to open the world map.", mGame.Focus());
        Assert.Equal("Tap Mission.", mGame.Focus());
        Assert.Equal(cLobby.LobbyZoomState.ZOOM_OUT, cLobby.ZoomState);
        Assert.Equal("The starter sets are yours now: look for them in the Lobby. Now tap any stage.", mGame.Dialog());
        mGame.Completed(11604);
        c3DMapStageInfoItem stage = null;
        Assert.True(mGame.RunUntil(() => (stage = Object.FindObjectsOfType(typeof(c3DMapStageInfoItem)).Cast<c3DMapStageInfoItem>()
            .FirstOrDefault(i => i.mForm != null && i.mForm.stage_info_no == 10201)) != null, 600), Taps.Look());
        mGame.Frames(60);
        stage.SendMessage("doSelectItem");
        Assert.Equal("Tap Start. Your lands are in your hands now.", mGame.Focus());
        mGame.Completed(11613);
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.MISSION_LOBBY, 900), Taps.Look());
        mGame.Tap("doBack");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.FIELD), Taps.Look());
        mGame.Frames(30);
        mGame.Tap("doBack");                // the Lobby's entry: the new player's attendance, the board, then the starter sets
        mGame.WaitFor<cAttendanceDaily>(900);
        mGame.Tap("doClose");
        mGame.WaitFor<cAttendanceBoard>(900);
        mGame.Tap("doClose");
        mGame.WaitFor<cUIJumpingReward>();
    }
}

// The stones on loan (10612, 10615): the new land's lobby after the plunder's tutorial shows a full storage, the Lobby takes it
// back; then the world map's next stage (10623), and after its win the last (10633).
public class StoneTutorialFixture : RoadTutorialFixture
{
    protected override int[] Open { get { return new[] { 10612, 10615, 10623, 10633 }; } }
    protected override int Won { get { return 10106; } }
}

public class StoneTutorialTests : IClassFixture<StoneTutorialFixture>
{
    readonly StoneTutorialFixture mGame;

    public StoneTutorialTests(StoneTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheStonesOnLoanShowAFullStorageAndAreTakenBack()
    {
        mGame.ToLobby();
        mGame.Tap("OnNewLandButton");
        var lobby = mGame.WaitFor<cUIPlunderLobby>(3000);
        Assert.Equal("Stones upgrade your heroes. Here are fifty of each on loan, to see what a full storage looks like. Go back when you have seen them.", mGame.Dialog());
        Assert.Equal("50", lobby.StrengthenStoneCountInfo.StrengthenStone[0].Count.text);
        mGame.Completed(10612);
        mGame.Tap("doBack");
        Assert.Equal("The loan is back in my pockets. Plunder and your own lands will fill your storage.", mGame.Dialog());
        mGame.Completed(10615);
        Assert.Equal(0, cNewLandManager.Instance.MyHomeLandInfo.waterStorage);
        Assert.Equal("Riverlands 7", mGame.ToStage("Tap the next stage."));
        mGame.Completed(10623);
    }
}

public class LastRiverlandsTutorialFixture : RoadTutorialFixture
{
    protected override int[] Open { get { return new[] { 10633 }; } }
    protected override int Won { get { return 10107; } }
}

public class LastRiverlandsTutorialTests : IClassFixture<LastRiverlandsTutorialFixture>
{
    readonly LastRiverlandsTutorialFixture mGame;

    public LastRiverlandsTutorialTests(LastRiverlandsTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheLastStageOfRiverlandsIsPointedAt()
    {
        mGame.ToLobby();
        Assert.Equal("Riverlands 8", mGame.ToStage("The lord of Riverlands waits in the last stage. Tap it."));
        mGame.Completed(10633);
    }
}

// The lent hero's upgrade (10624-10629): at the Lobby while Riverlands' last stage is open (the lent hero still with the player),
// whetstones on loan, the lent hero's detail, its upgrade with the two stones to strengthen level 5 (the client's own, as the
// lent hero is no hero of the server's), the stones taken back. The lent hero's own dialogs (708, 906, 1006) step aside once it
// has begun: 1006 is left open here.
public class LentHeroUpgradeTutorialFixture : RoadTutorialFixture
{
    protected override int[] Open { get { return new[] { 1006, 10624, 10626, 10627, 10628, 10629 }; } }
    protected override int Won { get { return 10107; } }
}

public class LentHeroUpgradeTutorialTests : IClassFixture<LentHeroUpgradeTutorialFixture>
{
    readonly LentHeroUpgradeTutorialFixture mGame;

    public LentHeroUpgradeTutorialTests(LentHeroUpgradeTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheLentHeroIsUpgradedWithWhetstonesOnLoan()
    {
        mGame.ToLobby();
        Assert.Equal("Your lent hero can grow stronger still. I lend you two kinds of whetstones: let us upgrade it.", mGame.Dialog());
        Assert.Equal("Tap Heroes.", mGame.Focus());
        Assert.Equal("Tap your lent hero.", mGame.Focus());
        Assert.Equal("Tap it again to see it up close.", mGame.Focus());
        Assert.Equal(8, GlobalData.Instance.UserInfo.GetItem(9000).mCount);
        Assert.Equal("Tap Upgrade.", mGame.Focus());
        mGame.WaitFor<cPopupHeroDetailHeroUpgrade_New>();
        Assert.Equal("Tap the fire whetstones.", mGame.Focus());
        Assert.Equal("Tap the great whetstones.", mGame.Focus());
        Assert.Equal("Tap Upgrade.", mGame.Focus());
        Assert.Equal("Your lent hero reached strengthen level 5. The whetstones go back to my pockets.", mGame.Dialog());
        mGame.Completed(10629);
        Assert.Equal(5, GlobalData.Instance.UserInfo.GetHero(cTutorialManager.TUTORIAL_HERO_NO).UpgradeLevelInfo.mCurrStrengthenLevel);
        Assert.Null(GlobalData.Instance.UserInfo.GetItem(9000));
    }
}

// Chapter 108, the lent hero's training and merge (10801-10823): from the Lobby after its upgrade while Riverlands' last stage is
// open, a look at that stage, the lent hero trained to its highest and out of the teams, a second hero lent (grade 4, at its
// highest, strengthened to 5), the merge (the tutorial's coupon: a hero of the next grade, the server's), both heroes gone and
// the last stage pointed at; the lent hero does not come back.
public class LentHeroMergeTutorialFixture : RoadTutorialFixture
{
    protected override int[] Open { get { return new[] { 10801, 10804, 10806, 10807, 10808, 10809, 10810, 10811, 10812, 10823 }; } }
    protected override int Won { get { return 10107; } }
}

public class LentHeroMergeTutorialTests : IClassFixture<LentHeroMergeTutorialFixture>
{
    readonly LentHeroMergeTutorialFixture mGame;

    public LentHeroMergeTutorialTests(LentHeroMergeTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheLentHeroIsMergedIntoAHeroOfTheNextGrade()
    {
        mGame.ToLobby();
        Assert.Equal("The lord of Riverlands waits in the last stage, and a lent hero goes back before that battle. Let us look at it first.", mGame.Dialog());
        Assert.Equal("Tap here to open the world map.", mGame.Focus());
        mGame.Tap("OnMission");
        Assert.Equal("There he waits. Before your lent hero leaves, it can pass its strength on to a hero of your own. Go back to your lands.", mGame.Dialog());
        mGame.Completed(10804);
        mGame.Tap("doBack");
        Assert.Equal("Your lent hero has trained to its highest level and strengthen, and left your teams. Now a merge can pass its strength on.", mGame.Dialog());
        Assert.Equal("Tap Heroes.", mGame.Focus());
        Assert.Equal("A merge takes two heroes of one grade, at their highest level and strengthened to 5. I lend you the second one.", mGame.Dialog());
        Assert.Equal("Tap your lent hero.", mGame.Focus());
        Assert.Equal("Tap it again to see it up close.", mGame.Focus());
        Assert.Equal("Tap Merge.", mGame.Focus());
        Assert.Equal("Tap the hero on loan for the merge.", mGame.Focus());
        int heroes = mGame.Account.Heroes.Count;
        Assert.Equal("Tap Merge.", mGame.Focus());
        Assert.Equal("Tap OK to merge them.", mGame.Focus());
        Assert.Equal("Kestrel", mGame.WaitFor<cPopupHeroDetailHeroMergePlay>().mHeroName.text);
        Assert.Equal(heroes + 1, mGame.Account.Heroes.Count);
        Assert.Equal("Your lent hero has gone back, and its strength lives on in a hero of the next grade, yours for good.", mGame.Dialog());
        mGame.Completed(10811);
        mGame.Tap("ClosePopup");
        Assert.Equal("The hero on loan is back with me too. Your new hero waits in your list: take it to the lord of Riverlands.", mGame.Dialog());
        Assert.Null(GlobalData.Instance.UserInfo.GetHero(cTutorialManager.TUTORIAL_HERO_NO));
        mGame.Tap("ClosePopup");            // the hero list, back to the Lobby
        Assert.Equal("Riverlands 8", mGame.ToStage("Now the lord of Riverlands. Tap his stage."));
        mGame.Completed(10823);
        mGame.ToLobby();
        mGame.Frames(60);
        Assert.Null(Object.FindObjectOfType(typeof(cStoryDialogBox)));
    }
}

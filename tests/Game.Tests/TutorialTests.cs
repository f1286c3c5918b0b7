using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A new player's tutorials, each from where its condition starts it to its completion on the server, tapped as the player
// would: a dialog step's own next, a focus step's target (the button the step points at, through cUITutorialClickEvent).
public class TutorialFixture : LobbyFixture
{
    // The class's first tutorial: those before it are done (a test's own call at register), as the player would have done them.
    protected virtual int First { get { return 0; } }

    protected override IEnumerable<int> Done { get { return base.Done.Where(n => n < First); } }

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

    // Waits for the server to record the tutorial.
    public void Completed(int tutorial)
    {
        Assert.True(RunUntil(() => { lock (Server.Game) return Account.Tutorials.Contains(tutorial); }, 300), "tutorial " + tutorial + " not completed");
    }
}

public class FirstStageTutorialTests : IClassFixture<TutorialFixture>
{
    readonly TutorialFixture mGame;

    public FirstStageTutorialTests(TutorialFixture game)
    {
        mGame = game;
    }

    // After the new land's tutorial: from the Lobby to the world map, its first stage and the stage's start.
    [Fact]
    public void TheFirstStageTutorialLeadsFromTheLobbyToTheStagesTeam()
    {
        mGame.ToLobby();
        Assert.Equal("The first battle waits beyond the river. Let us march to the world map.", mGame.Dialog());
        Assert.Equal("Tap here to open the world map.", mGame.Focus());
        mGame.Completed(10101);
        mGame.Tap("OnMission");
        Assert.Equal("Tap the first stage.", mGame.Focus());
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
        account.Heroes.Add(new GameServer.Account.Hero { No = 2, InfoNo = 1001 });
        account.Heroes.Add(new GameServer.Account.Hero { No = 3, InfoNo = 1002 });
        account.Parties.Add(new GameServer.Account.PartySlot { SortNo = 2, SlotNo = 0, HeroNo = 2, IsLeader = 1 });
        account.Parties.Add(new GameServer.Account.PartySlot { SortNo = 2, SlotNo = 1, HeroNo = 3 });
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

// The first summon (10201-10205): from the Lobby after the first stage's win, the summon shop's rare summon drawn for free on
// the machine, to the world map at the next stage.
public class SummonTutorialFixture : TutorialFixture
{
    protected override int First { get { return 10201; } }

    protected override void Give(GameServer.Account account)
    {
        account.ClearedStages.Add(10101);
        account.Stage(10101).ClearCount = 1;
    }
}

public class SummonTutorialTests : IClassFixture<SummonTutorialFixture>
{
    readonly SummonTutorialFixture mGame;

    public SummonTutorialTests(SummonTutorialFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void TheSummonTutorialDrawsTheFirstHeroAndGoesToTheNextStage()
    {
        mGame.ToLobby();
        Assert.Equal("Your first victory! Now let us call a new hero to your side.", mGame.Dialog());
        Assert.Equal("Tap here to open the summon shop.", mGame.Focus());
        Assert.Equal("Tap the rare summon.", mGame.Focus());
        Assert.Equal("Pull the lever: this first summon is on me.", mGame.Dialog());
        int heroes = mGame.Account.Heroes.Count;
        Assert.Equal("Pull the lever.", mGame.Focus());
        mGame.Completed(10204);
        Assert.True(mGame.RunUntil(() => mGame.Account.Heroes.Count == heroes + 1), "no hero drawn");
        Assert.Equal(1005, mGame.Account.Heroes.Last().InfoNo);
        mGame.WaitFor<cRoulleteCharacter>();
        mGame.Tap("OnClick");
        Assert.Equal("Kestrel joins your lands! Let us take her to the next stage.", mGame.Dialog());
        mGame.Completed(10205);
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.FIELD, 900), Taps.Look());
    }
}

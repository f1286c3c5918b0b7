using System.Linq;
using UnityEngine;
using Xunit;

// A new player's tutorials, each from where its condition starts it to its completion on the server, tapped as the player
// would: a dialog step's own next, a focus step's target (the button the step points at, through cUITutorialClickEvent).
public class TutorialFixture : LobbyFixture
{
    protected override System.Collections.Generic.IEnumerable<int> Done { get { return new int[0]; } }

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

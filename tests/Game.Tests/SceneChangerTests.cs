using UnityEngine;
using Xunit;

public class SceneChangerTests
{
    // The title's GoLobby: a logged-in player goes to the new-land tutorial lobby until tutorial 1031 is done.
    [Fact]
    public void LobbyIsTheTutorialLobbyUntilTutorial1031IsDone()
    {
        FrameLoop.Reset();
        Program.Prepare();
        GlobalData.mbSkipTuto = false;      // as the logo sets it on the live path
        cTutorialManager.Instance.Init();   // as the title does
        GlobalData.Instance.UserInfo.setUserNo(1);

        SceneChanger.CurrentScene = SceneLevel.TITLE;
        SceneChanger.LoadLevel(SceneLevel.LOBBY);
        Assert.Equal("NewLandLobby_New_Tuto", SceneChanger.Instance.getNextScene());

        cTutorialManager.Instance.AddCompleteTutorial(1031);
        SceneChanger.CurrentScene = SceneLevel.TITLE;
        SceneChanger.LoadLevel(SceneLevel.LOBBY);
        Assert.Equal(SceneLevel.LOBBY, SceneChanger.Instance.getNextScene());
        SceneChanger.CurrentScene = null;
    }

    // The UI state machine's start state passes straight on to the intro within its own entry: the intro is then current.
    [Fact]
    public void StartStatePassesOnToTheIntro()
    {
        FrameLoop.Reset();
        cUIStateManager manager = cUIStateManager.Instance;
        manager.GotoStatewCustomSceneName(STATE_ID.START, UnityEngine.SceneManagement.LoadSceneMode.Single, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(STATE_ID.INTRO, manager.CurrentState.ID);
    }
}

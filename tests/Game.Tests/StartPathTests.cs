using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The start as the player runs it, against the server stand-in; the test taps where a player would.
public class StartPathTests : IDisposable
{
    readonly GameServer.Server mServer = new GameServer.Server();
    readonly HashSet<UnityEngine.Object> mTapped = new HashSet<UnityEngine.Object>();

    public StartPathTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        LobbyFixture.ClearPrefs();
        FrameLoop.Reset();
        PopupBase.PopupStack.Clear();    // the game's popup stack starts empty, as in a new process
        GameInfo.Instance.Init();       // as GlobalData's first use does (a test before may have used it; the reset took its GameInfo)
        string first = Program.Prepare();
        mServer.Start(port, Environment.GetEnvironmentVariable("UNITY_DATA_PATH"));
        Environment.SetEnvironmentVariable("GAME_HOST_MAP", "http://127.0.0.1:" + port);
        UnityEngine.SceneManagement.SceneManager.LoadScene(first);
    }

    public void Dispose()
    {
        mServer.Stop();
    }

    static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    // Runs frames (about real time, for the HTTP replies) and taps what a player would, until done() or the frames run out.
    bool RunUntil(Func<bool> done, int frames)
    {
        for (int f = 0; f < frames; f++)
        {
            if (done()) return true;
            FrameLoop.Run(1, 1f / 30f);
            Thread.Sleep(5);

            var terms = Find<cTermsNew>();
            if (terms != null && mTapped.Add(terms)) { terms.SendMessage("doAgreeAll"); terms.SendMessage("doAgreeOK"); }
            foreach (Popup popup in UnityEngine.Object.FindObjectsOfType(typeof(Popup)))
                if (!(popup is NetworkPopup) && mTapped.Add(popup)) popup.OkClick();
            var title = Find<cCallevoTitle>();
            if (title != null && title.mBtnGooglePlusObject != null && title.mBtnGooglePlusObject.activeSelf && mTapped.Add(title))
                title.SendMessage("doGoogleLogin");
            var lord = Find<cRegisterLordSelector2D>();
            if (lord != null && lord.mState == 0 && f % 20 == 0) lord.SendMessage("doConfirmLord");
            else if (lord != null && lord.mState == 1 && mTapped.Add(lord))
            {
                lord.mStep2.mInputNick.value = "Tester";
                lord.mStep2.SendMessage("doRegister");
            }
        }
        return done();
    }

    static string Scene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void NewPlayerRegistersPlaysTheOpeningAndReachesTheLobby()
    {
        // No account yet: the title sends the player to Register; after RegisterSNS the title network
        // syncs the new account and the opening tutorial starts its battle.
        Assert.True(RunUntil(() => Scene() == "BattleNormal", 3000), "the first launch stopped in " + Scene());
        Assert.Equal("Tester", GlobalData.Instance.UserInfo.mNick);

        // Nothing is skipped: the opening's script plays its battle, then the opening cut scene, then
        // the lobby (by way of the new-land tutorial lobby while tutorial 1031 is not done). Its two
        // heroes' skills take the giant boss's HP down (the steps' damage): its bar on the battle screen falls; and the server records both tutorials.
        float bossBar = 1f;
        Assert.True(RunUntil(() =>
        {
            cBattleView view = cBattleView.ViewInstance;
            if (view != null && view.BattleUI != null && view.BattleUI.RaidBossInfo.gameObject.activeInHierarchy)
                bossBar = Math.Min(bossBar, view.BattleUI.RaidBossInfo.HPBar.value);
            return Scene() == SceneLevel.LOBBY;
        }, 4500), "after the opening: " + Scene());
        Assert.True(bossBar < 1f, "the boss's bar stayed full");
        Assert.Subset(new HashSet<int> { 101, 1031 }, mServer.Game.FindAccount("Tester").Tutorials);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

// Reaches the Lobby once for a test class, from the program's start against the server stand-in, tapping where a player
// would. A test class's own account needs (heroes, items, a level) are set by its own call when the server registers the
// account (Give), before the title syncs it; later changes go through Change and the game's own commands.
public class LobbyFixture : IDisposable
{
    public const string Nick = "Tester";
    public readonly GameServer.Server Server = new GameServer.Server();
    public GameServer.Account Account;
    readonly HashSet<UnityEngine.Object> mTapped = new HashSet<UnityEngine.Object>();

    public LobbyFixture()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ClearPrefs();
        FrameLoop.Reset();
        PopupBase.PopupStack.Clear();    // the game's popup stack, its global data and its tables start new, as in a new process
        typeof(GlobalData).GetField("gInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        typeof(GameData).GetField("gInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        typeof(cGuildStruggleManager).GetField("gInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);  // its teams too
        cFieldData.mSelectStageNo = 0;  // the map's statics too (the world and the stage the class before left it at)
        cFieldData.mCurrentStageInfoNo = cFieldData.mHighestStageNo = 10101;
        cBattleField.mBattleWorldNo = 0;
        cBattleField.EnterType = default(cBattleField.eEnterType);
        cColosseum_New.IsHaveEnemyList = false;     // the colosseum's opponents kept (a class before could leave its own)
        cNoticeNavigationManager.Instance.DestroyManager();     // the notices shown once a session
        GameInfo.Instance.Init();
        string first = Program.Prepare();
        Server.Start(port, Environment.GetEnvironmentVariable("UNITY_DATA_PATH"));
        Server.Game.OnRegister = a => { if (a.Nick == Nick) { a.Tutorials.UnionWith(Done); Give(a); } };
        Environment.SetEnvironmentVariable("GAME_HOST_MAP", "http://127.0.0.1:" + port);
        UnityEngine.SceneManagement.SceneManager.LoadScene(first);
        if (!RunUntil(() => Scene == SceneLevel.LOBBY && UnityEngine.Object.FindObjectOfType(typeof(cLobby)) != null, 9000, StartTaps))
            throw new Exception("the start stopped in " + Scene);
        Account = Server.Game.FindAccount(Nick);
        Frames(60);
    }

    public void Dispose()
    {
        Server.Stop();
    }

    // The prefs of the class before, as on a fresh install. Its exporter's worker threads may still be writing them, and one
    // that finds its folder gone ends the process (cCustomPrefExporter.ExportThread): they finish first, under its own lock,
    // and the folder stands again, empty, before a thread still waiting on that lock writes.
    public static void ClearPrefs()
    {
        object exporting = typeof(cCustomPrefExporter).GetField("_lock_object", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        for (int i = 0; i < 100 && ThreadPool.PendingWorkItemCount > 0; i++) Thread.Sleep(20);
        Thread.Sleep(100);
        lock (exporting)
        {
            string prefs = Application.persistentDataPath;
            for (int i = 0; Directory.Exists(prefs); i++)
                try { Directory.Delete(prefs, true); }
                catch (IOException) { if (i == 20) throw; Thread.Sleep(50); }
            Directory.CreateDirectory(prefs);
        }
    }

    // What the test class's account starts with (a test's own call on the server's account state).
    protected virtual void Give(GameServer.Account account) { }

    // The tutorials done on the account of a class that tests something else (a test's own call at register), as they would
    // start on its screens: every tutorial of the data but the start path's own (the opening 101, the new land's 1031) and
    // those whose completion opens a job of its own (11604, the starter sets at the Lobby's entry) or ends one (10810 and 10811,
    // the lent hero's merge: it is not lent again once either is done).
    protected virtual IEnumerable<int> Done
    {
        get
        {
            return File.ReadAllLines(Path.Combine(Environment.GetEnvironmentVariable("UNITY_DATA_PATH"), "bundles", "db", "tutorial_group.txt"))
                .Select(row => int.Parse(row.Split('|')[3])).Where(n => n != 101 && n != 1031 && n != 11604 && n != 10810 && n != 10811);
        }
    }

    // Changes the account on the server, as a test's own call (the client learns it from the next reply that carries it).
    public void Change(Action<GameServer.Account> change)
    {
        lock (Server.Game) change(Account);
    }

    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    // Runs frames until done(), or until the frames have run out and as much real time has passed as the frames would take
    // at about 3 ms each (for replies and sockets); at full speed but while a request is on its way or the frames are out.
    public bool RunUntil(Func<bool> done, int frames = 900, Action<int> each = null)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int f = 0; f < frames || clock.ElapsedMilliseconds < frames * 3L; f++)
        {
            if (done()) return true;
            FrameLoop.Run(1, 1f / 30f);
            if (UnityEngine.Networking.HostMap.Pending > 0 || f >= frames) Thread.Sleep(3);
            if (each != null) each(f);
        }
        return done();
    }

    // The game's counting hours (23:30 to 00:30 by its clock) close the challenge tower and the guild struggle: a test that
    // enters them in those hours plays on a client clock an hour and a half before.
    public void BeforeCountingHours()
    {
        DateTime t = cTime.ToDateTime(cTime.Now_Unix);
        if (t.Hour == 23 && t.Minute >= 30 || t.Hour == 0 && t.Minute <= 30)
            GameInfo.Instance.serverTime = cTime.Now_Unix - 5400;
    }

    public void Frames(int frames)
    {
        RunUntil(() => false, frames);
    }

    // A player's tap on the front screen (player/Taps), then frames until the screen settles.
    public void Tap(string handler, int frames = 30)
    {
        if (!Taps.Tap(handler)) throw new Exception("no screen has the handler " + handler + ":\n" + Taps.Look());
        Frames(frames);
    }

    // Waits for an active T (a screen the game opens) and returns it.
    public T WaitFor<T>(int frames = 600) where T : UnityEngine.Object
    {
        T found = null;
        if (!RunUntil(() => (found = (T)UnityEngine.Object.FindObjectOfType(typeof(T))) != null, frames))
            throw new Exception("no " + typeof(T).Name + " appeared; the screen:\n" + Taps.Look());
        return found;
    }

    // Back to the Lobby with no popup open, as the back key would take the player.
    public void ToLobby()
    {
        PopupBase.ClearAllPopup();      // each popup closed as its close button would (its close callbacks run)
        Frames(30);
        PopupBase.DestroyAllPopup();
        if (Scene != SceneLevel.LOBBY)
            SceneChanger.LoadLevel(SceneLevel.LOBBY);
        if (!RunUntil(() => Scene == SceneLevel.LOBBY && UnityEngine.Object.FindObjectOfType(typeof(cLobby)) != null, 3000))
            throw new Exception("the way back to the Lobby stopped in " + Scene);
        Frames(30);
    }

    // The Lobby's guild menu, the guild's attendance closed where it opens over it (the visit that marks the day's attendance).
    public void GuildMenu()
    {
        Tap("doGuild", 60);
        WaitFor<cGuildPopup>();
        if (Find<cUIGuildAttendanceInfoNew>() != null) Tap("OnCloseButton");
    }

    // What a battle's result opens over itself, closed as the player would before the result's own buttons: the lord's
    // level-up (a tap a level gained), then the first perfect clear's reward.
    public void CloseOverResult()
    {
        while (Find<cUILordLevelUp>() != null) Tap("doClose");
        if (Find<cUIPerfectClearRewardNew>() != null) Tap("doClose");
    }

    static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    // The taps of a new player on the start path: terms, notices, Google sign-in, the lord and the nick.
    void StartTaps(int f)
    {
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
            lord.mStep2.mInputNick.value = Nick;
            lord.mStep2.SendMessage("doRegister");
        }
    }
}

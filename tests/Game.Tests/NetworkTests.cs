/*
 * Drives the client's Protocol and cNetworkManager against a GameServer.Server on a free loopback
 * port, pumping FrameLoop frames until a reply or a NetworkPopup appears. The constructor resets
 * the frame loop, the popup stack and the program state, then starts the server and sets the
 * network manager's URI and key, so each test begins with user number 0. The tests cover a batch
 * whose replies go to per-command handlers, the popups for an unserved command, a stale session
 * and an unreachable server, and the byte layout of a request body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The client's requests through Protocol and cNetworkManager, over HTTP, against the server stand-in.
public class NetworkTests : IDisposable
{
    readonly GameServer.Server mServer = new GameServer.Server();
    readonly int mPort;

    public NetworkTests()
    {
        // Binding port 0 lets the system pick a free port; the listener is stopped at once so the
        // server can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        mPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        FrameLoop.Reset();
        PopupBase.PopupStack.Clear();    // the game's popup stack starts empty, as in a new process
        Program.Prepare();
        new GameObject("Camera");    // the scene's UI camera, which the chat UI (closing a popup sets its icon) is built under
        mServer.Start(mPort, Environment.GetEnvironmentVariable("UNITY_DATA_PATH"));
        Environment.SetEnvironmentVariable("GAME_HOST_MAP", "http://127.0.0.1:" + mPort);
        cNetworkManager.Instance.Init();
        cNetworkManager.Instance.SetUri("http://game.example/");
        cNetworkManager.Instance.SetEncryptKey("key");
        // Every test starts at user number 0, the value the logout in
        // WrongSessionLogsThePlayerOutToTheTitle returns it to.
        GlobalData.Instance.UserInfo.setUserNo(0);
    }

    public void Dispose()
    {
        mServer.Stop();
    }

    /// <summary>
    /// Runs up to 1500 frames of 1/30 s, sleeping 2 ms between them so replies coming from the
    /// server's threads can arrive, and returns the last check so the caller can assert on a
    /// timeout.
    /// </summary>
    static bool RunUntil(Func<bool> done)
    {
        for (int f = 0; f < 1500 && !done(); f++)
        {
            FrameLoop.Run(1, 1f / 30f);
            Thread.Sleep(2);
        }
        return done();
    }

    /// <summary>
    /// The assignment inside the lambda keeps the first NetworkPopup found, so the caller gets the
    /// instance the check saw.
    /// </summary>
    static NetworkPopup WaitForPopup()
    {
        NetworkPopup popup = null;
        Assert.True(RunUntil(() => (popup = (NetworkPopup)UnityEngine.Object.FindObjectOfType(typeof(NetworkPopup))) != null), "no network popup");
        return popup;
    }

    /// <summary>
    /// Sends one request through the given Protocol call with a receiver whose handler stores the
    /// reply and calls next(1), then pumps frames until the reply is stored.
    /// </summary>
    tResult Call(Action<tNetworkReceiver> send)
    {
        tResult got = null;
        send(new tNetworkReceiver(this, (r, next) => { got = r; next(1); }));
        Assert.True(RunUntil(() => got != null), "no reply");
        return got;
    }

    [Fact]
    public void BatchRepliesReachTheirOwnHandlers()
    {
        cUserInfo info = GlobalData.Instance.UserInfo;
        info.mNUSCMD = "sns-batch";
        // Registration returns the device password that LoginSNS needs; the nick Batcher is what
        // GET_USERINFO reports later.
        info.mDevicePw = (int)Call(r => Protocol.RegisterSNS("sns-batch", "Batcher", "device", "", "pw", r)).ResultJson["device_pw"];
        tResult login = Call(r => Protocol.LoginSNS(r));
        info.setUserNo((int)login.ResultJson["user_no"]);
        info.mSession = (string)login.ResultJson["session"];

        var replies = new Dictionary<int, tResult>();
        bool finished = false;
        Protocol.OnFinish = ok => finished = ok;
        // Both handlers are queued before SendProtocolSquence sends them as one batch, and each
        // reply is filed under its command number, so a reply routed to the wrong handler would
        // put the wrong JSON under a key or throw on a duplicate Add.
        Protocol.AddProtocolSeq_GetUserInfo((r, next) => replies.Add(ServerCmd.GET_USERINFO, r));
        Protocol.AddProtocolSeq_GetLordList((r, next) => replies.Add(ServerCmd.GET_LORD_LIST, r));
        // The receiver has no handler of its own, so the end of the batch is seen only through
        // Protocol.OnFinish.
        Protocol.SendProtocolSquence(new tNetworkReceiver(this, null, cNetworkManager.ERetryType.ForceRetry));

        Assert.True(RunUntil(() => finished), "the batch did not finish");
        Assert.Equal("Batcher", (string)replies[ServerCmd.GET_USERINFO].ResultJson["nick"]);
        Assert.Equal(1, replies[ServerCmd.GET_LORD_LIST].ResultJson["heros"].Count);
    }

    [Fact]
    public void UnservedCommandAsksTheUserAndCancelHandsTheErrorToTheCaller()
    {
        tResult got = null;
        Protocol.CheckReelindex(new tNetworkReceiver(this, (r, next) => { got = r; next(0); }));

        NetworkPopup popup = WaitForPopup();
        // The handler has not run yet: the error is held while the popup asks the user.
        Assert.Null(got);
        // The popup's code is the command number followed by .300, here one past
        // MER_CHECK_GOTCHA_PAN, which the test expects CheckReelindex to send.
        Assert.Equal((ServerCmd.MER_CHECK_GOTCHA_PAN + 1) + ".300", popup.ErrorCode.text);
        popup.CancelClick();
        Assert.Equal(cNetworkManager.ERROR_NO_HANDLER, got.Status);
    }

    [Fact]
    public void WrongSessionLogsThePlayerOutToTheTitle()
    {
        tResult got = null;
        // A user number and session the server does not hold, so GetUserInfo is answered with
        // ERROR_SESSION.
        GlobalData.Instance.UserInfo.setUserNo(4242);
        GlobalData.Instance.UserInfo.mSession = "stale";
        Protocol.GetUserInfo(new tNetworkReceiver(this, (r, next) => { got = r; next(1); }));

        NetworkPopup popup = WaitForPopup();
        Assert.EndsWith("." + cNetworkManager.ERROR_SESSION, popup.ErrorCode.text);
        // OK clears the user number and loads Title_New, and the request's own handler is never
        // called.
        popup.OkClick();
        Assert.Equal(0, GlobalData.Instance.UserInfo.mUserNo);
        Assert.True(RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Title_New"), "not back at the title");
        Assert.Null(got);
    }

    [Fact]
    public void NoServerGivesTheLocalErrorAndRetryGoesThroughOnceItAnswers()
    {
        // With the server stopped there is no reply, and the popup shows the local
        // ERROR_DECRYPT_FAILED code.
        mServer.Stop();
        tResult got = null;
        Protocol.ServerCheckFreePass(new tNetworkReceiver(this, (r, next) => { got = r; next(1); }));

        NetworkPopup popup = WaitForPopup();
        Assert.EndsWith("." + cNetworkManager.ERROR_DECRYPT_FAILED, popup.ErrorCode.text);
        // The server is started again on the same port before OK, so the retry that OK starts
        // reaches it and the handler gets status 200.
        mServer.Start(mPort, Environment.GetEnvironmentVariable("UNITY_DATA_PATH"));
        popup.OkClick();
        Assert.True(RunUntil(() => got != null), "the retry got no reply");
        Assert.Equal(200, got.Status);
    }

    // What the game server reads: 4 key chars, then Base64 of AES-256-CBC (key = the 4 chars x 8, IV 0) of the zlib-deflated JSON.
    [Fact]
    public void RequestBodyIsTheKeyThenAesOfTheDeflatedJson()
    {
        const string json = "{\"cmd\":302,\"nick\":\"Tester\"}";
        string body = Crypto.AES_encryptAutoKey(NetUtil.CompressSharpZipLib(Encoding.UTF8.GetBytes(json)));

        byte[] deflated;
        using (Aes aes = Aes.Create())
        {
            // The key is the body's first four characters repeated eight times, 32 bytes for
            // single-byte UTF-8 characters, the size AES-256 takes.
            aes.Key = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat(body.Substring(0, 4), 8)));
            deflated = aes.DecryptCbc(Convert.FromBase64String(body.Substring(4)), new byte[16], PaddingMode.Zeros);
        }
        // ZLibStream reads the zlib-framed data that CompressSharpZipLib produced, so the round
        // trip must give back the exact JSON text.
        using (var reader = new StreamReader(new ZLibStream(new MemoryStream(deflated), CompressionMode.Decompress)))
            Assert.Equal(json, reader.ReadToEnd());
    }
}

// The game server's stand-in: an HTTP listener on 127.0.0.1 for every host the client maps there (patch files, CDN, game protocol, tracking).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class Server
	{
		HttpListener mListener;
		Thread mThread;
		int mPort;
		PatchFiles mPatch;
		Game mGame;
		Chat mChat;

		// The game's state, for a test's own calls (lock it while changing an account).
		public Game Game { get { return mGame; } }
		public Chat Chat { get { return mChat; } }

		public void Start(int port, string dataDir)
		{
			mPort = port;
			mPatch = new PatchFiles(dataDir);
			mGame = new Game(dataDir);
			mChat = new Chat(mGame, dataDir);
			mListener = new HttpListener();
			mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			mListener.Start();
			mThread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
			mThread.Start();
		}

		public void Stop()
		{
			if (mListener == null) return;
			mListener.Close();
			mThread.Join();
			mListener = null;
		}

		void Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = mListener.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (ObjectDisposedException) { return; }
				ThreadPool.QueueUserWorkItem(Handle, context);
			}
		}

		void Handle(object state)
		{
			HttpListenerContext context = (HttpListenerContext)state;
			if (context.Request.IsWebSocketRequest && context.Request.Url.AbsolutePath == "/socket.io/")
			{
				mChat.Accept(context);
				return;
			}
			int status = 200;
			byte[] body;
			try
			{
				string path = context.Request.Url.AbsolutePath;
				string text;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
				if (path == "/service/info/target_enc.info")
					body = Encoding.UTF8.GetBytes(mPatch.TargetInfo(mPort));
				else if (path == "/service/info/server.info")
					body = Encoding.UTF8.GetBytes(mPatch.ServerInfo());
				else if (path.StartsWith(PatchFiles.CdnPath, StringComparison.Ordinal))
					body = mPatch.Cdn(path.Substring(PatchFiles.CdnPath.Length));
				else if (path == "/")
					body = Post(text);
				else
					body = null;
				if (body == null) { status = 404; body = new byte[0]; }
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e.Message);
				status = 400;
				body = new byte[0];
			}
			try
			{
				context.Response.StatusCode = status;
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception) { }	// the client went away
		}

		// "/": the tracking host's funnel posts plain JSON {funnel_type} and gets an empty 200; the game protocol
		// posts 4-char key + Base64 of AES(deflate(JSON)) (cNetworkManager.request) and is answered the same way.
		byte[] Post(string text)
		{
			if (text.StartsWith("{"))
			{
				Json.Int(JsonMapper.ToObject(text), "funnel_type");
				return new byte[0];
			}
			string request = Encoding.UTF8.GetString(NetUtil.DecompressSharpZipLib(Crypto.AES_decryptAutoKey(text)));
			string reply;
			lock (mGame) reply = mGame.Answer(request);
			return Encoding.UTF8.GetBytes(Crypto.AES_encryptAutoKey(NetUtil.CompressSharpZipLib(Encoding.UTF8.GetBytes(reply))));
		}
	}
}

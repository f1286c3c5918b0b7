// The game server's stand-in: the chat end. It takes the socket.io connection the client opens (SocketIOController, Engine.IO 4
// over a WebSocket), greets it, learns its account from the handshake and hands each message sent to a channel to the
// clients connected to that channel, and the game's obtain lines to those on the obtain channel. Its packets are the
// client's: event "packet", {"data": AES(JSON, the chat key)}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LitJson;

namespace GameServer
{
	public class Chat
	{
		// The socket's commands (SocketIOController.ESocketCmd) and the chat's (cChatManager.ChatCmd).
		const int Connect = 1, Handshake = 2, ChatPacket = 3;
		const int Join = 1, Leave = 2, Message = 3, NoticeList = 6;
		const string ObtainChannel = "o1";	// cChatManager's obtain channel

		class Client
		{
			public WebSocket Socket;
			public Account Account;
			public readonly HashSet<string> Channels = new HashSet<string>();
			public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
		}

		readonly Game mGame;
		readonly string mKey;
		readonly List<Client> mClients = new List<Client>();
		int mNextSid;

		// The chat key is the client's (data/Resources/key.json, data.etmServerKey, as GameInfo.initConnector reads it).
		public Chat(Game game, string dataDir)
		{
			mGame = game;
			mKey = (string)JsonMapper.ToObject(File.ReadAllText(Path.Combine(dataDir, "Resources", "key.json")))["data"]["etmServerKey"];
			game.Obtained = Obtain;
		}

		// A line of the game's own (a player obtained a rare hero or piece) to the clients on the obtain channel.
		void Obtain(string message)
		{
			List<Client> listeners;
			lock (mClients) listeners = mClients.Where(c => c.Channels.Contains(ObtainChannel)).ToList();
			JsonData line = Json.Obj("cmd", ChatPacket, "data", Json.Obj("chat_type", Message, "channel", ObtainChannel, "message", message,
				"response_time", Account.Now));
			foreach (Client c in listeners) Emit(c, line);
		}

		// The users connected to a channel (for a test's own look).
		public int[] UsersIn(string channel)
		{
			lock (mClients) return mClients.Where(c => c.Account != null && c.Channels.Contains(channel)).Select(c => c.Account.UserNo).ToArray();
		}

		public async void Accept(HttpListenerContext context)
		{
			Client client = new Client();
			try
			{
				client.Socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
				string sid = "chat" + Interlocked.Increment(ref mNextSid);
				await Send(client, "0" + Json.Obj("sid", sid, "upgrades", Json.Empty(), "pingInterval", 25000, "pingTimeout", 60000).ToJson());
				if (await Receive(client) != "40") return;
				await Send(client, "40" + Json.Obj("sid", sid).ToJson());
				lock (mClients) mClients.Add(client);
				await Emit(client, Json.Obj("cmd", Connect));
				string packet;
				while ((packet = await Receive(client)) != null)
				{
					if (packet == "3" || !packet.StartsWith("42")) continue;	// pongs
					JsonData args = JsonMapper.ToObject(packet.Substring(2));
					if (args.Count < 2 || (string)args[0] != "packet") continue;
					string text = Crypto.AES_decrypt((string)JsonMapper.ToObject((string)args[1])["data"], mKey);
					await Route(client, JsonMapper.ToObject(text));
				}
			}
			catch (Exception e) when (e is WebSocketException || e is IOException || e is JsonException || e is ObjectDisposedException) { }
			finally
			{
				lock (mClients) mClients.Remove(client);
				if (client.Socket != null) client.Socket.Dispose();
			}
		}

		async Task Route(Client client, JsonData packet)
		{
			int cmd = (int)packet["cmd"];
			if (cmd == Handshake)
			{
				Account account;
				lock (mGame) account = mGame.Accounts.FirstOrDefault(a => a.UserNo == (int)packet["data"]["user_no"]);
				if (account == null) return;
				client.Account = account;
				await Emit(client, Json.Obj("cmd", Handshake, "data", Json.Obj()));
				return;
			}
			if (cmd != ChatPacket || client.Account == null) return;
			JsonData data = packet["data"];
			string channel = (string)data["channel"];
			switch ((int)data["chat_type"])
			{
				case Join:
					lock (mClients)
					{
						if (Json.Has(data, "prev_channel")) client.Channels.Remove((string)data["prev_channel"]);
						client.Channels.Add(channel);
					}
					await Emit(client, Json.Obj("cmd", ChatPacket, "data", Json.Obj("chat_type", Join, "channel", channel)));
					break;
				case Leave:
					lock (mClients) client.Channels.Remove(channel);
					break;
				case Message:
					List<Client> listeners;
					lock (mClients)
					{
						if (!client.Channels.Contains(channel)) return;
						listeners = mClients.Where(c => c.Channels.Contains(channel)).ToList();
					}
					JsonData line = Json.Obj("cmd", ChatPacket, "data", Json.Obj("chat_type", Message, "channel", channel, "user_no", client.Account.UserNo,
						"nick_name", client.Account.Nick, "message", (string)data["message"], "response_time", Account.Now));
					foreach (Client c in listeners) await Emit(c, line);
					break;
				case NoticeList:
					// The notices this server holds: none.
					await Emit(client, Json.Obj("cmd", ChatPacket, "data", Json.Obj("chat_type", NoticeList, "channel", channel, "message_list", Json.Empty())));
					break;
			}
		}

		// 42["packet", "{\"data\": AES(JSON)}"], as SocketIOController reads it.
		Task Emit(Client client, JsonData packet)
		{
			JsonData args = Json.Empty();
			args.Add("packet");
			args.Add(Json.Obj("data", Crypto.AES_encrypt(packet.ToJson(), mKey)).ToJson());
			return Send(client, "42" + args.ToJson());
		}

		async Task Send(Client client, string packet)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(packet);
			await client.SendLock.WaitAsync();
			try { await client.Socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None); }
			catch (WebSocketException) { }
			finally { client.SendLock.Release(); }
		}

		static async Task<string> Receive(Client client)
		{
			byte[] buffer = new byte[8192];
			using (MemoryStream message = new MemoryStream())
			{
				WebSocketReceiveResult result;
				do
				{
					result = await client.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (result.MessageType == WebSocketMessageType.Close) return null;
					message.Write(buffer, 0, result.Count);
				}
				while (!result.EndOfMessage);
				return Encoding.UTF8.GetString(message.ToArray());
			}
		}
	}
}

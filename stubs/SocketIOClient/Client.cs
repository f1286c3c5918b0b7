// Replacement of SocketIOClient.Client: socket.io over a WebSocket (Engine.IO 4 text frames: open, connect, ping/pong, events).
// The URL goes through the host setting; when nothing answers, Connect raises SocketConnectionClosed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SocketIOClient.Messages;

namespace SocketIOClient
{
	public class Client : IDisposable
	{
		private const int ConnectTimeoutMs = 10000;
		private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private readonly string mUrl;
		private readonly Dictionary<string, Action<IMessage>> mHandlers = new Dictionary<string, Action<IMessage>>();
		private readonly object mSendLock = new object();
		private ClientWebSocket mSocket;
		private int mClosedRaised;

		public event EventHandler Opened;
		public event EventHandler SocketConnectionClosed;

		public bool IsConnected { get; private set; }

		public Client(string url)
		{
			mUrl = url;
		}

		public void On(string eventName, Action<IMessage> action)
		{
			lock (mHandlers)
				mHandlers[eventName] = action;
		}

		/// <summary>
		/// Blocks until the server has accepted the socket.io connection (then Opened) or has
		/// failed to (then SocketConnectionClosed).
		/// </summary>
		public void Connect()
		{
			try
			{
				mSocket = new ClientWebSocket();
				using (CancellationTokenSource cts = new CancellationTokenSource(ConnectTimeoutMs))
				{
					mSocket.ConnectAsync(SocketUri(), cts.Token).GetAwaiter().GetResult();
					string open = Receive(cts.Token);
					if (open == null || !open.StartsWith("0"))
						throw new IOException("no Engine.IO open packet");
					Send("40");
					string connected = Receive(cts.Token);
					if (connected == null || !connected.StartsWith("40"))
						throw new IOException("socket.io connect refused: " + connected);
				}
			}
			catch (Exception)
			{
				IsConnected = false;
				RaiseClosed();
				return;
			}

			IsConnected = true;
			if (Opened != null)
				Opened(this, EventArgs.Empty);
			Task.Run(new Action(ReceiveLoop));
		}

		public void Emit(string eventName, object payload)
		{
			if (!IsConnected)
				return;
			try
			{
				Send("42" + JsonSerializer.Serialize(new object[] { eventName, payload }, JsonOptions));
			}
			catch (Exception)
			{
				Close();
			}
		}

		public void Close()
		{
			IsConnected = false;
			if (mSocket != null)
				mSocket.Abort();
		}

		public void Dispose()
		{
			Close();
			if (mSocket != null)
				mSocket.Dispose();
		}

		/// <summary>
		/// This stub opens the WebSocket directly with EIO=4 and frames packets in the Engine.IO 4
		/// way ("40" connect, "42" events). The SocketIOClient library it imitates speaks the older
		/// socket.io 0.9 protocol, whose handshake and packet framing (such as "5:::" for events)
		/// differ.
		/// </summary>
		private Uri SocketUri()
		{
			UriBuilder builder = new UriBuilder(UnityEngine.Networking.HostMap.Apply(mUrl));
			builder.Scheme = builder.Scheme == "https" ? "wss" : "ws";
			builder.Path = "/socket.io/";
			builder.Query = "EIO=4&transport=websocket";
			return builder.Uri;
		}

		private void ReceiveLoop()
		{
			try
			{
				string packet;
				while ((packet = Receive(CancellationToken.None)) != null)
				{
					if (packet == "2")
						Send("3");
					else if (packet.StartsWith("42"))
						Dispatch(packet);
					else if (packet.StartsWith("41") || packet.StartsWith("1"))
						break;
				}
			}
			catch (Exception)
			{
			}
			IsConnected = false;
			RaiseClosed();
		}

		/// <summary>
		/// 42["name", arg, ...] goes to the handler set with On(name).
		/// </summary>
		private void Dispatch(string packet)
		{
			int start = packet.IndexOf('[');
			if (start < 0)
				return;
			using (JsonDocument doc = JsonDocument.Parse(packet.Substring(start)))
			{
				JsonElement array = doc.RootElement;
				string name = array[0].GetString();
				object[] args = new object[array.GetArrayLength() - 1];
				for (int i = 0; i < args.Length; i++)
				{
					JsonElement arg = array[i + 1];
					args[i] = arg.ValueKind == JsonValueKind.String ? arg.GetString() : arg.GetRawText();
				}

				Action<IMessage> handler;
				lock (mHandlers)
					mHandlers.TryGetValue(name, out handler);
				if (handler != null)
					handler(new EventMessage(new JsonEncodedEventMessage(name, args)));
			}
		}

		private string Receive(CancellationToken token)
		{
			byte[] buffer = new byte[8192];
			using (MemoryStream message = new MemoryStream())
			{
				WebSocketReceiveResult result;
				do
				{
					result = mSocket.ReceiveAsync(new ArraySegment<byte>(buffer), token).GetAwaiter().GetResult();
					if (result.MessageType == WebSocketMessageType.Close)
						return null;
					message.Write(buffer, 0, result.Count);
				}
				while (!result.EndOfMessage);
				return Encoding.UTF8.GetString(message.ToArray());
			}
		}

		private void Send(string packet)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(packet);
			lock (mSendLock)
				mSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
		}

		private void RaiseClosed()
		{
			if (Interlocked.Exchange(ref mClosedRaised, 1) == 0 && SocketConnectionClosed != null)
				SocketConnectionClosed(this, EventArgs.Empty);
		}
	}
}

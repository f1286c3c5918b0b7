//======================================================
// SocketIO 접속 처리 관련 
// SocketIOManager를 해당 오브젝트에 AddComponent 해준다 
// SocketIOManager에 Method 이벤트 할당
// SocketIOManager.ConnectEvent += new System.EventHandler(this.SocketOpened);
// SocketIOManager.DisconnectEvent += new System.EventHandler(this.SocketClosed);
// SocketIOManager.Instance.Connect(URL) 
//                   Instance는 메인 스레드에서만 항상 유지된다. 백그라운드 스레드에서는 Null 이 될 가능성이 있다.
// 
//======================================================

using System;
using System.Threading;
using UnityEngine;
using LitJson;

public class SocketIOManager : MonoBehaviour
{
	/// <summary>
	/// Set only in Awake, so it stays null until the component wakes, and nothing here clears it on
	/// destroy.
	/// </summary>
	private static SocketIOManager gInstance = null;
	public static SocketIOManager Instance
	{
		get
		{
			return gInstance;
		}
	}
	/// <summary>
	/// Replaced on every Connect and set to null by Disconnect; SocketIOController reads it right
	/// after calling Connect.
	/// </summary>
	public SocketIOClient.Client Socket { get; private set; }
	
	public bool IsConnected
	{
		get
		{
			return (Socket != null) ? Socket.IsConnected : false;
		}
	}
	
	/// <summary>
	/// Captures the socket and message when Emit is called, so the pool thread sends on that socket
	/// even if Socket is replaced later.
	/// </summary>
	private class cThreadInfo
	{
		public SocketIOClient.Client socket;
		public string eventName;
		public string payload;
		
		public cThreadInfo(SocketIOClient.Client sItem, string eItem, string pItem) {
			socket = sItem;
			eventName = eItem;
			payload = pItem;
		}
	}
	
	void Awake()
	{
		gInstance = this;
	}
	
	/// <summary>
	/// Static, and wired to every socket that Connect creates, so subscribers need no reference to
	/// a particular client.
	/// </summary>
	public static event EventHandler ConnectEvent;
	public static event EventHandler DisconnectEvent;
	
	private static void SocketOpened(object sender, EventArgs e)
	{
		if( ConnectEvent != null )
		{
			ConnectEvent( sender, e );
		}
	}
	
	private static void SocketClosed(object sender, EventArgs e)
	{
		if( DisconnectEvent != null )
		{
			DisconnectEvent( sender, e );
		}
	}
	
	void OnDestroy()
	{
		// OnDisable and OnDestroy can both run; the second Disconnect does nothing because Socket
		// is already null.
		Disconnect();
	}
	
	void OnDisable()
	{
		Disconnect();
	}
	
	public void Connect( string url )
	{
		if (Socket != null)
		{
			// Closes and disposes any previous socket first; if either call throws, the reference
			// is still dropped.
			try 
			{
				Socket.Close();
				Socket.Dispose();
				Socket = null;
			}
			catch
			{
				Socket = null;
			}
		}
		
		// Assigned synchronously, so Socket is non-null when Connect returns, while the connection
		// itself is made on a pool thread.
		Socket = new SocketIOClient.Client(url);
		ThreadPool.QueueUserWorkItem (new WaitCallback ((object state)=>{
			if (state is SocketIOClient.Client) {
				SocketIOClient.Client aSocket = state as SocketIOClient.Client;
				// Handlers are attached before aSocket.Connect so the Opened event cannot fire
				// before anyone is listening.
				aSocket.Opened += SocketOpened;
				aSocket.SocketConnectionClosed += SocketClosed;
				aSocket.Connect ();
			}
		}), Socket);
	}
	
	public void Disconnect()
	{
		if (Socket != null)
		{
			Socket.Close();
			Socket.Dispose();
			
		}
		Socket = null;
	}
	
	public void Emit( string eventName, string payload )
	{
		// With no socket the message is dropped without any error.
		if (Socket == null)
			return;
		ThreadPool.QueueUserWorkItem (new WaitCallback (EmitThread), 
		                              new cThreadInfo(Socket, eventName, payload)	);
	}
	
	private void EmitThread(object state)
	{
		if (state is cThreadInfo) {
			cThreadInfo aState = state as cThreadInfo;
			SocketIOClient.Client aSocket = aState.socket;
			string eEventName = aState.eventName;
			string ePayLoad = aState.payload;
			//------------------------
			string encrypt_str = Crypto.AES_encrypt(ePayLoad, cNetworkManager.Instance.GetChatEncryptKey());
			JsonWriter json_packet = new JsonWriter();
			json_packet.WriteObjectStart();
			json_packet.WritePropertyName("data"); json_packet.Write(encrypt_str);
			json_packet.WriteObjectEnd();
			
			aSocket.Emit(eEventName, json_packet.ToString());
		}
	}
}
